/*
 * Opens the desktop program's main and settings windows over the prepared demo package. The main
 * window hosts one mode control at a time and disposes it when it is replaced or the window
 * closes. The settings window shows the saved printers and stores the chosen scale.
 */
using System.Linq;
using System.Windows.Forms;
using HonestSign.Controls;
using SimplePackingDesktop;
using SimplePackingDesktop.Controls;
using Xunit;

namespace SimplePacking.Tests.Desktop
{
	public class MainFormTests
	{
		[Fact]
		public void HostsOneModeAtATimeFromItsStartToItsClose() => UiThread.Run(() =>
		{
			DesktopFixture.PrepareProject();
			using (var form = new MainForm())
			{
				form.Show();
				// The single mode is waited for because it is in place only some time after Show.
				Assert.True(DesktopFixture.WaitFor(() => DesktopFixture.Field<IBaseControl>(form, "m_mode") is SingleModeControlEx));
				var single = (SingleModeControlEx)DesktopFixture.Field<IBaseControl>(form, "m_mode");
				Assert.Equal("Проект: Пример: мясо и рыба", DesktopFixture.Field<DevExpress.XtraEditors.LabelControl>(single, "lcProject").Text);

				form.Controls.OfType<ToolStrip>().Single().Items[1].PerformClick();
				var group = Assert.IsType<GroupModeControl>(DesktopFixture.Field<IBaseControl>(form, "m_mode"));
				Assert.True(single.IsDisposed);
				Assert.Equal("Пример: мясо и рыба", DesktopFixture.Field<TextBox>(group, "tbProjectName").Text);

				form.Close();
				Assert.Null(DesktopFixture.Field<IBaseControl>(form, "m_mode"));
				Assert.True(group.IsDisposed);
			}
		});

		[Fact]
		public void SettingsShowTheSavedPrintersAndSaveTheChosenScale() => UiThread.Run(() =>
		{
			DesktopFixture.PrepareProject();
			using (var form = new SettingsForm())
			{
				form.Show();
				var lists = form.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<ComboBox>().ToList();
				// The printer lists fill in the background; once filled, the three lists show the
				// printer the fixture saved.
				Assert.True(DesktopFixture.WaitFor(() => lists[2].Items.Count > 0));
				Assert.Equal(new[] { "LabelPrinter", "LabelPrinter", "LabelPrinter" }, lists.Skip(2).Take(3).Select(l => l.Text));

				lists[0].SelectedItem = "Эмулятор весов";
				// Choosing the emulator stores its id in the settings at once, without the form
				// being closed.
				Assert.Equal(Melvania.ScaleLib.ScalePlugins.Emulator.Scale.EmulatorId.ToString(), Settings.Instance.ScaleId);
			}
		});
	}
}
