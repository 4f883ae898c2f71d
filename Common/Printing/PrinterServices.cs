/*
 * Lists the installed printers with their resolution, and prints an image as one label page sized
 * to that image. Printing runs on a thread-pool task. A missing or uninstalled printer is reported
 * as a failed Result without starting a task.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;

namespace SimplePacking.Model.OperatorWorkplace.Services.Printer
{
	public class PrinterEnumeratorService : IPrinterEnumeratorService
	{
		// A printer that reports no resolution is taken for a label printer of 8 dots a millimetre.
		private const int DefaultDpi = 203;

		public Task<IReadOnlyList<Printer>> EnumerablePrintersAsync(CancellationToken cancellationToken) =>
			Task.Run<IReadOnlyList<Printer>>(() => PrinterSettings.InstalledPrinters.Cast<string>()
				.Select(name => new Printer { Id = name, DPI = GetDpi(name) }).ToList(), cancellationToken);

		private static int GetDpi(string name)
		{
			var dpi = new PrinterSettings { PrinterName = name }.DefaultPageSettings.PrinterResolution.X;
			// A resolution of zero or below falls back to DefaultDpi.
			return dpi > 0 ? dpi : DefaultDpi;
		}
	}

	public class PrinterServiceManager : IPrinterServiceManager
	{
		public Task<Result> PrintAsync(Printer printer, Image image, int copies, CancellationToken cancellationToken)
		{
			if (printer == null)
				return Task.FromResult(Result.Fail("Принтер не выбран"));
			if (!PrinterSettings.InstalledPrinters.Cast<string>().Contains(printer.Id))
				return Task.FromResult(Result.Fail($"Принтер {printer.Id} не установлен"));
			// A PrintException thrown inside Print leaves the returned task faulted rather than
			// giving a failed Result.
			return Task.Run(() => Print(printer.Id, image, copies), cancellationToken);
		}

		private static Result Print(string printerName, Image image, int copies)
		{
			using var document = new PrintDocument();
			document.PrinterSettings.PrinterName = printerName;
			if (!document.PrinterSettings.IsValid)
				throw new PrintException(PrintState.Invalid);
			document.PrinterSettings.Copies = (short)copies;
			// Page units are hundredths of an inch; Mono gives a new bitmap 0 DPI where GDI+ gives 96.
			var dpi = image.HorizontalResolution > 0 ? image.HorizontalResolution : 96f;
			// Pixels become hundredths of an inch: 406 px at 203 DPI gives 200, which is a 2-inch
			// side.
			var width = image.Width * 100f / dpi;
			var height = image.Height * 100f / dpi;
			document.DefaultPageSettings.PaperSize = new PaperSize("Label", (int)Math.Round(width), (int)Math.Round(height));
			document.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
			// The image is drawn at the unrounded size in hundredth-inch page units from the
			// corner of the zero-margin page. It is not disposed here and stays the caller's.
			document.PrintPage += (_, e) => e.Graphics.DrawImage(image, 0, 0, width, height);
			try
			{
				// Only errors from the print call itself become a failed Result.
				document.Print();
				return Result.Ok();
			}
			catch (Exception ex)
			{
				return Result.Fail($"Не удалось напечатать на принтере {printerName}: {ex.Message}");
			}
		}
	}
}
