/*
 * Tests two scanner inputs against devices made on Linux. The COM scanner reads one end of a socat
 * pseudo-terminal pair, and the USB keyboard reads a named pipe that is written with raw input
 * events. WaitFor pumps the Windows Forms message loop between polls so events raised to controls
 * reach their handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Bs.ComScanner;
using Bs.UsbScanner;
using Common;
using Common.Fonts;
using SimplePackingDesktop.Controls;
using Xunit;

namespace SimplePacking.Tests.Scanners
{
	public class ScannerTests
	{
		private static void WaitFor(Func<bool> done)
		{
			// Up to 50 polls, 100 ms apart; on timeout it returns quietly and leaves the following
			// assertions to fail.
			for (var i = 0; i < 50 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(100);
			}
		}

		[Fact]
		public void ComScannerRaisesEachLineOfThePort()
		{
			// A port path that does not exist makes the constructor throw.
			Assert.ThrowsAny<Exception>(() => new BsComScanner("/nonexistent/port"));
			string port = Path.GetTempFileName(), device = Path.GetTempFileName();
			// Only the unused names are wanted: the files are removed so socat can create its
			// links there.
			File.Delete(port);
			File.Delete(device);
			// Links two raw pseudo-terminals, so bytes written to device are read on port.
			var socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={port} pty,raw,echo=0,link={device}") { UseShellExecute = false });
			try
			{
				WaitFor(() => File.Exists(port) && File.Exists(device));
				var barcodes = new List<string>();
				using (var scanner = new BsComScanner(port))
				{
					scanner.OnReadBarcode += x => { lock (barcodes) barcodes.Add(x); };
					using (var writer = new FileStream(device, FileMode.Open, FileAccess.Write))
						writer.Write(Encoding.ASCII.GetBytes("1\r\n\r\nBR\r42\n"), 0, 11);
					WaitFor(() => { lock (barcodes) return barcodes.Count == 3; });
				}
				Assert.Equal(new[] { "1", "BR", "42" }, barcodes);
			}
			finally
			{
				socat.Kill();
			}
		}

		private static byte[] InputEvent(ushort type, ushort code, int value)
		{
			// Laid out like a Linux input_event: two pointer-sized time fields, then type, code
			// and value in the last 8 bytes, so 24 bytes on a 64-bit process.
			var e = new byte[2 * IntPtr.Size + 8];
			BitConverter.GetBytes(type).CopyTo(e, e.Length - 8);
			BitConverter.GetBytes(code).CopyTo(e, e.Length - 6);
			BitConverter.GetBytes(value).CopyTo(e, e.Length - 4);
			return e;
		}

		[Fact]
		public void PluKeyboardSelectsProductsByKeyPressAndButton() => UiThread.Run(() =>
		{
			var project = new Project();
			project.Load(Paths.SampleProject, new FontsService(Path.GetDirectoryName(Paths.SampleProject)));
			var products = project.DataSet.Tables["Products"].Rows.Cast<DataRow>().ToArray();
			var fifo = Path.GetTempFileName();
			File.Delete(fifo);
			// Opening the FIFO for writing below blocks until the scanner has opened it for
			// reading.
			Process.Start("mkfifo", fifo).WaitForExit();
			var control = new PLUKeyboardControl(project, new USBScanner(new USBDeviceItem { ID = "plu-kbd", Path = fifo }));
			control.CreateControl();
			var chosen = new List<DataRow>();
			control.ProductChangeEvent += chosen.Add;
			// The release of key 1 is ignored; the press of key 2 selects the second product.
			var events = InputEvent(1, 2, 0).Concat(InputEvent(1, 3, 1)).ToArray();
			using (var writer = new FileStream(fifo, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
				writer.Write(events, 0, events.Length);
			WaitFor(() => chosen.Count > 0);
			((Button)control.Controls[2]).PerformClick();
			control.DeInit();
			File.Delete(fifo);
			Assert.Equal(new[] { products[1], products[2] }, chosen);
		});
	}
}
