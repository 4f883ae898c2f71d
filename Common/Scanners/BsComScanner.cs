using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace Bs.ComScanner
{
	/// <summary>
	/// A barcode scanner on a serial port (a tty device such as /dev/ttyUSB0, 9600 8N1): each line
	/// it sends (ended by CR, LF or CRLF) is one barcode, raised by OnReadBarcode on a background
	/// thread. The port is set up with stty and read as a file: Mono's SerialPort cannot open a
	/// pseudo-terminal (it sets DTR), and a socat pty pair stands in for the scanner by hand.
	/// </summary>
	public class BsComScanner : IDisposable
	{
		public delegate void ReadBarcode(string barcode);

		public event ReadBarcode OnReadBarcode;

		private readonly FileStream m_port;
		private volatile bool m_running = true;

		public BsComScanner(string portName)
		{
			var stty = Process.Start(new ProcessStartInfo("stty", $"-F {portName} 9600 cs8 -cstopb -parenb clocal raw -echo") { UseShellExecute = false, RedirectStandardError = true });
			var error = stty.StandardError.ReadToEnd();
			stty.WaitForExit();
			if (stty.ExitCode != 0)
				throw new IOException(error);
			m_port = new FileStream(portName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
			new Thread(ReadLoop) { IsBackground = true }.Start();
		}

		private void ReadLoop()
		{
			var line = new StringBuilder();
			var buffer = new byte[256];
			using (m_port)
				while (m_running)
				{
					if (!Posix.WaitForInput(m_port))
						continue;
					var count = m_port.Read(buffer, 0, buffer.Length);
					if (count == 0)
						break;
					for (var i = 0; i < count; i++)
					{
						var c = (char)buffer[i];
						if (c != '\r' && c != '\n')
							line.Append(c);
						else if (line.Length > 0)
						{
							OnReadBarcode?.Invoke(line.ToString());
							line.Clear();
						}
					}
				}
		}

		/// <summary>Stops reading; the reading thread closes the port within 200 ms.</summary>
		public void Dispose()
		{
			m_running = false;
		}
	}
}
