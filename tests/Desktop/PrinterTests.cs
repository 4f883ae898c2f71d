/*
 * Drives the desktop Printer end to end. It loads the prepared sample project and registers a 0.5
 * kg portion so the portion template's formulas have a weight. It then prints that label in demo
 * mode and checks the rendered bitmap, the one new PDF and the DataMatrix inside it against the
 * code picked by the marking counter. A second Printer, built after the box printer setting names
 * a missing queue, shows that a refused box label leaves the portion label as the one RepeatLast
 * prints.
 */
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Common.Formula;
using TextBoxLabel = Common.Labels.TextBoxLabel;
using SimplePackingDesktop;
using Xunit;

namespace SimplePacking.Tests.Desktop
{
	public class LabelPrinterTests
	{
		/// <summary>
		/// Blocks in DesktopFixture.WaitForPrinters before handing the printer back, so a test
		/// never prints before that wait is done.
		/// </summary>
		private static Printer NewPrinter(Project project)
		{
			var printer = new Printer(project, true);
			DesktopFixture.WaitForPrinters(printer);
			return printer;
		}

		/// <summary>
		/// Polls and asserts that the task finished before reading Result, so a print that never
		/// completes fails the assertion instead of blocking on Result.
		/// </summary>
		private static T Wait<T>(Task<T> task)
		{
			Assert.True(DesktopFixture.WaitFor(() => task.IsCompleted));
			return task.Result;
		}

		/// <summary>
		/// The DataMatrix on the PDF's page, read by Debian's dmtx-utils; empty while the PDF is
		/// still being written.
		/// </summary>
		private static string ReadDataMatrix(string pdf)
		{
			// Renders the single page at 300 dpi as PNG to stdout and pipes it to dmtxread, which
			// stops after the first symbol (-N1). The PDF path sits in single quotes inside the
			// bash command.
			using (var read = Process.Start(new ProcessStartInfo("bash", $"-c \"pdftoppm -r 300 -png -singlefile '{pdf}' | dmtxread -N1\"") { UseShellExecute = false, RedirectStandardOutput = true }))
				return read.StandardOutput.ReadToEnd();
		}

		[Fact]
		public void PrintsTheLabelOnThePrinterOfItsKindInDemoModeAndRepeatsIt() => UiThread.Run(() =>
		{
			DesktopFixture.PrepareProject();
			var project = Utils.LoadProject(Settings.Instance.CurrentProject);
			project.SelectedProduct = project.DataSet.Tables["Products"].Rows[0];
			project.SelectedOperator = project.DataSet.Tables["Operators"].Rows[0];
			project.SelectedTara = project.DataSet.Tables["Containers"].Rows[0];
			Common.RegistrationTests.UseResolver(project).SetWeight(new Registrator(project).RegisterPortion(0.5m).Weight);
			var label = project.Templates[0].LabelTemplate2024s.First(l => l.IsPortionTemplate);

			using (var printer = NewPrinter(project))
			{
				// An empty string is what PrintAsync returns when the label printed; the next line
				// checks that the net weight line carries the demo suffix.
				Assert.Equal(string.Empty, Wait(printer.PrintAsync(label, 1)));
				Assert.Contains("Вес нетто: 0.500 кг ДЕМО", label.Items.OfType<TextBoxLabel>().Select(i => Functions.Evaluate(i.Formula)));
				Assert.Equal(685, printer.LastLabel.Width);
				// At least one pixel on row 30 must be dark, so the bitmap is not blank across
				// that row.
				Assert.Contains(Enumerable.Range(0, printer.LastLabel.Width), x => printer.LastLabel.GetPixel(x, 30).GetBrightness() < 0.5f);
				var pdfs = DesktopFixture.NewPdfs();
				// NewPdfs is called again only while the list is still empty; once it returns
				// files, that list is kept and must hold exactly one PDF.
				Assert.True(DesktopFixture.WaitFor(() => (pdfs = pdfs.Count == 0 ? DesktopFixture.NewPdfs() : pdfs).Count == 1));
				// The expected code is the marking-code row of product 1 whose Number equals the
				// current value of that product's marking counter.
				var code = project.DataSet.Tables[Resolver.MarkingCodesTableName].AsEnumerable()
					.Single(r => (int)r["IdProduct"] == 1 && (int)r["Number"] == project.RuntimeProductCounters[1].Single(c => c.Name == Resolver.MarkingCounterName).Value)["Code"];
				// Retried because ReadDataMatrix yields an empty string while the PDF is still
				// being written.
				Assert.True(DesktopFixture.WaitFor(() => ReadDataMatrix(pdfs[0]) == (string)code));

				var repeat = printer.RepeatLast();
				Assert.True(DesktopFixture.WaitFor(() => repeat.IsCompleted));
				Assert.True(DesktopFixture.WaitFor(() => DesktopFixture.NewPdfs().Count == 1));
			}

			// A refused print leaves the last label and its printer to repeat.
			Settings.Instance.PrinterBoxId = "NoSuchPrinter";
			using (var printer = NewPrinter(project))
			{
				// The portion label still prints, because only the box printer setting was
				// changed.
				Assert.Equal(string.Empty, Wait(printer.PrintAsync(label, 1)));
				Assert.Equal("Принтер для этикетки «box» не выбран в настройках",
					Wait(printer.PrintAsync(project.Templates[0].LabelTemplate2024s.First(l => l.IsBoxTemplate), 1)));
				// The repeat goes to the portion label and its printer, not to the refused box
				// label, so it completes without a fault.
				var repeat = printer.RepeatLast();
				Assert.True(DesktopFixture.WaitFor(() => repeat.IsCompleted));
				Assert.False(repeat.IsFaulted);
			}
		});
	}
}
