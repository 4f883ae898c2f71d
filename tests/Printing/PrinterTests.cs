using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SimplePacking.Model.OperatorWorkplace.Services.Printer;
using Xunit;

namespace SimplePacking.Tests.Printing
{
	public class PrinterTests
	{
		private const string Queue = "LabelPrinter";
		private const string PdfDirectory = "/var/spool/cups-pdf/LabelPrinter"; // set by .ci/cups.sh

		public PrinterTests()
		{
			// .ci/run adds the queue; where it is missing or cupsd is not running, the tests add it.
			if (Run("lpstat", "-p " + Queue).ExitCode != 0) Run("bash", Path.Combine(Paths.Root, ".ci", "cups.sh"));
		}

		private static (int ExitCode, string Output) Run(string file, string arguments)
		{
			using var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
			var output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return (process.ExitCode, output);
		}

		[Fact]
		public async Task LabelPrinterIsOfferedAndPrintsCopiesOfAnImageAtItsSizeAsAPdf()
		{
			var printer = (await new PrinterEnumeratorService().EnumerablePrintersAsync(default)).Single(p => p.Id == Queue);
			Assert.True(printer.DPI > 0);
			var before = Directory.GetFiles(PdfDirectory);
			using var image = new Bitmap(406, 203);
			image.SetResolution(203, 203);

			Assert.True((await new PrinterServiceManager().PrintAsync(printer, image, 2, default)).IsSuccess);

			// cups-pdf writes the PDF once the job is done. The label is a picture, so pdftotext finds
			// no text in it: the pages and their size (2 x 1 inch) are checked instead.
			string pdf = null;
			for (var i = 0; i < 150 && pdf == null; i++)
			{
				Thread.Sleep(200);
				if (Run("lpstat", "-o " + Queue).Output.Length == 0) pdf = Directory.GetFiles(PdfDirectory).Except(before).SingleOrDefault();
			}
			var info = Run("pdfinfo", pdf).Output;
			Assert.Matches(@"Pages:\s+2\n", info);
			Assert.Matches(@"Page size:\s+144 x 72 pts", info);
		}

		[Fact]
		public async Task NoPrinterOrOneNotInstalledFails()
		{
			var service = new PrinterServiceManager();
			using var image = new Bitmap(10, 10);

			Assert.True((await service.PrintAsync(null, image, 1, default)).IsFailed);
			Assert.True((await service.PrintAsync(new Printer { Id = "НетТакого", DPI = 203 }, image, 1, default)).IsFailed);
		}
	}
}
