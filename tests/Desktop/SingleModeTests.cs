/*
 * Exercises the single packing mode control as the main window hosts it, reaching private fields
 * and handlers by name through DesktopFixture. Each test calls Start to prepare the sample project
 * and settings, then drives the control with button clicks, scanned codes or injected weight
 * events. After each action it waits for the control's m_isRunningCommand flag to clear, then
 * checks the registrator's counts, the label slider and the recorded dialogs. Stop runs in finally
 * so the scale and print-trigger settings go back to off for the next test.
 */
using System.Linq;
using System.Windows.Forms;
using Common;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Melvania.ScaleLib.Scale;
using SimplePackingDesktop;
using SimplePackingDesktop.Controls;
using Xunit;

namespace SimplePacking.Tests.Desktop
{
	public class SingleModeTests
	{
		// The sample's portion container of its products (Лоток).
		private const decimal Tare = 0.015m;

		/// <summary>
		/// The single mode as the main window shows it, with the Emulator scale or none; Stop puts
		/// the settings back.
		/// </summary>
		private static SingleModeControlEx Start(Form form, bool emulator = false, bool printByStable = false, bool printOnScanner = false)
		{
			DesktopFixture.PrepareProject();
			// An empty ScaleId means no scale; the emulator's id makes the control receive
			// simulated weights.
			Settings.Instance.ScaleId = emulator ? Melvania.ScaleLib.ScalePlugins.Emulator.Scale.EmulatorId.ToString() : "";
			Settings.Instance.PrintByStable = printByStable;
			Settings.Instance.PrintOnScanner = printOnScanner;
			// Portion labels are switched on, so each portion adds one image to the slider.
			Settings.Instance.IsPrintPortionLabel = true;
			return DesktopFixture.ShowMode<SingleModeControlEx>(form);
		}

		private static void Stop(SingleModeControlEx control)
		{
			control.Deinitialize();
			Settings.Instance.ScaleId = "";
			// IsPrintPortionLabel is left true, since every Start sets it again.
			Settings.Instance.PrintByStable = Settings.Instance.PrintOnScanner = false;
		}

		/// <summary>
		/// Reads the control's private registrator, which every count and weight assertion goes
		/// through.
		/// </summary>
		private static Registrator Registrator(SingleModeControlEx control) => DesktopFixture.Field<Registrator>(control, "m_registrator");

		/// <summary>
		/// Clicks the button, or scans the code, and waits until its command has ended.
		/// </summary>
		private static void Do(SingleModeControlEx control, string buttonOrCode)
		{
			// Names starting with sbttn are treated as button fields; any other text goes to the
			// scanner handler as if it were a read barcode.
			if (buttonOrCode.StartsWith("sbttn"))
				DesktopFixture.Field<SimpleButton>(control, buttonOrCode).PerformClick();
			else
				DesktopFixture.Call(control, "M_scanner_OnReadBarcodeAsync", buttonOrCode);
			// A command may still be running after the click or scan returns, so the assertions
			// wait until the flag is false.
			Assert.True(DesktopFixture.WaitFor(() => !DesktopFixture.Field<bool>(control, "m_isRunningCommand")));
		}

		/// <summary>
		/// The labels printed: each one the slider shows.
		/// </summary>
		private static int Labels(SingleModeControlEx control) => DesktopFixture.Field<ImageSlider>(control, "imageSlider1").Images.Count;

		/// <summary>
		/// Whether the label printer wrote that many PDFs more.
		/// </summary>
		private static bool Pdfs(int count)
		{
			var pdfs = 0;
			// Adds every poll's NewPdfs count to the running total and stops once the total
			// reaches count.
			return DesktopFixture.WaitFor(() => (pdfs += DesktopFixture.NewPdfs().Count) >= count);
		}

