/*
 * Runs the desktop program's group mode in a real form over the demo package DesktopFixture
 * prepares, setting the mode's private controls and pressing its play button while the fixture
 * answers and records its dialogs. The tests check a job carried through to journal lines, marking
 * records and printer PDFs. They also cover a refused label count, an error and its resumption,
 * leaving the mode mid-job, and scanned codes.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Common;
using SimplePackingDesktop;
using SimplePackingDesktop.Controls;
using Xunit;

namespace SimplePacking.Tests.Desktop
{
	public class GroupModeTests
	{
		private static void Print(GroupModeControl control, int labels)
		{
			DesktopFixture.Field<NumericUpDown>(control, "nudValue").Value = labels;
			Play(control);
		}

		private static void Play(GroupModeControl control) =>
			DesktopFixture.Field<DevExpress.XtraEditors.SimpleButton>(control, "simpleButtonPlayPause").PerformClick();

		/// <summary>
		/// A job is over when no labels remain to print and the mode is back in its initial state;
		/// WaitFor returns false on timeout.
		/// </summary>
		private static bool JobDone(GroupModeControl control, int seconds) =>
			DesktopFixture.WaitFor(() => DesktopFixture.Field<int>(control, "m_needToPrintLabels") == 0 && DesktopFixture.Field<CurrentState>(control, "m_state") == CurrentState.Initial, seconds);

		[Fact]
		public void PrintsLabelsClosingBoxesAndAPalletAndJournalsThem() => UiThread.Run(() =>
		{
			DesktopFixture.PrepareProject();
			// The journal is deleted so that its counts cover only this job.
			File.Delete(Settings.Instance.MagazinFileName);
			using (var form = new Form { Size = new System.Drawing.Size(1280, 800) })
			{
				var control = DesktopFixture.ShowMode<GroupModeControl>(form);
				try
				{
					// Two portions to a box and two boxes to a pallet mean that four labels close
					// two boxes and one pallet.
					Assert.Equal(2m, DesktopFixture.Field<NumericUpDown>(control, "numericUpDown_NumberOfServingsToTotal").Value);
					Assert.Equal(2m, DesktopFixture.Field<NumericUpDown>(control, "numericUpDown_NumberOfBoxesToTotal").Value);

					Print(control, 4);
					// Paused and resumed while the first label prints.
					Play(control);
					Play(control);
					JobDone(control, 120);
					var registrator = DesktopFixture.Field<Registrator>(control, "m_registrator");
					Assert.Equal(0, registrator.PortionCount + registrator.BoxCount);
					// The fixture answers Yes or OK to each dialog. After the licence question
					// come four variables dialogs, two box questions and one pallet question,
					// exactly in this order.
					Assert.Equal(new[] { "Лицензия не найдена! Продолжить в демо-режиме?", "Переменные", "Закрыть ящик?", "Переменные", "Закрыть ящик?", "Переменные", "Закрыть палету?", "Переменные" }, DesktopFixture.Dialogs);
				}
				finally
				{
					control.Deinitialize();
				}
			}
			var journal = File.ReadAllLines(Settings.Instance.MagazinFileName);
			Assert.Equal(4, journal.Count(l => l.Contains(nameof(JournalRecordStatus.Printed))));
			Assert.Equal(2, journal.Count(l => l.Contains(nameof(JournalRecordStatus.BoxClosed))));
			Assert.Equal(1, journal.Count(l => l.Contains(nameof(JournalRecordStatus.PalletClosed))));
			// Each of the four labels is a marking record, numbered 1 to 4.
			Assert.Equal(new[] { 1, 2, 3, 4 }, Program.HonestSign.MarkingLogRecordCollection.Select(r => r.SequenceNumber));
			var pdfs = 0;
			// NewPdfs returns only files not seen before, so its counts are summed while the
			// printer writes all seven PDFs.
			DesktopFixture.WaitFor(() => (pdfs += DesktopFixture.NewPdfs().Count) >= 7, 60);
			Assert.Equal(7, pdfs);
		});
	
		[Fact]
		public void WorkParametersReportAnUpdateOnlyWhenOneChanged() => UiThread.Run(() =>
		{
			DesktopFixture.PrepareProject();
			var project = Utils.LoadProject(Settings.Instance.CurrentProject);
			// OK sets IsUpdated only when a value in the grid was changed, and the new value
			// reaches the project's portion variable.
			using (var form = new WorkTimeSettingsForm(project, null))
			{
				form.Show();
				var ok = form.Controls.OfType<Button>().Single();
				ok.PerformClick();
				Assert.False(form.IsUpdated);

				form.Controls.OfType<DataGridView>().Single().Rows[0].Cells[1].Value = "2";
				ok.PerformClick();
				Assert.True(form.IsUpdated);
				Assert.Equal("2", project.PortionVariables[0].Value);
			}
		});

		[Fact]
		public void RefusesALabelCountThatIsNoMultipleOfTheServingsToTotal() => UiThread.Run(() =>
		{
			DesktopFixture.PrepareProject();
			using (var form = new Form())
			{
				var control = DesktopFixture.ShowMode<GroupModeControl>(form);
				// Five labels are not a multiple of two portions, so the job is refused and no PDF
				// appears within three seconds.
				Print(control, 5);
				control.Deinitialize();
				Assert.Equal("Число печатаемых этикеток должно быть кратно числу порций до итога", DesktopFixture.Dialogs.Last());
				Assert.Equal(CurrentState.Initial, DesktopFixture.Field<CurrentState>(control, "m_state"));
			}
			Assert.False(DesktopFixture.WaitFor(() => DesktopFixture.NewPdfs().Count > 0, 3));
		});

		[Fact]
		public void WithoutATemplateOrAPalletLimitTheJobStopsOrClosesNoPallet() => UiThread.Run(() =>
		{
			DesktopFixture.PrepareProject();
			using (var form = new Form())
			{
				var control = DesktopFixture.ShowMode<GroupModeControl>(form);
				// With the product's box field and the boxes-to-total set to 0 and the template
				// list emptied, the job stops at once in the error state.
				Program.Project.SelectedProduct["SPBoxCountField"] = 0;
				DesktopFixture.Field<NumericUpDown>(control, "numericUpDown_NumberOfBoxesToTotal").Value = 0;
				var templates = DesktopFixture.Field<ComboBox>(control, "cbTemplates");
				var template = templates.SelectedItem;
				templates.Items.Clear();
				Print(control, 2);
				Assert.Equal("У выбранного типа номенклатуры нет привязанных шаблонов этикетки!", DesktopFixture.Dialogs.Last());
				Assert.Equal(CurrentState.Errored, DesktopFixture.Field<CurrentState>(control, "m_state"));

				// With the template put back, play resumes the job: its two labels close one box,
				// and with no pallet limit no pallet question is asked.
				templates.Items.Add(template);
				templates.SelectedIndex = 0;
				Play(control);
				Assert.True(JobDone(control, 60));
				Assert.Equal(1, DesktopFixture.Field<Registrator>(control, "m_registrator").BoxCount);
				Assert.DoesNotContain("Закрыть палету?", DesktopFixture.Dialogs);
				control.Deinitialize();
			}
			var pdfs = 0;
			Assert.True(DesktopFixture.WaitFor(() => (pdfs += DesktopFixture.NewPdfs().Count) >= 3, 60));
		});

		[Fact]
		public void LeavingTheModeWhileALabelPrintsJournalsThatLabel() => UiThread.Run(() =>
		{
			DesktopFixture.PrepareProject();
			File.Delete(Settings.Instance.MagazinFileName);
			using (var form = new Form())
			{
				var control = DesktopFixture.ShowMode<GroupModeControl>(form);
				Print(control, 4);
				// Leaving the mode right after the job starts pauses it, and only the label then
				// printing is journalled and printed.
				control.Deinitialize();
				Assert.Equal(CurrentState.Paused, DesktopFixture.Field<CurrentState>(control, "m_state"));
			}
			Assert.Equal(1, File.ReadAllLines(Settings.Instance.MagazinFileName).Count(l => l.Contains(nameof(JournalRecordStatus.Printed))));
			Assert.True(DesktopFixture.WaitFor(() => DesktopFixture.NewPdfs().Count == 1, 60));
		});

		[Fact]
		public void ScannedCodesSelectTheProductAndItsTemplateAndRefuseOthers() => UiThread.Run(() =>
		{
			DesktopFixture.PrepareProject();
			using (var form = new Form())
			{
				var control = DesktopFixture.ShowMode<GroupModeControl>(form);
				var products = DesktopFixture.Field<ComboBox>(control, "cbProducts");
				var templates = DesktopFixture.Field<ComboBox>(control, "cbTemplates");
				// Another product scanned while a job is paused ends that job.
				typeof(GroupModeControl).GetField("m_state", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(control, CurrentState.Paused);

				// Another product's code asks whether to change product. The fixture's Yes ends
				// the paused job and selects product 3 along with its template.
				DesktopFixture.Call(control, "Scanner_OnReadBarcode", "4600000000035");
				Assert.Equal("Печать не завершена!\r\nСменить номенклатуру?", DesktopFixture.Dialogs.Last());
				Assert.Equal(CurrentState.Initial, DesktopFixture.Field<CurrentState>(control, "m_state"));
				Assert.Equal("Треска, филе", products.Text);
				Assert.Equal("Рыбный", templates.Text);
				Assert.Equal(3, (int)Program.Project.SelectedProduct["Id"]);

				// A template code not bound to the selected product is refused with a message,
				// while the second code leaves the same template shown.
				DesktopFixture.Call(control, "Scanner_OnReadBarcode", "BR0001");
				Assert.Equal("Шаблон не привязан к выбранному типу номенклатру", DesktopFixture.Dialogs.Last());
				DesktopFixture.Call(control, "Scanner_OnReadBarcode", "BR0002");
				Assert.Equal("Рыбный", templates.Text);

				// An unknown code is refused and the product stays selected.
				DesktopFixture.Call(control, "Scanner_OnReadBarcode", "4600000000099");
				Assert.Equal("Неверный штрих-код", DesktopFixture.Dialogs.Last());
				Assert.Equal("Треска, филе", products.Text);
				control.Deinitialize();
			}
		});
	}
}
