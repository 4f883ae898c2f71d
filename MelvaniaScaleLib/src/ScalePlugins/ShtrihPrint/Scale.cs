/*
 * Polls a scale over a stream on a background thread. It sends ENQ, expects NAK, sends a weight
 * request frame, expects ACK, reads the framed reply, acknowledges it and stores the parsed
 * reading under a lock. Every failed step clears the stored reading to null. SetStream stops any
 * running loop and starts a new one on the given stream, and GetWeightInfo returns a copy of the
 * latest reading.
 */
using System;
using System.IO;
using System.Threading;
using Melvania.Logs;
using Melvania.ScaleLib.Scale;

namespace Melvania.ScaleLib.ScalePlugins.ShtrihPrint
{
	public class Scale : IScale
	{
		public Guid Id => new Guid("{A1067379-AE4F-4805-878F-15FB5C2DFD37}");

		Stream m_stream;
		object m_sync = new object();
		bool m_terminating;
		WeightInfo m_weightInfo;
		Thread m_thread;

		private void DiscardBuffer(Stream stream)
		{
			var discardBuffer = new byte[100];
			// Reads 100-byte chunks until one comes back short, then waits a second. With nothing
			// pending, the 1000 ms read timeout throws to the loop's handler.
			while (stream.Read(discardBuffer, 0, discardBuffer.Length) == discardBuffer.Length) { } // Discard All Buffer

			Thread.Sleep(1000); // Sleep 1 Second
		}
		private void ReadBuffer(Stream stream, byte[] buffer)
		{
			// Repeats reads because one read may return fewer bytes than asked.
			for (int readed = 0; readed != buffer.Length; readed += stream.Read(buffer, readed, buffer.Length - readed)) { }
		}
		private byte[] ReadCommand(Stream stream)
		{
			if (stream.ReadByte() != 0x02) // STX 0x02
			{
				DiscardBuffer(stream);
				return null;
			}

			// The byte after STX gives the frame length, and one more byte than that is read.
			// Example: a length byte of 8 yields the 9-byte reply the loop expects.
			var command = new byte[stream.ReadByte() + 1];
			ReadBuffer(stream, command);
			return command;
		}
		private void ThreadProc()
		{
			byte[] cmd = new byte[] { 0x02, 0x05, 0x3A, 0x30, 0x30, 0x33, 0x30, 0x3C };  // Weighting machine readout weight request
			while (!m_terminating)
			{
				try
				{
					m_stream.WriteByte(0x05); // ENQ 0x05

					int inByte = m_stream.ReadByte();
					// Any other reply is taken as a frame, read and acknowledged, and the cycle
					// restarts.
					if (inByte != 0x15) // NAK 0x15
					{
						lock (m_sync)
						{
							m_weightInfo = null;
						}
						Logger.Trace($"Readed 0x{inByte:X2} while expected {0x15}.");
						ReadCommand(m_stream);
						m_stream.WriteByte(0x06); // ACK 0x06
						continue;
					}

					m_stream.Write(cmd, 0, cmd.Length); // The weighting machine readout weight request
					inByte = m_stream.ReadByte();
					if (inByte != 0x06) // ACK 0x06
					{
						lock (m_sync)
						{
							m_weightInfo = null;
						}
						Logger.Trace($"Readed 0x{inByte:X2} while expected {0x06}.");
						DiscardBuffer(m_stream);
						continue;
					}

					var readedCommand = ReadCommand(m_stream);
					if (readedCommand == null)
					{
						lock (m_sync)
						{
							m_weightInfo = null;
						}
						Logger.Trace("ReadCommand returns null");
						DiscardBuffer(m_stream);
						continue;
					}

					m_stream.WriteByte(0x06); // ACK 0x06

					if (readedCommand.Length == 9)
					{
						if (readedCommand[0] == 0x3A) // The weighting machine readout weight returned code
						{
							// Example: bytes 3 and 4 of 0xE8 0x03 on a little-endian machine give
							// 1000, stored as 1 kg.
							var weight = BitConverter.ToInt16(readedCommand, startIndex: 3);
							var isStable = (readedCommand[2] & 0x10) == 0x10;
							var weightInfo = new WeightInfo()
							{
								StableState = isStable ? StableState.Stable : StableState.Unstable,
								Weight = (decimal)(weight / 1000f), // Convert from orig. to g, later to kg
								WeightType = WeightType.Unknown,
								WeightUnit = WeightUnit.kg
							};
							lock (m_sync)
							{
								m_weightInfo = weightInfo;
							}
						}
						else
						{
							lock (m_sync)
							{
								m_weightInfo = null;
							}
							Logger.Trace($"Unexpected command code 0x{readedCommand[0]:X2}");
						}
					}
					else
					{
						lock (m_sync)
						{
							m_weightInfo = null;
						}
						Logger.Trace($"Unexpected command lenght 0x{readedCommand.Length:X2}");
					}

					Thread.Sleep(200);
				}
				catch (TimeoutException)
				{
					// A timeout clears the reading and polls again at once, because the timed-out
					// read already took a second.
					lock (m_sync)
					{
						m_weightInfo = null;
					}
					Logger.Trace("Timeout reading data");
				}
				catch (Exception exception)
				{
					lock (m_sync)
					{
						m_weightInfo = null;
					}
					Logger.Trace("Exception while reading data. " + exception.GetType().Name + " - " + exception.Message);
					// A port that fails at once is tried again after a read timeout's time.
					Thread.Sleep(1000);
				}
			}

		}

		public string GetFriendlyName() => "Штрих-ПРИНТ v1.3";

		public WeightInfo GetWeightInfo()
		{
			lock (m_sync)
			{
				return
					(WeightInfo)m_weightInfo?.Clone();
			}
		}

		public void SetStream(Stream stream)
		{
			// Disposing the old stream makes a blocked read fail. The thread gets 5 s before
			// Abort, and passing null only stops it.
			if (m_thread != null)
			{
				m_terminating = true;

				m_stream.Dispose();
				try
				{
					if (! m_thread.Join(5000))
					{
						m_thread.Abort();
					}
				}
				catch (Exception e)
				{
					Logger.Error(Logger.FormatException(e));
				}
			}

			lock (m_sync)
			{
				m_weightInfo = null;
			}

			if (stream != null)
			{
				m_stream = stream;
				m_stream.ReadTimeout = 1000;
				m_thread = new Thread(ThreadProc) {Name = "ShtrihPrint scale"};
				m_terminating = false;
				m_thread.Start();
			}
		}
	}
}
