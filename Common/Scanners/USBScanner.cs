using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Bs.UsbScanner
{
	public class USBDeviceItem
	{
		/// <summary>The entry's name under /dev/input/by-id, the value of Settings.PLUKeyboard.</summary>
		public string ID { get; set; }
		public string Path { get; set; }
	}

	/// <summary>
	/// A keyboard read through its Linux input device (evdev): each key press raises KeyPressed
	/// with the key's code (linux/input-event-codes.h) on a background thread.
	/// </summary>
	public class USBScanner : IDisposable
	{
		private const string DevicesDir = "/dev/input/by-id";
		// struct input_event: timeval (two longs), ushort type, ushort code, int value.
		private static readonly int EventSize = 2 * IntPtr.Size + 8;

		public event Action<int> KeyPressed;

		private readonly string m_path;
		private volatile bool m_running = true;

		public static IEnumerable<USBDeviceItem> GetUSBDevices() =>
			Directory.Exists(DevicesDir)
				? Directory.GetFiles(DevicesDir, "*-kbd").Select(x => new USBDeviceItem { ID = System.IO.Path.GetFileName(x), Path = x })
				: Enumerable.Empty<USBDeviceItem>();

		public USBScanner(USBDeviceItem device)
		{
			m_path = device.Path;
			new Thread(ReadLoop) { IsBackground = true }.Start();
		}

		private void ReadLoop()
		{
			// Opened here: opening a FIFO blocks until its writer is there.
			using (var stream = new FileStream(m_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
			{
				var e = new byte[EventSize];
				while (m_running)
				{
					if (!Posix.WaitForInput(stream))
						continue;
					if (stream.Read(e, 0, EventSize) < EventSize)
						break;
					// EV_KEY with value 1: a press (0 is a release, 2 an autorepeat).
					if (BitConverter.ToUInt16(e, EventSize - 8) == 1 && BitConverter.ToInt32(e, EventSize - 4) == 1 && m_running)
						KeyPressed?.Invoke(BitConverter.ToUInt16(e, EventSize - 6));
				}
			}
		}

		public void Dispose()
		{
			m_running = false;
		}
	}
}
