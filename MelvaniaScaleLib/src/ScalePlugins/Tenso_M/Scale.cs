using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Melvania.Logs;
using Melvania.ScaleLib.Scale;

namespace Melvania.ScaleLib.ScalePlugins.Tenso_M
{
	public class Scale : IScale
	{
		private readonly object m_sync = new object();
		private readonly object m_threadLock = new object();
		private WeightInfo m_weightInfo;
		private Thread m_thread;
		private bool m_terminating;
		private Stream m_source;
		public static Guid Guid => new Guid("{4D811B6C-5333-4AB5-A7B6-724C2BAB610A}");
		public Guid Id => Guid;

		public string GetFriendlyName() => "Тензо-М";

		public WeightInfo GetWeightInfo()
		{
			lock (m_sync)
			{
				return (WeightInfo)m_weightInfo?.Clone();
			}
		}

		public void SetStream(Stream stream)
		{
			if (m_thread != null)
			{
				m_terminating = true;
				m_source.Dispose();
				try
				{
					// Waits up to 5 s for the loop to notice m_terminating and the disposed stream
					// before aborting it, so it never goes on with the next stream.
					if (! m_thread.Join(5000))
					{
						m_thread.Abort();
					}
				}
				catch (Exception exception)
				{
					Logger.Error(exception.Message);
				}
			}

			lock (m_sync)
			{
				m_weightInfo = null;
			}

			if (stream != null)
			{
				m_source = stream;
				// The receive loop below ends on TimeoutException or at the end of the stream, so
				// every reply is closed by this 200 ms timeout.
				m_source.ReadTimeout = 200;
				m_thread = new Thread(ThreadProc);
				m_terminating = false;
				m_thread.Start();
			}
		}


		private void ThreadProc()
		{
			Logger.Trace($"{GetFriendlyName()} plugin. Thread started");
			// A single instance is reused, so a copy of it is published.
			var result = new WeightInfo();
			while (! m_terminating)
			{
				lock (m_threadLock)
				{
					try
					{
						byte[] requestPacket = { 0xFF, 0x01, 0xC2, 0x8A, 0xFF, 0xFF };
						m_source.Write(requestPacket, 0, requestPacket.Length);
						m_source.Flush();
					}
					catch (Exception e)
					{
						Logger.Error(e);
						Logger.Info("Write");
						lock (m_sync)
						{
							m_weightInfo = null;
						}
						// A port that fails at once is tried again after a read timeout's time.
						Thread.Sleep(200);
						continue;
					}
					try
					{
						var list = new List<byte>();
						var inData = m_source.ReadByte();
						list.Add((byte)inData);
						// A reply must begin FF 01 C2, or the cycle is discarded.
						if (inData != 0xFF)
						{
							throw new FormatException("bad request");
						}
						inData = m_source.ReadByte();
						list.Add((byte)inData);
						if (inData != 0x01)
						{
							throw new FormatException("bad request");
						}
						inData = m_source.ReadByte();
						list.Add((byte)inData);
						if (inData != 0xC2)
						{
							throw new FormatException("bad request");
						}
						while (true)
						{
							try
							{
								inData = m_source.ReadByte();
								// The end of the stream also ends the reply.
								if (inData == -1)
								{
									break;
								}
								list.Add((byte)inData);
							}
							catch (TimeoutException)
							{
								break;
							}
						}

						var data = list.ToArray();
						// Bytes 3 to 5 are read little-endian as BCD digits. For example, 45 23 01
						// gives "012345", which is 12345.
						var weight = Convert.ToDecimal($"{data[5]:X2}{data[4]:X2}{data[3]:X2}");
						if ((data[6] & 0x8) == 0x8)
						{
							result.StableState = StableState.Stable;
						}
						else
						{
							result.StableState = StableState.Unstable;
						}
						// The low 3 bits give the decimal places. Bit 3 marks a stable reading and
						// bit 7 marks a negative one. For example, 12345 with 3 decimal places
						// gives 12.345.
						switch (data[6] & 0x7)
						{

							case 7:
								weight /= 10000000M;
								break;
							case 6:
								weight /= 1000000M;
								break;
							case 5:
								weight /= 100000M;
								break;
							case 4:
								weight /= 10000M;
								break;
							case 3:
								weight /= 1000M;
								break;
							case 2:
								weight /= 100M;
								break;
							case 1:
								weight /= 10M;
								break;
							case 0:
								break;
						}

						if ((data[6] & 0x80) == 0x80)
						{
							weight *= -1;
						}

						result.Weight = weight;
						result.WeightUnit = WeightUnit.kg;
						lock (m_sync)
						{
							m_weightInfo = (WeightInfo)result.Clone();
						}
					}
					catch (TimeoutException exp)
					{
						Logger.Error($"{GetFriendlyName()} plugin. Timeout. {exp}");
						lock (m_sync)
						{
							m_weightInfo = null;
						}
					}
					catch (Exception exp)
					{
						Logger.Error(exp);
						Logger.Info("Read");
						lock (m_sync)
						{
							m_weightInfo = null;
						}
					}
				}
			}
		}
	}
}
