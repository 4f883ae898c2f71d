/*
 * Reads ASCII lines from a scale on a background thread and parses each line into one or two
 * weight fields. The heaviest field is stored as the current reading, or null when the line is
 * unusable. SetStream stops any running reader and starts a new one on the given stream, and
 * GetWeightInfo returns a copy under the shared lock.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Melvania.Logs;
using Melvania.ScaleLib.Scale;

namespace Melvania.ScaleLib.ScalePlugins.VISHAY_VT200_220
{
	public class Scale : IScale
	{
		private object m_sync = new object();
		private WeightInfo m_weightInfo;
		private StreamReader m_source;
		private Thread m_thread;
		private bool m_terminating;
		
		public static Guid Guid => new Guid("{02a5f431-4156-4470-91c4-4f6c9caad462}");

		public Guid Id => Guid;

		public string GetFriendlyName() => "VISHAY VT200/220";

		public WeightInfo GetWeightInfo()
		{
			lock (m_sync)
			{
				if (m_weightInfo == null)
					return null;
				return (WeightInfo)m_weightInfo.Clone();
			}
		}

		public void SetStream(Stream stream)
		{
			if (m_thread != null)
			{
				m_terminating = true;

				// Disposing the reader unblocks a pending ReadLine, which ends the thread; it is waited
				// for up to 5 s before it is aborted, so it never goes on with the next stream.
				m_source.Dispose();
				try
				{
					if (! m_thread.Join(5000))
						m_thread.Abort();
				}
				catch (Exception) { }
			}

			lock (m_sync)
			{
				m_weightInfo = null;
			}

			if (stream != null)
			{
				m_source = new StreamReader(stream, Encoding.ASCII);
				// With 200 ms timeouts, ReadLine throws TimeoutException when the line goes silent
				// and the loop simply reads again, so m_terminating is checked often.
				m_source.BaseStream.WriteTimeout = 200;
				m_source.BaseStream.ReadTimeout = 200;
				m_thread = new Thread(ThreadProc);
				m_terminating = false;
				m_thread.Start();
			}
		}

		const int m_maxLinesCount = 2;
		private void ThreadProc()
		{
			Thread.CurrentThread.Name = GetFriendlyName();
			var localeInfo = new NumberFormatInfo { NumberDecimalSeparator = "." };
			while (!m_terminating)
			{
				string line = string.Empty;

				try
				{
					line = m_source.ReadLine();
				}
				catch (TimeoutException)
				{
					Logger.Trace("Timeout");
					continue;
				}
				catch (Exception e)
				{
					// Any other read error, such as the reader being disposed by SetStream, ends
					// the thread and leaves the stored reading as it was.
					Logger.Trace(e.Message);
					break;
				}

				try
				{
					if (string.IsNullOrEmpty(line)) { throw new FormatException("Line is empty!"); }
					var lines = line.Split(' ');
					if (lines.Length > m_maxLinesCount)
					{
						throw new FormatException($"Got {lines.Length} lines. (MAX: {m_maxLinesCount})");
					}
					var weights = new System.Collections.Generic.List<WeightInfo>();
					// A field has 8 characters. In the first, bit 2 means net rather than gross
					// and bit 16 means stable. The second is '-' when the weight is negative, and
					// the last six hold the number with '.' as separator. Example: 'R-012.50'
					// starts with 0x52, so it is net and stable with weight -12.50.
					for (var i = 0; i < lines.Length; i++)
					{
						// A field of the wrong length is skipped when the line has two fields, but
						// it rejects a line that has only one.
						if (lines[i].Length != 8)
						{
							if (lines.Length != 1)
							{
								Logger.Warning("Line №{0} has format '{1}' and cant be used like weight info", i, lines[i]);
								continue;
							}
							throw new FormatException($"Line №{i} has format '{lines[i]}' and cant be used like weight info");
						}

						var weightInfo = new WeightInfo();
						var prefix = Encoding.ASCII.GetBytes(lines[i])[0];

						if ((prefix & 2) == 2)
						{
							weightInfo.WeightType = WeightType.Net;	
						}
						else
						{
							weightInfo.WeightType = WeightType.Gross;
						}

						if ((prefix & 16) == 16)
						{
							weightInfo.StableState = StableState.Stable;
						}
						else
						{
							weightInfo.StableState = StableState.Unstable;
						}

						var weightString = lines[i].Substring(2, 6);
						// An unparsable field is skipped. If no field remains, result stays null
						// and the reading is cleared.
						if (! decimal.TryParse(weightString, NumberStyles.AllowDecimalPoint, localeInfo, out var weight))
						{
							Logger.Warning("Line №{0} '{1}' has invalid weight '{2}' and cant be used like weight info",
								i, lines[i], weightString);
							continue;
						}
						if (lines[i][1] == '-')
						{
							weight *= -1;
						}
						weightInfo.Weight = weight;

						weightInfo.WeightUnit = WeightUnit.kg;

						weights.Add(weightInfo);
					}

					// The larger weight wins, and a tie keeps the first. Example: gross 12.50 and
					// net 10.00 keep the gross field.
					WeightInfo result = null;
					foreach (var weightInfo in weights)
					{
						if (result == null)
						{
							result = weightInfo;
							continue;
						}
						if (result.Weight < weightInfo.Weight)
						{
							result = weightInfo;
						}
					}

					lock (m_sync)
					{
						m_weightInfo = result;
					}
				}
				catch (Exception e)
				{
					Logger.Trace(e.Message);
					lock (m_sync)
					{
						m_weightInfo = null;
					}
				}
			}
		}
	}
}
