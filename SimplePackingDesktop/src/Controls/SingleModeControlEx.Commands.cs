using Bs.UsbScanner;
using Common;
using Common.Label;
using Common.WeightProcessors;
using DevExpress.XtraEditors;
using Melvania.ScaleLib.Scale;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SimplePackingDesktop.Controls
{
	public partial class SingleModeControlEx
	{
		/// <summary>
		/// The images of the labels printed last that the slider keeps.
		/// </summary>
		private const int ShownLabels = 20;

		/// <summary>
		/// What was registered since the start, the newest last; Cancel undoes it from the end.
		/// </summary>
		private readonly List<Registrator.RegistrationItem> m_registered = new List<Registrator.RegistrationItem>();

		private bool m_isRunningCommand;

		/// <summary>
		/// The container of the box or pallet being closed, from its label to its registration.
		/// </summary>
		private DataRow m_closingTara;

		public void Deinitialize()
		{
			timer.Stop();
			ScaleWeightReceiver.WeightChanged -= ScaleWeightReceiver_WeightChanged;
			// The scale's thread may wait in Invoke for this thread, so messages are pumped until
			// it has ended.
			var stop = Task.Run(ScaleWeightReceiver.Stop);
			while (!stop.Wait(10))
				Application.DoEvents();
			// A command that prints is waited for too, so that its label is registered and
			// journalled before the printer and the journal are released.
			while (m_isRunningCommand)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;
			if (m_weightProcessor != null)
				m_weightProcessor.PrintRequested -= WeightProcessor_PrintRequested;
			if (m_scanner != null)
			{
				m_scanner.OnReadBarcode -= M_scanner_OnReadBarcodeAsync;
				m_scanner.Dispose();
			}
			if (m_pluKeyboardControl != null)
			{
				m_pluKeyboardControl.ProductChangeEvent -= SelectProduct;
				groupControl5.Controls.Remove(m_pluKeyboardControl);
				m_pluKeyboardControl.DeInit();
				m_pluKeyboardControl = null;
			}
			m_printer?.Dispose();
			m_journalWriter?.Dispose();
		}

		#region Variables
		private void UpdatePortionVariables() => AskLaunchOnce(m_project.PortionVariables);

		private void UpdateBoxVariables() => AskLaunchOnce(m_project.BoxVariables);

		private void UpdateContainterVariables() => AskLaunchOnce(m_project.ContainterVariables);

		private void UpdateOperatorVariables() => AskLaunchOnce(m_project.OperatorVariables);

		private void UpdateNomenclatureVariables() => AskLaunchOnce(m_project.NomenclatureVariables);

		private static void AskLaunchOnce(List<Variable> variables)
		{
			var launchOnce = variables.Where(x => x.Scope == VariableScope.LaunchOnce).ToList();
			if (launchOnce.Any())
				using (var form = new VariablesEditForm(launchOnce))
					form.ShowDialog();
		}
		#endregion

		/// <summary>
		/// As the group mode: the PLU keyboard's device when it is used, and one button a product
		/// above the image slider.
		/// </summary>
		private void AddPLUKeyboard()
		{
			var device = USBScanner.GetUSBDevices().FirstOrDefault(x => x.ID == Settings.Instance.PLUKeyboard);
			if (device != null && Settings.Instance.IsUsedPLUKeyboard)
				m_usbScanner = new USBScanner(device);
			m_pluKeyboardControl = new PLUKeyboardControl(m_project, m_usbScanner) { Location = new Point(5, 20) };
			groupControl5.Controls.Add(m_pluKeyboardControl);
			m_pluKeyboardControl.ProductChangeEvent += SelectProduct;
		}

		private void WeightProcessorInit()
		{
			var minStableWeight = Settings.Instance.MinStableWeight;
			m_weightProcessor = Settings.Instance.WeightProcessor switch
			{
				Settings.WeightProcessors.Bizerba => new BizerbaWeightProcessor(minStableWeight),
				Settings.WeightProcessors.LessThanMinimum => new LessThanMinimumWeightProcessor(minStableWeight),
				_ => new ZeroRequeiredWeightProcessor(minStableWeight)
			};
			m_weightProcessor.PrintRequested += WeightProcessor_PrintRequested;
		}

		/// <summary>
		/// Raised on the UI thread. A request is dropped, as any command, while another command
		/// runs, and while Initialize, which the scale does not wait for, still asks for variables
		/// (the work status comes after).
		/// </summary>
		private void WeightProcessor_PrintRequested(object sender, EventArgs e)
		{
			if (m_printByStable && !m_isPause && m_workStatus != null)
				_ = Run(() => PortionAsync(m_weightProcessor.Weight));
		}

		/// <summary>
		/// The portion's tare: the one chosen for the work, otherwise the product's portion container;
		/// while a box or pallet is closed, its container.
		/// </summary>
		private DataRow GetSelectedTara() => m_closingTara ?? m_project.SelectedPortionTara ?? ProductContainer("IdContainerPortion");

		private DataRow ProductContainer(string productField) =>
			m_project.DataSet.Tables["Containers"].AsEnumerable().FirstOrDefault(x => (int)x["Id"] == (int)m_project.SelectedProduct[productField]);

		/// <summary>
		/// The product's portions to a box (SPPortionCountField) or boxes to a pallet
		/// (SPBoxCountField); 0, no limit, when the column or the value is missing.
		/// </summary>
		private int Limit(string productField) =>
			m_project.DataSet.Tables["Products"].Columns.Contains(productField) && m_project.SelectedProduct[productField] is int limit ? limit : 0;

		private void UpdateLabels()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(UpdateLabels));
				return;
			}
			ShowPlan(lblBoxInfo_Required, lblBoxInfo_Done, lblBoxInfo_Remains, Limit("SPPortionCountField"), m_registrator.PortionCount);
			ShowPlan(lblPalletInfo_Required, lblPalletInfo_Done, lblPalletInfo_Remains, Limit("SPBoxCountField"), m_registrator.BoxCount);
			lblPortionCount.Text = m_registrator.TotalPortionCount.ToString();
			lblBoxInfo_WeightNet.Text = m_registrator.BoxNetWeight.ToString();
			lblBoxInfo_WeightGross.Text = m_registrator.BoxGrossWeight.ToString();
			lblPalletInfo_WeightNet.Text = m_registrator.PalletNetWeight.ToString();
			lblPalletInfo_WeightGross.Text = m_registrator.PalletGrossWeight.ToString();
			lblTotalInfo_WeightNet.Text = m_registrator.TotalNetWeight.ToString();
			lblTotalInfo_WeightGross.Text = m_registrator.TotalGrossWeight.ToString();
		}

		private static void ShowPlan(Label required, Label done, Label remains, int limit, int count)
		{
			required.Text = limit > 0 ? limit.ToString() : "—";
			done.Text = count.ToString();
			remains.Text = limit > 0 ? Math.Max(0, limit - count).ToString() : "—";
		}

		/// <summary>
		/// Raised off the UI thread. Besides the four commands, "BR" codes choose a template of
		/// the product type and any other code must be a product's Identifier.
		/// </summary>
		private void M_scanner_OnReadBarcodeAsync(string barcode)
		{
			if (InvokeRequired)
			{
				Invoke(new Action(() => M_scanner_OnReadBarcodeAsync(barcode)));
				return;
			}
			switch (barcode)
			{
				case CLOSE_BOX_CMD: _ = Run(CloseBoxAsync); return;
				case CLOSE_CONTAINER_CMD: _ = Run(ClosePalletAsync); return;
				case REPEAT_LAST_LABEL_CMD: _ = Run(m_printer.RepeatLast); return;
				case CANCEL_LAST_LABEL_CMD: CancelLast(); return;
			}
			if (barcode.StartsWith("BR"))
			{
				var template = cbTemplates.Items.OfType<Template>().FirstOrDefault(x => x.Identifier == barcode);
				if (template == null)
					XtraMessageBox.Show("Шаблон не привязан к выбранному типу номенклатуры", "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				else
					cbTemplates.SelectedItem = template;
				return;
			}
			var product = m_project.DataSet.Tables["Products"].AsEnumerable().FirstOrDefault(x => x["Identifier"].Equals(barcode));
			if (product == null)
			{
				XtraMessageBox.Show("Неверный штрих-код", "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			SelectProduct(product);
			if (m_printOnScanner && !m_isPause)
				_ = Run(() => PortionAsync(LastKnownWeightInfo));
		}

		/// <summary>
		/// Choosing the type refills the products with its first one selected, so the product is
		/// chosen after it.
		/// </summary>
		private void SelectProduct(DataRow product)
		{
			cbProductType.SelectedItem = m_productTypes.First(x => x.Id == (int)product["IdProductType"]);
			cbProducts.SelectedItem = cbProducts.Items.OfType<CommonItemComboBoxItem>().First(x => x.DataRow == product);
		}

		#region Buttons
		private void sbttnPortion_Click(object sender, EventArgs e) => _ = Run(() => PortionAsync(LastKnownWeightInfo));

		private void sbttnBox_Click(object sender, EventArgs e) => _ = Run(CloseBoxAsync);

		private void sbttnPallet_Click(object sender, EventArgs e) => _ = Run(ClosePalletAsync);

		private void sbttnRepeate_Click(object sender, EventArgs e) => _ = Run(m_printer.RepeatLast);

		private void sbttnCancel_Click(object sender, EventArgs e) => CancelLast();

		/// <summary>
		/// Runs a command of a button, the scanner or the scale, one at a time: one started while
		/// another runs (printing, or asking to close a box or for variables) is dropped. Its
		/// error is shown, not thrown.
		/// </summary>
		private async Task Run(Func<Task> command)
		{
			if (m_isRunningCommand)
				return;
			m_isRunningCommand = true;
			try
			{
				await command();
			}
			catch (Exception ex)
			{
				ServiceLocator.Logger.Error(ex);
				XtraMessageBox.Show(ex.Message, "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				m_isRunningCommand = false;
			}
		}

		/// <summary>
		/// Registers a portion of the reading's net weight (0 without a reading) and prints its
		/// label when checkEdit1 is checked; the box closes when it holds the product's portions.
		/// </summary>
		private async Task PortionAsync(WeightInfo weightInfo)
		{
			var tara = GetSelectedTara();
			m_project.SelectedTara = tara;
			var net = weightInfo == null ? 0 : weightInfo.Weight - (tara?["Weight"] as decimal? ?? 0);
			m_resolver.SetWeight(net);
			var item = m_registrator.RegisterPortion(net);
			if (checkEdit1.Checked)
				await PrintAsync(item, "portion", m_project.ProjectSettings.PortionRepeats);
			m_journal.AddRecord(JournalRecordStatus.Printed);
			Registered(item);
			var portions = Limit("SPPortionCountField");
			if (portions > 0 && m_registrator.PortionCount >= portions)
				await CloseBoxAsync();
		}

		/// <summary>
		/// Asks unless FastBoxClosing; the pallet closes when it holds the product's boxes.
		/// </summary>
		private async Task CloseBoxAsync()
		{
			if (!m_project.ProjectSettings.BoxEnabled)
				return;
			if (m_registrator.PortionCount == 0)
			{
				XtraMessageBox.Show("Ящик пуст!", "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if (!Settings.Instance.FastBoxClosing && XtraMessageBox.Show("Закрыть ящик?", "Маркировка", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			m_project.SelectedTara = m_closingTara = m_project.SelectedBoxTara ?? ProductContainer("IdContainerBox");
			var item = m_registrator.BeginCloseBox();
			try
			{
				await PrintAsync(item, "box", m_project.ProjectSettings.BoxRepeats);
				m_registrator.CommitCloseBox(item);
			}
			finally
			{
				m_closingTara = null;
			}
			m_journal.AddRecord(JournalRecordStatus.BoxClosed);
			Registered(item);
			UpdatePortionVariables();
			UpdateBoxVariables();
			var boxes = Limit("SPBoxCountField");
			if (boxes > 0 && m_registrator.BoxCount >= boxes)
				await ClosePalletAsync();
		}

		/// <summary>
		/// Needs the box closed and at least one box on the pallet; asks unless FastPalletClosing.
		/// </summary>
		private async Task ClosePalletAsync()
		{
			if (!m_project.ProjectSettings.ContainerEnabled)
				return;
			var refusal = m_registrator.PortionCount != 0 ? "Сначала закройте ящик!" : m_registrator.BoxCount == 0 ? "Палета пуста!" : null;
			if (refusal != null)
			{
				XtraMessageBox.Show(refusal, "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if (!Settings.Instance.FastPalletClosing && XtraMessageBox.Show("Закрыть палету?", "Маркировка", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			m_project.SelectedTara = m_closingTara = m_project.SelectedContainerTara ?? ProductContainer("IdContainerPallet");
			var item = m_registrator.BeginClosePallet();
			try
			{
				await PrintAsync(item, "container", m_project.ProjectSettings.ContainerRepeats);
				m_registrator.CommitCloseContainter(item);
			}
			finally
			{
				m_closingTara = null;
			}
			m_journal.AddRecord(JournalRecordStatus.PalletClosed);
			Registered(item);
			UpdatePortionVariables();
			UpdateBoxVariables();
			UpdateContainterVariables();
		}

		/// <summary>
		/// Prints the label of the kind ("portion", "box", "container") of the selected template and
		/// shows it in the slider; a failed print undoes the registration and throws.
		/// </summary>
		private async Task PrintAsync(Registrator.RegistrationItem item, string kind, int copies)
		{
			try
			{
				var error = await m_printer.PrintAsync(GetLabel(kind), copies);
				if (error.Length > 0)
					throw new Exception(error);
			}
			catch
			{
				m_registrator.Cancel(item);
				throw;
			}
			imageSlider1.Images.Add(m_printer.LastLabel);
			if (imageSlider1.Images.Count > ShownLabels)
			{
				imageSlider1.Images[0].Dispose();
				imageSlider1.Images.RemoveAt(0);
			}
			imageSlider1.CurrentImageIndex = imageSlider1.Images.Count - 1;
		}

		private LabelTemplate2024 GetLabel(string kind)
		{
			if (!(cbTemplates.SelectedItem is Template template))
				throw new ConstraintException("У выбранного типа номенклатуры нет привязанных шаблонов этикетки!");
			return template.LabelTemplate2024s.FirstOrDefault(x => x.Name.Contains(kind)) ?? throw new ConstraintException("Не найден макет этикетки!");
		}

		private void Registered(Registrator.RegistrationItem item)
		{
			m_registered.Add(item);
			m_workStatus.Add(item);
			SaveCounters();
		}

		private void CancelLast()
		{
			if (m_registered.Count == 0)
			{
				XtraMessageBox.Show("Нечего отменять", "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			var item = m_registered[m_registered.Count - 1];
			m_registered.RemoveAt(m_registered.Count - 1);
			m_registrator.Cancel(item);
			m_workStatus.Remove(item);
			SaveCounters();
		}

		private void SaveCounters()
		{
			if (Settings.Instance.IsSingleModeSaveCounters)
				m_workStatus.Save(m_workStatusFileName);
			m_stateSaver?.SaveState();
			UpdateLabels();
		}
		#endregion
	}
}
