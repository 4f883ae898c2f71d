/*
 * Builds a settings window whose lists write straight into Settings.Instance (or the registry, for
 * the scanner port) and refresh the property grid showing that same object. Scales and serial
 * ports are read once at construction. The printer lists start empty and are filled by an
 * asynchronous enumeration on Load. Opening a project extracts it on a worker thread while the
 * progress bar follows.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Melvania.ScaleLib.Scale;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using SimplePacking.Model.OperatorWorkplace.Services.Printer;
using SimplePackingDesktop.Controls;
using SimplePackingDesktop.Data;

namespace SimplePackingDesktop
{
	/// <summary>
	/// The program's settings: the project, the scale, the printers and the scanner's port in
	/// lists, and every setting in the grid.
	/// </summary>
	public class SettingsForm : Form
	{
		/// <summary>
		/// Registry.GetValue gives null when this key or value is missing, and the scanner list
		/// then starts empty.
		/// </summary>
		private const string ScannerKey = "HKEY_CURRENT_USER\\BRALEZA\\SPD";
		private const string ScannerValue = "CurrentBSScannerSerialPort";

		private readonly TableLayoutPanel m_table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
		private readonly PropertyGrid m_grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = Settings.Instance };
		private readonly Label m_project = new Label { AutoSize = true, Text = Settings.Instance.CurrentProject ?? "не открыт" };
		private readonly ProgressBar m_progress = new ProgressBar { Width = 400 };

		public SettingsForm()
		{
			Text = "Настройки";
			Size = new Size(700, 760);
			StartPosition = FormStartPosition.CenterParent;

			var open = new Button { Text = "Открыть проект...", AutoSize = true };
			open.Click += (s, e) => OpenProject();
			AddRow("Проект:", m_project);
			AddRow(string.Empty, open);
			AddRow(string.Empty, m_progress);

			var scales = ScaleEnumerator.Enumerate();
			// The saved ScaleId picks a scale by comparing Ids as strings. On a change, the name
			// is mapped back to the first scale that bears it, so of two scales with one name, the
			// first one's Id is stored.
			var scale = AddList("Весы:", scales.Select(x => x.GetFriendlyName()).ToArray(), scales.FirstOrDefault(x => x.Id.ToString() == Settings.Instance.ScaleId)?.GetFriendlyName(), false,
				text => Settings.Instance.ScaleId = scales.First(x => x.GetFriendlyName() == text).Id.ToString());
			AddList("Порт весов:", SerialPort.GetPortNames(), Settings.Instance.ScalePort, true, text => Settings.Instance.ScalePort = text);
			var portion = AddList("Принтер порций:", new string[0], Settings.Instance.PrinterPortionId, false, text => Settings.Instance.PrinterPortionId = text);
			var box = AddList("Принтер ящиков:", new string[0], Settings.Instance.PrinterBoxId, false, text => Settings.Instance.PrinterBoxId = text);
			var pallet = AddList("Принтер паллет:", new string[0], Settings.Instance.PrinterPalletId, false, text => Settings.Instance.PrinterPalletId = text);
			AddList("Порт сканера:", SerialPort.GetPortNames(), (string)Registry.GetValue(ScannerKey, ScannerValue, null), true,
				text => Registry.SetValue(ScannerKey, ScannerValue, text));

			var close = new Button { Text = "Закрыть", Dock = DockStyle.Bottom, Height = 36, DialogResult = DialogResult.OK };
			CancelButton = close;
			Controls.Add(m_grid);
			Controls.Add(m_table);
			Controls.Add(close);
			Load += async (s, e) =>
			{
				var printers = await ServiceLocator.ServiceProvider.GetRequiredService<IPrinterEnumeratorService>().EnumerablePrintersAsync(CancellationToken.None);
				// Setting SelectedItem here runs the change handler, which writes the same id
				// back; an id no longer present leaves the list without a selection.
				foreach (var (list, selected) in new[] { (portion, Settings.Instance.PrinterPortionId), (box, Settings.Instance.PrinterBoxId), (pallet, Settings.Instance.PrinterPalletId) })
				{
					list.Items.AddRange(printers.Select(p => (object)p.Id).ToArray());
					list.SelectedItem = selected;
				}
			};
		}

		private void AddRow(string caption, Control control)
		{
			m_table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
			m_table.Controls.Add(control);
		}

		/// <summary>
		/// A list of choices; an editable one also takes a typed value (a port such as /dev/pts/3).
		/// </summary>
		private ComboBox AddList(string caption, string[] items, string selected, bool editable, Action<string> save)
		{
			var list = new ComboBox { Width = 400, DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList };
			list.Items.AddRange(items);
			// The selection is made before the handler is attached, so building the form writes no
			// setting.
			if (editable)
				list.Text = selected;
			else
				list.SelectedItem = selected;
			EventHandler changed = (s, e) =>
			{
				// An empty text is never saved, so these lists cannot clear a setting.
				if (!string.IsNullOrEmpty(list.Text))
				{
					save(list.Text);
					m_grid.Refresh();
				}
			};
			list.SelectedIndexChanged += changed;
			// A typed port raises no selection change, so leaving the box saves it too.
			if (editable)
				list.Leave += changed;
			AddRow(caption, list);
			return list;
		}

		private async void OpenProject()
		{
			using (var dialog = new OpenFileDialog { Filter = "Проект SimplePacking (*.spb)|*.spb" })
			{
				// A false result from the project check ends the opening before any setting
				// changes.
				if (dialog.ShowDialog(this) != DialogResult.OK || !ChecksWhenLoadingTheProjectClass.Check())
					return;
				// The path is stored and the loaded project dropped before extraction, so both
				// stay changed even if extraction fails; the next mode that needs the project
				// loads it again.
				Settings.Instance.CurrentProject = dialog.FileName;
				Program.Project = null;
				m_project.Text = dialog.FileName;
				var extractor = new Extractor(dialog.FileName);
				// Progress arrives on the worker thread, so BeginInvoke moves the bar update onto
				// the form's thread.
				extractor.Progress += (s, e) => BeginInvoke(new Action(() => m_progress.Value = e.Progress));
				try
				{
					await Task.Run(() => extractor.Extract());
				}
				catch (Exception ex)
				{
					// Any extraction error is logged and shown in a message box.
					ServiceLocator.Logger.Error(ex);
					MessageBox.Show(this, ex.Message, "Настройки", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
	}
}
