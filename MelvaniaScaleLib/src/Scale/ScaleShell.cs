/*
 * Runs one scale driver against a serial port on a background thread and reports weight changes.
 * Start resolves the driver from its Guid string, opens the port with the stored settings, hands
 * the port's stream to the driver and starts the polling thread; the emulator skips the port. The
 * thread asks the driver for a reading every 100 ms and raises WeightChanged when the reading
 * differs. Dispose stops and joins the thread before detaching the driver and closing the port.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using Melvania.Logs;

namespace Melvania.ScaleLib.Scale
{
	public class ScaleException : Exception
	{
		public ScaleException(string message): base(message)
		{
		}

	}
	public class ScaleControl : IDisposable
	{
		public WeightInfo Weight { get; private set; }

		private IScale m_iscale;

		private SerialPort m_serialPort;
		private Thread m_thread;
		public readonly string ScaleId;
		public readonly string ScalePort;
		public readonly int BaudRate;
		public readonly StopBits StopBits;
		public readonly Parity Parity;
		public readonly int DataBits;

		public event EventHandler<WeightChangedEventArgs> WeightChanged;

		/// <summary>
		/// WaitOne(100) is both the poll delay and the stop check. While a weight is held, a
		/// differing reading is raised, even null, and the MassaK_PTB driver raises on every poll.
		/// While none is held, null readings are skipped.
		/// </summary>
		private void ThreadProc()
		{
			while (true)
			{
				if (m_exitEvent.WaitOne(100))
					return;

				var currentWeight = m_iscale.GetWeightInfo();

				if (Weight != null)
				{
					if (m_iscale.Id.Equals(ScalePlugins.MassaK_PTB.Scale.Guid) || !Weight.Equals(currentWeight))
					{
						Weight = currentWeight;
						WeightChanged?.Invoke(this, new WeightChangedEventArgs(Weight));
					}
					continue;
				}
				if (currentWeight == null) { continue; }
				if (Weight != currentWeight)
				{
					Weight = currentWeight;
					WeightChanged?.Invoke(this, new WeightChangedEventArgs(Weight));
				}
			}
		}
		/// <summary>
		/// Defaults are 9600 baud, one stop bit, no parity and 8 data bits.
		/// </summary>
		public ScaleControl(string scaleId, string scalePort) : this(scaleId, scalePort, 9600, StopBits.One, Parity.None, 8) { }


		private readonly AutoResetEvent m_exitEvent = new AutoResetEvent(false);
		public ScaleControl(string scaleId, string scalePort, int baudRate, StopBits stopBits, Parity parity, int dataBits)
		{
			BaudRate = baudRate;
			StopBits = stopBits;
			Parity = parity;
			DataBits = dataBits;
			ScaleId = scaleId;
			ScalePort = scalePort;
		}

		public void Start()
		{
			// An id that is no GUID or names no known scale cannot start, whatever the port.
			m_iscale = (Guid.TryParse(ScaleId, out var id) ? ScaleEnumerator.GetScaleById(id) : null) ?? throw new ScaleException($"Unknown scale {ScaleId}");
			if (ScalePlugins.Emulator.Scale.EmulatorId == m_iscale.Id)
			{
				m_thread = new Thread(ThreadProc) { Name = "ScaleControl" };
				m_thread.Start();
				return;
			}

			m_serialPort = new SerialPort(ScalePort) { BaudRate = BaudRate, StopBits = StopBits, Parity = Parity, DataBits = DataBits };
			m_serialPort.Open();
			m_iscale.SetStream(m_serialPort.BaseStream);

			m_thread = new Thread(ThreadProc) { Name = "ScaleControl" };
			m_thread.Start();
		}

		public void Dispose()
		{
			m_exitEvent?.Set();
			m_thread?.Join();
			m_exitEvent?.Close();

			if (m_serialPort != null && m_serialPort.IsOpen)
			{
				m_iscale?.SetStream(null);
				m_serialPort?.Close();
			}
		}

		/// <summary>
		/// Calls vanish unless DEBUG is defined, and their arguments are not evaluated.
		/// </summary>
		[Conditional("DEBUG")]
		public static void DebugLog(Logger.MessageType messageType, string message)
		{
			if (message == null)
				throw new ArgumentNullException("message");
			Logger.Message(messageType, message);
		}

	}

}