		[Fact]
		public void APortionCarriesTheScalesWeightLessTheTareAndPrintsItsLabel() => UiThread.Run(() =>
		{
			using (var form = new Form { Size = new System.Drawing.Size(1280, 800) })
			{
				var control = Start(form, emulator: true);
				try
				{
					// Waits for a stable, positive emulator reading before taking it as the gross
					// weight.
					Assert.True(DesktopFixture.WaitFor(() => control.LastKnownWeightInfo is { StableState: StableState.Stable, Weight: > 0 }));
					var gross = control.LastKnownWeightInfo.Weight;
					Do(control, "sbttnPortion");
					// Net weight is the gross less the tray's tare, while gross weight is the
					// scale reading unchanged.
					Assert.Equal(gross - Tare, Registrator(control).BoxNetWeight);
					Assert.Equal(gross, Registrator(control).BoxGrossWeight);
					Assert.Equal("1", DesktopFixture.Field<LabelControl>(control, "lblBoxInfo_Done").Text);
					Assert.Equal(1, Labels(control));
				}
				finally
				{
					Stop(control);
				}
			}
			// Checked after Stop and the form's disposal, because the portion's PDF can appear
			// later than its slider image.
			Assert.True(Pdfs(1));
		});

		[Fact]
		public void TheWeightProcessorPrintsEachPortionOnce() => UiThread.Run(() =>
		{
			// With ZeroRequeired and a 0.1 kg minimum, the sequence below expects each stable
			// weight to print once, and a stable zero to come before the next portion.
			Settings.Instance.WeightProcessor = Settings.WeightProcessors.ZeroRequeired;
			Settings.Instance.MinStableWeight = 0.1m;
			using (var form = new Form())
			{
				var control = Start(form, printByStable: true);
				try
				{
					// Trace: unstable 1.2 is ignored, the first stable 1.2 registers a portion,
					// the repeated stable 1.2 does not, stable 0 rearms, and 0.5 registers once.
					// Six events therefore give two portions.
					foreach (var (weight, state) in new[] { (1.2m, StableState.Unstable), (1.2m, StableState.Stable), (1.2m, StableState.Stable), (0m, StableState.Stable), (0.5m, StableState.Stable), (0.5m, StableState.Stable) })
					{
						DesktopFixture.Call(control, "ScaleWeightReceiver_WeightChanged", null, new WeightChangedEventArgs(new WeightInfo(weight, state)));
						Assert.True(DesktopFixture.WaitFor(() => !DesktopFixture.Field<bool>(control, "m_isRunningCommand")));
					}
					// The second portion fills the box (2 portions), which closes with its label.
					Assert.Equal(2, Registrator(control).TotalPortionCount);
					Assert.Equal(1.2m + 0.5m - 2 * Tare, Registrator(control).TotalNetWeight);
					Assert.Equal(1, Registrator(control).BoxCount);
					// Three labels: two portions plus the box that closed after the second one.
					Assert.Equal(3, Labels(control));
				}
				finally
				{
					Stop(control);
				}
			}
		});

		[Fact]
		public void LeavingTheModeWhileALabelPrintsJournalsThatLabel() => UiThread.Run(() =>
		{
			using (var form = new Form())
			{
				var control = Start(form);
				// The journal is deleted so that the single Printed line found later can only come
				// from this click.
				System.IO.File.Delete(Settings.Instance.MagazinFileName);
				// Clicked directly rather than through Do, so Stop runs while the command may
				// still be printing.
				DesktopFixture.Field<SimpleButton>(control, "sbttnPortion").PerformClick();
				Stop(control);
			}
			// The label printed during shutdown is still journalled, exactly once, as Printed.
			Assert.Single(System.IO.File.ReadAllLines(Settings.Instance.MagazinFileName), l => l.Contains(nameof(JournalRecordStatus.Printed)));
			Assert.True(Pdfs(1));
		});

		[Fact]
		public void BoxIsRefusedWhileEmptyAndPrintsItsLabelAfterAPortion() => UiThread.Run(() =>
		{
			using (var form = new Form())
			{
				var control = Start(form);
				try
				{
					// Closing a box that holds no portions only shows the empty-box message and
					// prints nothing.
					Do(control, "sbttnBox");
					Assert.Equal("Ящик пуст!", DesktopFixture.Dialogs.Last());
					Assert.Equal(0, Labels(control));

					Do(control, "sbttnPortion");
					Do(control, "sbttnBox");
					// The confirmation dialog is recorded; afterwards one box is counted and the
					// open box holds no portions.
					Assert.Contains("Закрыть ящик?", DesktopFixture.Dialogs);
					Assert.Equal(1, Registrator(control).BoxCount);
					Assert.Equal(0, Registrator(control).PortionCount);
					// One portion label and one box label.
					Assert.Equal(2, Labels(control));
				}
				finally
				{
					Stop(control);
				}
			}
		});

		[Fact]
		public void CancelUndoesTheRegistrationsFromTheLast() => UiThread.Run(() =>
		{
			using (var form = new Form())
			{
				var control = Start(form);
				try
				{
					Do(control, "sbttnPortion");
					Do(control, "sbttnPortion");
					// Two portions fill the box, which closes by itself, as in the
					// weight-processor test.
					Assert.Equal(1, Registrator(control).BoxCount);

					Do(control, "sbttnCancel");
					// The first cancel reopens the box with its two portions; the next two remove
					// those portions one at a time.
					Assert.Equal((0, 2), (Registrator(control).BoxCount, Registrator(control).PortionCount));
					Do(control, "sbttnCancel");
					Do(control, "sbttnCancel");
					Assert.Equal(0, Registrator(control).TotalPortionCount);
					Do(control, "sbttnCancel");
					// A cancel with nothing left to undo only shows a message.
					Assert.Equal("Нечего отменять", DesktopFixture.Dialogs.Last());
				}
				finally
				{
					Stop(control);
				}
			}
		});

		[Fact]
		public void ScannedCommandsCloseRepeatAndCancelAndAScannedProductPrintsAPortion() => UiThread.Run(() =>
		{
			using (var form = new Form())
			{
				var control = Start(form, printOnScanner: true);
				try
				{
					// With PrintOnScanner on, scanning a product's barcode selects it, switches to
					// its template and registers a portion.
					Do(control, "4600000000035");
					Assert.Equal("Треска, филе", DesktopFixture.Field<ComboBoxEdit>(control, "cbProducts").Text);
					Assert.Equal("Рыбный", DesktopFixture.Field<ComboBoxEdit>(control, "cbTemplates").Text);
					Assert.Equal(1, Registrator(control).PortionCount);
					Do(control, "BR0001");
					// The BR code is refused with the message that the template is not tied to the
					// product's type.
					Assert.Equal("Шаблон не привязан к выбранному типу номенклатуры", DesktopFixture.Dialogs.Last());

					// As the assertions show, CMD000002 is refused while a box is open, CMD000001
					// closes the box, CMD000004 cancels, CMD000002 then closes the pallet, and
					// CMD000003 repeats the last label.
					Do(control, "CMD000002");
					Assert.Equal("Сначала закройте ящик!", DesktopFixture.Dialogs.Last());
					Do(control, "CMD000001");
					Assert.Equal(1, Registrator(control).BoxCount);
					Do(control, "CMD000004");
					Assert.Equal((0, 1), (Registrator(control).BoxCount, Registrator(control).PortionCount));
					Do(control, "CMD000001");
					Do(control, "CMD000002");
					Assert.Equal((0, 0), (Registrator(control).BoxCount, Registrator(control).PortionCount));
					Assert.Contains("Закрыть палету?", DesktopFixture.Dialogs);
					// The portion's, two boxes' and the pallet's labels, then the pallet's again.
					Assert.Equal(4, Labels(control));
					// Pdfs counts from zero on every call, so it expects 4 here and 1 after the
					// repeat.
					Assert.True(Pdfs(4));
					Do(control, "CMD000003");
					Assert.True(Pdfs(1));
				}
				finally
				{
					Stop(control);
				}
			}
		});
	}
}
