/*
 * Runs a group labelling workplace. The operator picks a product type, product, template and label
 * count, and a print loop prints portion labels, closing a box or pallet when its count reaches a
 * limit. Initialize loads the shared project, checks the licence, registers the resolver and
 * creates the registrator, and NextInit fills the combo boxes and opens the COM scanner and PLU
 * keyboard. The play/pause button, the scanner handler, the settings button and the async loop
 * share m_state and the label counters, and the loop reads m_state before each label. Deinitialize
 * pauses the loop, waits for it to end, then releases the devices.
 */
using Bs.Logs;
using Melvania.ScaleLib;
using Bs.UsbScanner;

using Common;
using Common.Label;

using DevExpress.XtraEditors;

using HonestSign;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

using SimplePacking.Model.OperatorWorkplace;

using SimplePackingDesktop.Data;
using SimplePackingDesktop.Properties;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SimplePackingDesktop.Controls
{
	public class GroupModeControl : XtraUserControl, HonestSign.Controls.IBaseControl
	{
		/// <summary>
		/// Copies of each portion label. It is set to PortionRepeats at start, from
		/// SPPrintCountField when TrySetCurrentProduct switches product, or from the input box when
		/// AskNumberOfCopies is on. The value is read into the loop parameters when a loop starts.
		/// </summary>
		private int m_currentNumberOfCopies = 1;
		#region Private fields
		/// <summary>
		/// Set only when no licence is found and the operator continues anyway. It is passed to
		/// Printer and turns the project name red.
		/// </summary>
		private bool m_isDemoMode;
		private Project m_project;
		private Journal m_journal;
		private JournalWriter m_journalWriter;
		/// <summary>
		/// Null unless IsGroupModeSaveCounters is set, so every call on it is null-conditional.
		/// </summary>
		private StateSaver m_stateSaver;
		private Resolver m_resolver;
		private Registrator m_registrator;
		private CommonItemComboBoxItem[] m_products;
		private List<CommonItemComboBoxItem> m_productTypes;
		private CommonItemComboBoxItem[] m_operators;
		private Printer m_printer;
		private Bs.ComScanner.BsComScanner scanner;
		/// <summary>
		/// Job state. Initial means no job has started or the last one finished, and Printing keeps
		/// the loop going. Paused and Errored keep the remaining count so the next press continues
		/// the job.
		/// </summary>
		private CurrentState m_state = CurrentState.Initial;
		/// <summary>
		/// Label count entered in nudValue. A new job or a product switch copies it into
		/// m_needToPrintLabels.
		/// </summary>
		private int m_requiredLabels;
		/// <summary>
		/// Labels still to print. The loop decrements it after each label, and label8 shows it, so
		/// a resumed job starts from what is left.
		/// </summary>
		private int m_needToPrintLabels;
		/// <summary>
		/// Stays null unless the configured PLU keyboard is found and enabled. PLUKeyboardControl
		/// is created with it either way.
		/// </summary>
		private USBScanner usbScanner;
		private PLUKeyboardControl pluKeyboardControl;
		/// <summary>
		/// The running print loop. It starts completed, so IsCompleted checks treat "no loop yet"
		/// the same as a finished loop.
		/// </summary>
		private Task m_printingTask = Task.CompletedTask;


        #endregion

        public GroupModeControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Undoes Initialize and NextInit: stops printing, then releases the journal writer,
		/// scanner, PLU keyboard control and printer.
		/// </summary>
		public void Deinitialize()
		{
			// Switching to Paused makes a running print loop exit after the label in progress. It
			// is waited for, pumping messages, so that it never goes on with what is released below.
			if (m_state == CurrentState.Printing)
			{
				m_state = CurrentState.Paused;
				this.UpdateLabels();
			}
			// The loop continues on the UI thread after each await. A plain blocking wait would
			// stop it from ever finishing, so messages are pumped here.
			while (!m_printingTask.IsCompleted)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}

			// Сбрасываем регистратор и резолвер на случай их использования другими пользователями
			this.m_registrator = null;
			this.m_resolver = null;

			if (m_journalWriter != null)
				m_journalWriter.Dispose();

            if (scanner != null)
			{
				// The handler is removed before disposal so no barcode can arrive after the
				// project references are gone.
				this.scanner.OnReadBarcode -= Scanner_OnReadBarcode;
				this.scanner.Dispose();
                ServiceLocator.Logger.Info("Scanner stop");
			}

			if (this.pluKeyboardControl != null)
			{
				this.pluKeyboardControl.ProductChangeEvent -= this.PluKeyboardControl_ProductChangeEvent;
				if (this.panel1.Controls.Contains(this.pluKeyboardControl))
				{
					this.panel1.Controls.Remove(this.pluKeyboardControl);
				}
				this.pluKeyboardControl.DeInit();
				this.pluKeyboardControl = null;
			}

			if (m_printer != null)
			{
				m_printer.Dispose();
			}
		}

		/// <summary>
		/// Handles a barcode from the COM scanner, which may arrive off the UI thread, hence the
		/// Invoke checks. A code starting with "BR" only selects a template among those listed for
		/// the current product type. Any other code is looked up in the Products table and selects
		/// that product's type and the product itself.
		/// </summary>
		private void Scanner_OnReadBarcode(string barcode)
		{
			string code = barcode;
			if (code.StartsWith("BR"))
			{   // BR - штрихкод шаблона этикетки
				// The whole scanned code, prefix included, must equal the template's Identifier.
				Common.Label.Template template = this.cbTemplates.Items.OfType<Common.Label.Template>().FirstOrDefault(x => x.Identifier.Equals(code));
				if (template != null)
				{
					// Both combo boxes are created by InitializeComponent on the same thread, so
					// invoking through cbProducts also serves cbTemplates.
					Action cs = () => this.cbTemplates.SelectedItem = template;
					if (this.cbProducts.InvokeRequired)
					{
						this.cbProducts.Invoke(cs);
					}
					else
					{
						cs.Invoke();
					}
				}
				else
				{
					MessageBox.Show("Шаблон не привязан к выбранному типу номенклатру", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				return;
			}


			// The match uses object equality, so it succeeds only when the Identifier column holds
			// a string equal to the scanned text.
			EnumerableRowCollection<DataRow> rows = m_project.DataSet.Tables["Products"].AsEnumerable();
			DataRow selectedProduct = rows.FirstOrDefault(x => x["Identifier"].Equals(code));

			if (selectedProduct == null)
			{
				XtraMessageBox.Show("Неверный штрих-код", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}

			// Selecting the type rebuilds cbProducts and selects its first item, which overwrites
			// SelectedProduct. The scanned product is therefore set again and reselected below,
			// and compared with the product selected before.
			DataRow previousProduct = m_project.SelectedProduct;
			int productTypeId = (int)selectedProduct["IdProductType"];
			CommonItemComboBoxItem productType = this.m_productTypes.FirstOrDefault(x => x.Id == productTypeId);
			if (productType != null)
			{
				Action cs = () => cbProductTypes.SelectedItem = productType;

				if (this.cbProducts.InvokeRequired)
					this.cbProducts.Invoke(cs);
				else
					cs.Invoke();
			}

			m_project.SelectedProduct = selectedProduct;

			// Selecting the item fires cbProducts_SelectedIndexChanged, which reloads the portion
			// and box limits from the product's SP fields.
			CommonItemComboBoxItem product = this.cbProducts.Items.OfType<CommonItemComboBoxItem>().ToList().FirstOrDefault(p => p.Id == (int)m_project.SelectedProduct["Id"]);
			if (product != null)
				this.ProductsComboBoxSelectItem(product);

			// Rescanning the product already selected keeps the job as it is. Only a different row
			// pauses the job and resets it.
			if (selectedProduct != null && previousProduct != selectedProduct)
			{
				// Pausing first makes the loop stop after the current label, and it makes
				// ConfirmChangeProduct ask the operator because the state is no longer Initial.
				if (m_state == CurrentState.Printing)
				{
					m_state = CurrentState.Paused;
					UpdateLabels();
					ServiceLocator.Logger.Info("Selecting product via scanner while printing, printing has been paused");
				}

				// If the operator declines, the state stays Paused, so the next press resumes the
				// job with its remaining count.
				if (TrySetCurrentProduct(selectedProduct))
				{
					m_state = CurrentState.Initial;
					UpdateLabels();
					ServiceLocator.Logger.Info("Selected product has been changed");
				}
			}
		}

		/// <summary>
		/// Returns false without changing anything if the operator declines. Otherwise it resets
		/// the remaining count to the full job, selects the product and its portion tara, and takes
		/// the copy count from SPPrintCountField when that column exists, is not DBNull and is 0 or
		/// more. For example, 3 gives three copies, while -1 or DBNull keeps the previous count.
		/// </summary>
		private bool TrySetCurrentProduct(DataRow product)
		{
			if (!ConfirmChangeProduct())
			{
				ServiceLocator.Logger.Info("Selecting product was not confirmed");
				return false;
			}

			m_needToPrintLabels = m_requiredLabels;

			m_project.SelectedProduct = product;

			if (m_project.SelectedProduct != null)
			{
				// A portion tara chosen in the project wins. Otherwise the Containers row whose Id
				// equals the product's IdContainerPortion is used, and SelectedTara becomes null
				// when no row matches.
				m_project.SelectedTara =
					m_project.SelectedPortionTara ??
					m_project.DataSet.Tables["Containers"].AsEnumerable().FirstOrDefault(x => (int)x["Id"] == (int)m_project.SelectedProduct["IdContainerPortion"]);


				if (m_project.DataSet.Tables["Products"].Columns.Contains("SPPrintCountField") &&
					m_project.SelectedProduct["SPPrintCountField"] != DBNull.Value &&
					(int)m_project.SelectedProduct["SPPrintCountField"] > -1)
				{
					m_currentNumberOfCopies = (int)m_project.SelectedProduct["SPPrintCountField"];
				}
			}
			else
			{
				m_currentNumberOfCopies = m_project.ProjectSettings.PortionRepeats;
			}

			return true;
		}

		/// <summary>
		/// In Initial the change goes through silently. In Printing, Paused or Errored the operator
		/// must confirm, and the dialog defaults to No.
		/// </summary>
		private bool ConfirmChangeProduct()
		{
			if (m_state == CurrentState.Initial)
				return true;

			return
				XtraMessageBox.Show("Печать не завершена!\r\nСменить номенклатуру?",
					string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
					== DialogResult.Yes;
		}


		/// <summary>
		/// Every control is updated through Invoke, so the method works from the loop's
		/// continuations and from the scanner callback. On the UI thread Invoke runs the action
		/// directly. label7 shows the copies and label8 the remaining labels.
		/// </summary>
		private void UpdateLabels()
		{
			label7.Invoke(new Action(() => label7.Text = m_currentNumberOfCopies.ToString()));
			label8.Invoke(new Action(() => label8.Text = m_needToPrintLabels.ToString()));

			switch (m_state)
			{
				case CurrentState.Initial:
					simpleButtonPlayPause.Invoke(new Action(() => { simpleButtonPlayPause.ImageOptions.Image = Resources.play_32x32; }));
					simpleButtonPlayPause.Invoke(new Action(() => { simpleButtonPlayPause.Text = "НАЧАТЬ ПЕЧАТЬ"; }));
					break;

				case CurrentState.Printing:
					simpleButtonPlayPause.Invoke(new Action(() => { simpleButtonPlayPause.ImageOptions.Image = Resources.pause_32x32; }));
					simpleButtonPlayPause.Invoke(new Action(() => { simpleButtonPlayPause.Text = "ПРИОСТАНОВИТЬ\r\n ПЕЧАТЬ"; }));
					break;

				case CurrentState.Errored:
				case CurrentState.Paused:
					simpleButtonPlayPause.Invoke(new Action(() => { simpleButtonPlayPause.ImageOptions.Image = Resources.play_32x32; }));
					simpleButtonPlayPause.Invoke(new Action(() => { simpleButtonPlayPause.Text = "ПРОДОЛЖИТЬ\r\n ПЕЧАТЬ"; }));
					break;

				default:
					break;
			}
		}

		#region Implementation of IBaseControl

		/// <summary>
		/// The play button is disabled first and is enabled only in NextInit. So each early return,
		/// and any exception thrown before NextInit, leaves printing impossible.
		/// </summary>
		public void Initialize()
		{
			this.simpleButtonPlayPause.Enabled = false;
			this.lblDemo.Visible = false;
			this.cbOperators.Enabled = false;

			if (string.IsNullOrWhiteSpace(Settings.Instance.CurrentProject) || !File.Exists(Settings.Instance.CurrentProject))
			{
				XtraMessageBox.Show("Откройте проект в настройках программы", "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			try
			{
				// Program.Project is loaded once and reused by later calls.
				if (Program.Project == null)
				{
					Program.Project = Utils.LoadProject(Settings.Instance.CurrentProject);
				}

				if (!Extractor.CheckLicense())
				{
					DialogResult dr = XtraMessageBox.Show(this, "Лицензия не найдена! Продолжить в демо-режиме?", "Маркировка", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (dr == DialogResult.No)
					{
						return;
					}

					this.m_isDemoMode = true;
					// Demo mode was just set, so the name turns red. A licensed run keeps the
					// designer's green.
					this.tbProjectName.ForeColor = m_isDemoMode ? Color.Red : Color.Green;
					this.lblDemo.Visible = m_isDemoMode;
				}
				else
				{
					// Blocks the calling thread until the subscription check finishes. A failed
					// check ends initialization with the check's message.
					var result = Extractor.CheckSubscriptionAsync().Result;
					if (!result.Result)
					{
						XtraMessageBox.Show(this, result.Message, "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}

				this.m_project = Program.Project;

				this.m_journal = new Common.Journal(this.m_project);
				this.m_journalWriter = new Common.JournalWriter(Settings.Instance.MagazinFileName, this.m_journal);

				// Saved counters are restored before the resolver and registrator are built from
				// the project.
				this.m_stateSaver = Settings.Instance.IsGroupModeSaveCounters ? new Common.StateSaver(this.m_project, StateSaverMode.OperatorWorkplace) : null;
				if (this.m_stateSaver != null)
				{
					this.m_stateSaver.LoadState();
				}

				// One resolver serves as the field, variable, weight and CRPT resolver of the
				// formula functions. The print loop later sets its weight.
				this.m_resolver = new Common.Resolver(this.m_project);
				Common.Formula.Functions.SetFieldResolver(this.m_resolver);
				Common.Formula.Functions.SetVariableResolver(this.m_resolver);
				Common.Formula.Functions.SetWeightResolver(this.m_resolver);
				Common.Formula.Functions.SetCRPTResolver(this.m_resolver);

				this.m_registrator = new Common.Registrator(this.m_project);
				// This first row is only a starting value. NextInit selects the first product
				// type, whose handler selects that type's first product by name.
				DataRow selectedProduct = this.m_project.DataSet.Tables["Products"].AsEnumerable().FirstOrDefault();
				if (selectedProduct != null)
				{
					m_project.SelectedProduct = selectedProduct;
				}

				this.NextInit();

				// Runs after NextInit, so the copy count starts at PortionRepeats until a product
				// switch through TrySetCurrentProduct changes it.
				m_currentNumberOfCopies = m_project.ProjectSettings.PortionRepeats;
			}
			catch (Exception ex)
			{
				ServiceLocator.Logger.Error(ex);
				XtraMessageBox.Show(this, ex.Message, "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Fills the combo boxes, creates the printer and devices, and asks for LaunchOnce
		/// variables. It runs only after Initialize has set m_project.
		/// </summary>
		private void NextInit()
		{

			this.tbProjectName.Text = this.m_project.Name;
			this.simpleButtonPlayPause.Enabled = true;



			/////////////////// Тип Продукции ///////////////////

			m_productTypes = new List<CommonItemComboBoxItem>();

			// Types are sorted by name, and only types with at least one product are kept. For
			// example, type A with two products is listed, while type B with none is dropped.
			// cbProductTypes_SelectedIndexChanged relies on this, because it takes the first
			// product of the chosen type.
			CommonItemComboBoxItem[] productTypesRaw = m_project.DataSet.Tables["ProductTypes"].Rows.OfType<DataRow>()
				.Select(x =>
					new CommonItemComboBoxItem()
					{
						Id = (int)x["Id"],
						Name = (string)x["Name"],
						DataRow = x
					})
				.OrderBy(x => x.Name).ToArray();

			var productDataRows = m_project.DataSet.Tables["Products"].Rows.OfType<DataRow>().ToList();
			productTypesRaw.ToList().ForEach(x =>
			{
				var pdRows = productDataRows.Where(y => (int)y["IdProductType"] == x.Id).ToList();

				if (pdRows != null && pdRows.Count > 0)
				{
					m_productTypes.Add(x);
				}
			});

			// Добавляем в комбобокс
			cbProductTypes.Items.Clear();
			cbProductTypes.Items.AddRange(m_productTypes.ToArray());
			if (m_productTypes.Count > 0)
			{   // Выбираем продукт по умолчанию
				// Selecting index 0 fires cbProductTypes_SelectedIndexChanged at once, which fills
				// the product and template lists.
				cbProductTypes.SelectedIndex = 0;
			}




			// Operator choice is enabled only when the project turns it on and has operator rows.
			// Binding the DataSource fires cbOperators_SelectedIndexChanged, which sets
			// SelectedOperator.
			if (this.m_project.ProjectSettings.OperatorEnabled && m_project.DataSet.Tables["Operators"].Rows.Count > 0)
			{
				m_operators = this.m_project.DataSet.Tables["Operators"].Rows.OfType<DataRow>()
					.Select(
						x => new CommonItemComboBoxItem() { Id = (int)x["Id"], Name = (string)x["Name"], DataRow = x }
					)
					.ToArray();
				this.cbOperators.Enabled = true;
				this.cbOperators.DataSource = m_operators;
			}

			this.m_printer = new Printer(this.m_project, m_isDemoMode);

			try
			{
				// The serial port name comes from the current user's registry, with "COM0" as the
				// default.
				string selectedPortName = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\BRALEZA\SPD", "CurrentBSScannerSerialPort", "COM0");
				if (Settings.Instance.IsUseScanner)
				{
					this.scanner = new Bs.ComScanner.BsComScanner(selectedPortName);
					this.scanner.OnReadBarcode += new Bs.ComScanner.BsComScanner.ReadBarcode(this.Scanner_OnReadBarcode);
					ServiceLocator.Logger.Info($"BSCOMScanner start. COM {selectedPortName}");
				}
			}
			catch (Exception ex)
			{
				ServiceLocator.Logger.Error(ex);
			}

			// Each scope asks once at start for its LaunchOnce variables, in container, box,
			// portion order.
			this.UpdateContainterVariables();
			this.UpdateBoxVariables();
			this.UpdatePortionVariables();

			// The PLU keyboard is matched by the configured device ID among the connected USB
			// devices.
			USBDeviceItem pluKeyboard = USBScanner.GetUSBDevices().FirstOrDefault(x => x.ID == Settings.Instance.PLUKeyboard);
			if (pluKeyboard != null && Settings.Instance.IsUsedPLUKeyboard)
				this.usbScanner = new USBScanner(pluKeyboard);

			this.pluKeyboardControl = new PLUKeyboardControl(m_project, usbScanner);

			this.pluKeyboardControl.Location = new Point(695, 12);
			this.panel1.Controls.Add(this.pluKeyboardControl);

			this.pluKeyboardControl.ProductChangeEvent += this.PluKeyboardControl_ProductChangeEvent;
		}

		/// <summary>
		/// Selects the type and product picked on the PLU keyboard, the same way the scanner does.
		/// Unlike the scanner path, it neither pauses nor resets the job and asks no confirmation.
		/// </summary>
		private void PluKeyboardControl_ProductChangeEvent(DataRow productDataRow)
		{
			int productTypeId = (int)productDataRow["IdProductType"];
			CommonItemComboBoxItem productType = m_productTypes.FirstOrDefault(x => x.Id == productTypeId);
			if (productType != null)
			{
				cbProductTypes.SelectedItem = productType;
			}

			m_project.SelectedProduct = productDataRow;

			CommonItemComboBoxItem product = this.cbProducts.Items.OfType<CommonItemComboBoxItem>().ToList().FirstOrDefault(p => p.Id == (int)m_project.SelectedProduct["Id"]);
			if (product != null)
				this.ProductsComboBoxSelectItem(product);
		}


		/// <summary>
		/// Lets ProductsComboBoxSelectItem call itself again through Invoke when it runs off the UI
		/// thread.
		/// </summary>
		private delegate void ProductsComboBoxSelectItemDelegate(CommonItemComboBoxItem item);
		private void ProductsComboBoxSelectItem(CommonItemComboBoxItem item)
		{
			if (this.cbProducts.InvokeRequired)
				this.cbProducts.Invoke(new ProductsComboBoxSelectItemDelegate(this.ProductsComboBoxSelectItem), new object[] { item });
			else
				this.cbProducts.SelectedItem = item;
		}

		#endregion        

		#region Controls handlers

		#region NumericUpDown right - left
		/// <summary>
		/// Adds one label up to the spinner's Maximum. Setting nudValue.Value fires
		/// nudValue_ValueChanged, which sets both counters to the new value.
		/// </summary>
		private void simpleButton4_Click(object sender, EventArgs e)
		{
			decimal newValue = this.nudValue.Value + 1;
			if (newValue <= this.nudValue.Maximum)
			{
				this.nudValue.Value = m_needToPrintLabels = (int)newValue;
			}
		}

		/// <summary>
		/// Removes one label down to the spinner's Minimum of 1.
		/// </summary>
		private void simpleButton5_Click(object sender, EventArgs e)
		{
			decimal newValue = this.nudValue.Value - 1;
			if (newValue >= this.nudValue.Minimum)
			{
				this.nudValue.Value = m_needToPrintLabels = (int)newValue;
			}
		}
		#endregion

		/// <summary>
		/// The label count must be a multiple of the portions per box, and the resulting box count
		/// a multiple of the boxes per pallet, with 0 turning each check off. For example, 10
		/// labels with 4 portions is refused. 12 labels with 4 portions gives 3 boxes, which is
		/// refused when 2 boxes per pallet are set.
		/// </summary>
		private async void simpleButtonPlayPause_Click(object sender, EventArgs e)
		{
			if (this.numericUpDown_NumberOfServingsToTotal.Value != 0 && this.nudValue.Value % this.numericUpDown_NumberOfServingsToTotal.Value != 0)
			{
				XtraMessageBox.Show(this,
					"Число печатаемых этикеток должно быть кратно числу порций до итога",
					"Маркировка",
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
				return;
			}
			else if (this.numericUpDown_NumberOfServingsToTotal.Value != 0)
			{   // Проверка необходимого числа порций и числа ящиков
				decimal numberOfBoxes = this.nudValue.Value / this.numericUpDown_NumberOfServingsToTotal.Value;
				if (this.numericUpDown_NumberOfBoxesToTotal.Value != 0 && numberOfBoxes % this.numericUpDown_NumberOfBoxesToTotal.Value != 0)
				{
					XtraMessageBox.Show(this,
						"Число ящиков должно быть кратно числу ящиков до итога",
						"Маркировка",
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
					return;
				}
			}

			// A job reset while a label of the one before was printing starts once that label is
			// done, and that loop has ended.
			if (m_state == CurrentState.Initial)
				await m_printingTask;

			// Initial starts a new job with the full count. Printing pauses. Paused and Errored
			// resume.
			switch (m_state)
			{
				case CurrentState.Initial:
					m_needToPrintLabels = m_requiredLabels;
					m_state = CurrentState.Printing;
					break;

				case CurrentState.Printing:
					m_state = CurrentState.Paused;
					break;

				case CurrentState.Errored:
				case CurrentState.Paused:
					m_state = CurrentState.Printing;
					break;

				default:
					break;
			}

			UpdateLabels();

			// A press that pauses only flips m_state. The loop already running sees it and exits
			// after the label in progress; a press that resumes before then lets that loop go on,
			// so no second loop is started.
			if (m_state == CurrentState.Printing && m_printingTask.IsCompleted)
			{
				PrintingThreadParameters pars;
				try
				{
					// The template, copies and remaining count are read once here. Later changes
					// to the combo boxes do not reach a running loop.
					pars = MakePrintingThreadParameters();
				}
				catch (ConstraintException ex)
				{
					// Without a label to print the job stops as a failed label stops it.
					ServiceLocator.Logger.Error(ex);
					m_state = CurrentState.Errored;
					this.UpdateLabels();
					XtraMessageBox.Show(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
					return;
				}
				// The task is stored before the await, so Deinitialize and later presses see the
				// loop while it runs.
				await (m_printingTask = PrintingThreadAsync(pars));
			}
		}

		/// <summary>
		/// Builds a snapshot for one loop. RequiredLabels is the remaining count, not the full job.
		/// For example, with 10 required and a pause after 4, a resumed loop gets 6.
		/// </summary>
		private PrintingThreadParameters MakePrintingThreadParameters()
		{
			if (Settings.Instance.AskNumberOfCopies)
			{
				XtraInputBoxArgs args = new XtraInputBoxArgs();
				args.Prompt = @"Число копий этикетки: ";
				SpinEdit mle = new SpinEdit();
				args.Editor = mle;
				args.DefaultResponse = m_currentNumberOfCopies;
				object r = XtraInputBox.Show(args);

				// A cancelled input gives null and becomes 1, and values below 1 are raised to 1.
				decimal res = r == null ? 1 : (decimal)r;
				if (res < 1) { res = 1; }
				m_currentNumberOfCopies = (int)res;
			}

			// Throws ConstraintException when there is no product, no template or no "portion"
			// layout. The caller reports it as an error.
			LabelTemplate2024 label = GetLabel("portion");

			PrintingThreadParameters parameters =
				new PrintingThreadParameters()
				{
					LabelTemplate = label,
					NumberOfCopies = m_currentNumberOfCopies,
					RequiredLabels = m_needToPrintLabels
				};
			return parameters;
		}

		/// <summary>
		/// Prints one portion label per pass until the snapshot count reaches 0 or m_state leaves
		/// Printing. Each pass selects the tara, registers a portion with zero weight, records a
		/// marking log entry when the layout has a CRPTGET barcode, prints, updates counters and
		/// journal, then may close a box. Any exception cancels the registration, sets Errored and
		/// shows a message, and the loop condition then ends the loop.
		/// </summary>
		private async Task PrintingThreadAsync(PrintingThreadParameters parameters)
		{
			Registrator.RegistrationItem registrationItem = null;
			while (parameters.RequiredLabels > 0 && m_state == CurrentState.Printing)
			{
				try
				{
					m_project.SelectedTara =
						m_project.SelectedPortionTara ??
						m_project.DataSet.Tables["Containers"].AsEnumerable().FirstOrDefault(x => (int)x["Id"] == (int)m_project.SelectedProduct["IdContainerPortion"]);

					this.m_resolver.SetWeight(0.0m);
					registrationItem = m_registrator.RegisterPortion(0.0m);

					// Only the first barcode whose formula contains CRPTGET is recorded, using its
					// Value as read before printing.
					var codeCRPT = parameters.LabelTemplate.Items.Where(x => x is Common.Labels.BarcodeLabel).ToList();
					codeCRPT = codeCRPT.Where(x => ((Common.Labels.BarcodeLabel)x).Formula.Contains("CRPTGET")).ToList();
					if (codeCRPT != null && codeCRPT.Count > 0)
					{
						int id = (int)m_project.SelectedProduct["Id"];
						// The per-product runtime counter named "СчетчикЧЗ" supplies the record's
						// SequenceNumber.
						var list = m_project.RuntimeProductCounters[id];
						if (list != null && list.Count > 0)
						{
							var counter = list.FirstOrDefault(x => x.Name == "СчетчикЧЗ");
							if (counter != null)
							{
								string code = ((Common.Labels.BarcodeLabel)codeCRPT[0]).Value;
								decimal count = counter.Value;
								if (m_project.SelectedProduct.Table.Columns.Contains("GTIN"))
								{
									string gtin = string.Empty;
									object obj = m_project.SelectedProduct["GTIN"];
									// A GTIN held as a string or a decimal is converted. Any other
									// type leaves the empty string.
									if (obj is string)
									{
										gtin = (string)m_project.SelectedProduct["GTIN"];
									}
									else if (obj is decimal)
									{
										gtin = Convert.ToDecimal(obj).ToString();
									}

									MarkingLogRecord mlr = new MarkingLogRecord()
									{
										GTIN = gtin,
										DateTime = DateTime.Now,
										Code = code,
										IsWeight = code.Contains("\u001D3103"),
										SequenceNumber = (int)count,
									};
									Program.HonestSign.MarkingLogRecordCollection.Add(mlr);
								}
							}
						}
					}

					// An empty string means success. Any other text becomes an exception, which
					// the general catch reports.
					string printError = await this.m_printer.PrintAsync(parameters.LabelTemplate, parameters.NumberOfCopies);
					if (printError.Length > 0) { throw new Exception(printError); }

					// The snapshot count drives this loop. m_needToPrintLabels is kept for display
					// and for a later resume.
					parameters.RequiredLabels--;
					m_journal.AddRecord(JournalRecordStatus.Printed);
					m_stateSaver?.SaveState();
					m_needToPrintLabels--;
					UpdateLabels();


					// With boxes disabled, no box is ever closed automatically.
					if (!m_project.ProjectSettings.BoxEnabled) continue;


					if (m_project.DataSet.Tables["Products"].Columns.Contains("SPPortionCountField"))
					{   // Для номенклатуры задано "число порций до итога"
						// The product's own limit applies unless a nonzero manual value differs
						// from it. For example, SP 10 with manual 0 gives 10, and SP 10 with
						// manual 8 gives 8.
						decimal maxPortionsCount = (int)m_project.SelectedProduct["SPPortionCountField"];
						if (this.numericUpDown_NumberOfServingsToTotal.Value > 0 && this.numericUpDown_NumberOfServingsToTotal.Value != maxPortionsCount)
						{   // Если значение по умолчанию не 0 и не совпадает с тем что записано в свойствах номеклатуры, то берем то что задано вручную
							maxPortionsCount = this.numericUpDown_NumberOfServingsToTotal.Value;
						}

						await this.CloseBoxAsync((int)maxPortionsCount);
					}
					else
					{
						// Without the product column only the manual value counts, and 0 never
						// closes a box.
						int maxPortionsCount = 0;
						if (this.numericUpDown_NumberOfServingsToTotal.Value > 0)
						{   // Если значение по умолчанию не 0, то берем то что задано вручную
							maxPortionsCount = (int)this.numericUpDown_NumberOfServingsToTotal.Value;

							await this.CloseBoxAsync(maxPortionsCount);
						}
					}
				}
				catch (PrintException ex)
				{
					m_registrator.Cancel(registrationItem);
					ServiceLocator.Logger.Error(ex);
					m_state = CurrentState.Errored;
					this.UpdateLabels();
					XtraMessageBox.Show(string.Format("Ошибка печати!\r\nКод ошибки {0}", ex.PrintState), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				}
				catch (ConstraintException ex)
				{
					m_registrator.Cancel(registrationItem);
					ServiceLocator.Logger.Error(ex);
					m_state = CurrentState.Errored;
					this.UpdateLabels();
					XtraMessageBox.Show(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				}
				catch (Exception ex)
				{
					m_registrator.Cancel(registrationItem);
					ServiceLocator.Logger.Error(ex);
					m_state = CurrentState.Errored;
					this.UpdateLabels();
					XtraMessageBox.Show(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				}
			}

			// A loop that stopped on pause or error keeps its state and remaining count, so the
			// button offers to continue.
			if (parameters.RequiredLabels == 0)
			{
				m_state = CurrentState.Initial;
				UpdateLabels();
			}
		}

		#region Box/Pallet
		/// <summary>
		/// Closes the box once the registrator's portion count reaches the limit. For example, a
		/// limit of 6 closes at the sixth portion. Confirmation still applies unless FastBoxClosing
		/// is set.
		/// </summary>
		private async Task CloseBoxAsync(int maxPortionsCount)
		{
			if (maxPortionsCount > 0 && this.m_registrator.PortionCount >= maxPortionsCount)
			{
				ServiceLocator.Logger.Info($"calling {nameof(CloseBoxCommandAsync)} because PortionsCount ({this.m_registrator.PortionCount}) has reached MaxPortionsCount ({maxPortionsCount})");
				await CloseBoxCommandAsync(false);
			}
		}

		/// <summary>
		/// Закрывает ящик.
		/// </summary>
		/// <param name="skipDialog">Спрашивать или не спрашивать подтверждение закрытия.</param>
		private async Task CloseBoxCommandAsync(bool skipDialog)
		{
			if (!m_project.ProjectSettings.BoxEnabled)
			{
				ServiceLocator.Logger.Warn("the command was aborted due to Project Settings");
				return;
			}

			if (m_registrator.PortionCount == 0)
			{
				ServiceLocator.Logger.Warn("the command was aborted because a box is empty");
				XtraMessageBox.Show("Ящик пуст!", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}

			if (
				!(skipDialog ||
					Settings.Instance.FastBoxClosing ||
					XtraMessageBox.Show("Закрыть ящик?", string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			)
			{
				return;
			}

			// Selects the box tara the same way portions do, falling back to the product's
			// IdContainerBox row.
			m_project.SelectedTara =
				m_project.SelectedBoxTara ??
				m_project.DataSet.Tables["Containers"].AsEnumerable().FirstOrDefault(x => (int)x["Id"] == (int)m_project.SelectedProduct["IdContainerBox"]);

			// The close is only begun here. It is committed after the box label prints and
			// cancelled if printing fails, so a failed label leaves the box open.
			Registrator.RegistrationItem registrationItem = m_registrator.BeginCloseBox();
			if (!await PrintSafeAsync("box", m_project.ProjectSettings.BoxRepeats))
			{
				m_registrator.Cancel(registrationItem);
				return;
			}

			m_journal.AddRecord(JournalRecordStatus.BoxClosed);
			m_registrator.CommitCloseBox(registrationItem);

			m_stateSaver?.SaveState();


			// Opening a new box asks again for the portion and box LaunchOnce variables.
			this.UpdatePortionVariables();
			this.UpdateBoxVariables();
			this.UpdateLabels();

			
			if (!m_project.ProjectSettings.ContainerEnabled) return;


			if (m_project.DataSet.Tables["Products"].Columns.Contains("SPBoxCountField"))
			{   // Для номенклатуры задано "число ящиков до итога"
				// Same precedence as for portions: a nonzero manual value that differs from
				// SPBoxCountField replaces it. A zero limit never closes a pallet.
				decimal maxBoxCount = (int)m_project.SelectedProduct["SPBoxCountField"];
				if (this.numericUpDown_NumberOfBoxesToTotal.Value > 0 && this.numericUpDown_NumberOfBoxesToTotal.Value != maxBoxCount)
				{   // Если значение по умолчанию не 0 и не совпадает с тем что записано в свойствах номеклатуры, то берем то что задано вручную
					maxBoxCount = this.numericUpDown_NumberOfBoxesToTotal.Value;
				}

				if (maxBoxCount > 0 && this.m_registrator.BoxCount >= maxBoxCount)
				{
					await ClosePalletCommandAsync(skipDialog);
				}
			}
			else
			{
				// Without the product column only a nonzero manual value closes a pallet.
				int numberOfBoxes = 0;
				if (this.numericUpDown_NumberOfBoxesToTotal.Value > 0)
				{   // Если значение по умолчанию не 0, то берем то что задано вручную
					numberOfBoxes = (int)this.numericUpDown_NumberOfBoxesToTotal.Value;

					if (this.m_registrator.BoxCount >= numberOfBoxes)
					{
						await ClosePalletCommandAsync(skipDialog);
					}
				}
			}
		}

		/// <summary>
		/// Closes the pallet only when containers are enabled, the current box is empty and at
		/// least one box is registered. Like boxes, the pallet close is begun, then committed after
		/// its label prints or cancelled if printing fails.
		/// </summary>
		private async Task ClosePalletCommandAsync(bool skipDialog)
		{
			if (!m_project.ProjectSettings.ContainerEnabled)
			{
				ServiceLocator.Logger.Warn("the command was aborted due to Project Settings");
				return;
			}

			if (m_registrator.PortionCount != 0)
			{
				ServiceLocator.Logger.Warn("the command was aborted because a box is not empty");
				XtraMessageBox.Show("Сначала закройте ящик!", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}

			if (m_registrator.BoxCount == 0)
			{
				ServiceLocator.Logger.Warn("the command was aborted because a pallet is empty");
				XtraMessageBox.Show("Палета пуста!", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}

			if (!(skipDialog ||
				Settings.Instance.FastPalletClosing ||
				XtraMessageBox.Show("Закрыть палету?", string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes))
			{
				ServiceLocator.Logger.Warn("the command was aborted due to user selection");
				return;
			}

			// Selects the pallet tara from the project, otherwise from the product's
			// IdContainerPallet row.
			m_project.SelectedTara =
				m_project.SelectedContainerTara ??
				m_project.DataSet.Tables["Containers"].AsEnumerable().FirstOrDefault(x => (int)x["Id"] == (int)m_project.SelectedProduct["IdContainerPallet"]);

			Registrator.RegistrationItem registrationItem = m_registrator.BeginClosePallet();
			if (!await PrintSafeAsync("container", m_project.ProjectSettings.ContainerRepeats))
			{
				m_registrator.Cancel(registrationItem);
				ServiceLocator.Logger.Warn("the command was aborted due printing error");
				return;
			}
			m_journal.AddRecord(JournalRecordStatus.PalletClosed);
			m_registrator.CommitCloseContainter(registrationItem);

			m_stateSaver?.SaveState();

			// After a pallet, all three scopes ask again for their LaunchOnce variables.
			UpdatePortionVariables();
			UpdateBoxVariables();
			UpdateContainterVariables();

			this.UpdateLabels();
		}
		#endregion

		#region Variables
		/// <summary>
		/// Shows a modal editor only when LaunchOnce portion variables exist. When called from the
		/// print loop, the loop waits until the editor is closed.
		/// </summary>
		private void UpdatePortionVariables()
		{
			var variables = this.m_project.PortionVariables.Where(x => x.Scope == VariableScope.LaunchOnce).ToList();
			if (variables.Any())
			{
				using (VariablesEditForm form = new VariablesEditForm(variables))
				{
					form.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Same as UpdatePortionVariables for the box variables.
		/// </summary>
		private void UpdateBoxVariables()
		{
			var variables = this.m_project.BoxVariables.Where(x => x.Scope == VariableScope.LaunchOnce).ToList();
			if (variables.Any())
			{
				using (VariablesEditForm form = new VariablesEditForm(variables))
				{
					form.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Same as UpdatePortionVariables for the container variables.
		/// </summary>
		private void UpdateContainterVariables()
		{
			var variables = this.m_project.ContainterVariables.Where(x => x.Scope == VariableScope.LaunchOnce).ToList();
			if (variables.Any())
			{
				using (VariablesEditForm form = new VariablesEditForm(variables))
				{
					form.ShowDialog();
				}
			}
		}
		#endregion

		/// <summary>
		/// Returns false instead of throwing. Every exception, including a missing layout from
		/// GetLabel, is logged and shown, so callers only need to cancel their registration.
		/// </summary>
		private async Task<bool> PrintSafeAsync(string labelTemplateType, int repeats)
		{
			bool isPrinted = false;

			try
			{
				LabelTemplate2024 label = GetLabel(labelTemplateType);
				string printError = await m_printer.PrintAsync(label, repeats);
				if (printError.Length > 0) { throw new Exception(printError); }
				isPrinted = true;
			}
			catch (PrintException exc)
			{
				ServiceLocator.Logger.Error(exc);
				XtraMessageBox.Show(string.Format("Ошибка печати!\r\nКод ошибки {0}", exc.PrintState), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
			catch (ConstraintException ex)
			{
				ServiceLocator.Logger.Error(ex);
				XtraMessageBox.Show(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
			catch (Exception ex)
			{
				ServiceLocator.Logger.Error(ex);
				XtraMessageBox.Show(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}

			return isPrinted;
		}
		#endregion

		/// <summary>
		/// Picks the first layout of the selected template whose Name contains the postfix
		/// ("portion", "box" or "container"). The match is a case-sensitive substring test. Throws
		/// ConstraintException when there is no product, the template list is empty or no layout
		/// matches.
		/// </summary>
		private LabelTemplate2024 GetLabel(string labelPostfix)
		{
			if (m_project.SelectedProduct == null) { throw new ConstraintException("Номенклатура не выбрана!"); }
			if (cbTemplates.Items.Count == 0 && cbTemplates.SelectedItem == null) { throw new ConstraintException("У выбранного типа номенклатуры нет привязанных шаблонов этикетки!"); }

			LabelTemplate2024 label = ((Common.Label.Template)this.cbTemplates.SelectedItem).LabelTemplate2024s.FirstOrDefault(x => x.Name.Contains(labelPostfix));
			if (label == null) { throw new ConstraintException("Не найден макет этикетки!"); }

			return label;
		}

		/// <summary>
		/// Moves to the next product. At the last one nothing changes.
		/// </summary>
		private void simpleButton2_Click(object sender, EventArgs e)
		{
			int selIndexProd = this.cbProducts.SelectedIndex;
			selIndexProd++;
			if (selIndexProd <= cbProducts.Items.Count - 1)
			{
				this.cbProducts.SelectedIndex = selIndexProd;
			}
		}

		/// <summary>
		/// Moves to the previous product. At the first one nothing changes.
		/// </summary>
		private void simpleButton3_Click(object sender, EventArgs e)
		{
			int selIndexProd = this.cbProducts.SelectedIndex;
			selIndexProd--;
			if (selIndexProd >= 0)
			{
				this.cbProducts.SelectedIndex = selIndexProd;
			}
		}

		/// <summary>
		/// Moves to the next operator, stopping at the last.
		/// </summary>
		private void bttnOperatorRight_Click(object sender, EventArgs e)
		{
			int selIndexOper = this.cbOperators.SelectedIndex;
			selIndexOper++;
			if (selIndexOper <= cbOperators.Items.Count - 1)
			{
				cbOperators.SelectedIndex = selIndexOper;
			}
		}

		/// <summary>
		/// Moves to the previous operator, stopping at the first.
		/// </summary>
		private void simpleButton1_Click(object sender, EventArgs e)
		{
			int selIndexOper = this.cbOperators.SelectedIndex;
			selIndexOper--;
			if (selIndexOper >= 0)
			{
				this.cbOperators.SelectedIndex = selIndexOper;
			}
		}

		/// <summary>
		/// A running loop is paused and stops after its current label. Only when the form reports a
		/// change is the job reset to Initial with the full count and saved. Otherwise it stays
		/// Paused and can be resumed.
		/// </summary>
		private void sbttnWorkTimeSettings_Click(object sender, EventArgs e)
		{
			
			var result = XtraMessageBox.Show("При изменении параметров маркировка будет сброшена. Продолжить?", string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

			if (result == DialogResult.No)
				return;

			if (m_state == CurrentState.Printing)
			{
				m_state = CurrentState.Paused;
			}

			using (WorkTimeSettingsForm form = new WorkTimeSettingsForm(m_project, m_stateSaver))
			{
				form.ShowDialog();
				if (form.IsUpdated)
				{
					m_state = CurrentState.Initial;
					m_needToPrintLabels = m_requiredLabels;
					m_stateSaver?.SaveState();
					UpdateLabels();
				}
			}
		}

		/// <summary>
		/// Each change of operator asks for operator LaunchOnce variables and saves the state.
		/// </summary>
		private void cbOperators_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.cbOperators.SelectedItem == null) { return; }
			m_project.SelectedOperator = ((CommonItemComboBoxItem)this.cbOperators.SelectedItem).DataRow;

			this.UpdateOperatorVariables();
			m_stateSaver?.SaveState();
		}

		private void UpdateOperatorVariables()
		{
			var variables = this.m_project.OperatorVariables.Where(x => x.Scope == VariableScope.LaunchOnce).ToList();
			if (variables.Any())
			{
				using (VariablesEditForm form = new VariablesEditForm(variables))
				{
					form.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Copies the product's per-box and per-pallet limits into the spinners, but only when the
		/// matching level is enabled and the column exists. Otherwise the manual values stay.
		/// </summary>
		private void cbProducts_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_project.SelectedProduct = ((CommonItemComboBoxItem)this.cbProducts.SelectedItem).DataRow;
			if (m_project.ProjectSettings.BoxEnabled && m_project.DataSet.Tables["Products"].Columns.Contains("SPPortionCountField"))
			{
				this.numericUpDown_NumberOfServingsToTotal.Value = (int)m_project.SelectedProduct["SPPortionCountField"];
			}
			if (m_project.ProjectSettings.ContainerEnabled && m_project.DataSet.Tables["Products"].Columns.Contains("SPBoxCountField"))
			{
				this.numericUpDown_NumberOfBoxesToTotal.Value = (int)m_project.SelectedProduct["SPBoxCountField"];
			}
		}

		/// <summary>
		/// Sets both the job size and the remaining count. A running loop is unaffected because it
		/// uses its own snapshot.
		/// </summary>
		private void nudValue_ValueChanged(object sender, EventArgs e)
		{
			m_needToPrintLabels = m_requiredLabels = (int)nudValue.Value;
		}

		private void simpleButton_NumberOfServingsToTotal_Right_Click(object sender, EventArgs e)
		{
			this.numericUpDown_NumberOfServingsToTotal.Value += 1;
		}

		/// <summary>
		/// Stops at 0, which turns off the portion limit.
		/// </summary>
		private void simpleButton_NumberOfServingsToTotal_Left_Click(object sender, EventArgs e)
		{
			if (this.numericUpDown_NumberOfServingsToTotal.Value != 0)
			{
				this.numericUpDown_NumberOfServingsToTotal.Value -= 1;
			}
		}

		private void simpleButton_NumberOfBoxesToTotal_Right_Click(object sender, EventArgs e)
		{
			this.numericUpDown_NumberOfBoxesToTotal.Value += 1;
		}

		/// <summary>
		/// Stops at 0, which turns off the box limit.
		/// </summary>
		private void simpleButton_NumberOfBoxesToTotal_Left_Click(object sender, EventArgs e)
		{
			if (this.numericUpDown_NumberOfBoxesToTotal.Value != 0)
			{
				this.numericUpDown_NumberOfBoxesToTotal.Value -= 1;
			}
		}

		/// <summary>
		/// Rebuilds the products of the chosen type sorted by name and selects the first, which
		/// sets SelectedProduct. It then lists the templates whose rows name this type and that
		/// exist by Name in the project. Names with no matching project template are skipped, and
		/// the first template is selected.
		/// </summary>
		private void cbProductTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbProductTypes.SelectedItem == null) { return; }

			int prodTypeId = ((CommonItemComboBoxItem)cbProductTypes.SelectedItem).Id;
			cbProducts.Items.Clear();
			m_products = m_project.DataSet.Tables["Products"]
				.Rows
				.OfType<DataRow>()
				.Where(x => (int)x["IdProductType"] == prodTypeId)
				.Select(x => new CommonItemComboBoxItem() { Id = (int)x["Id"], Name = (string)x["Name"], DataRow = x })
				.OrderBy(x => x.Name).ToArray();
			cbProducts.Items.AddRange(m_products);
			cbProducts.SelectedItem = m_products.First();


			cbTemplates.Items.Clear();

			if (!m_project.DataSet.Tables.Contains(Common.Project.TemplatesTableName))
			{
				XtraMessageBox.Show("У выбранного типа номенклатуры нет привязанных шаблонов этикетки", "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;

			}

			// Without the templates table, or without rows for this type, cbTemplates stays empty.
			// GetLabel then refuses to print.
			var rows = m_project.DataSet.Tables[Common.Project.TemplatesTableName].Rows.OfType<DataRow>().Where(x => (int)x[Common.Project.TemplatesTable_IdProductTypeFieldName] == prodTypeId).ToList();
			if (rows.Count == 0)
			{
				XtraMessageBox.Show("У типа номенклатуры нет привязанных шаблонов этикетки", "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			rows.ForEach(x =>
			{
				Common.Label.Template t =
					m_project.Templates.FirstOrDefault(y => y.Name == (string)x["Name"]);
				if (t != null)
					cbTemplates.Items.Add(t);
			});

			if (cbTemplates.Items.Count != 0)
			{
				cbTemplates.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Moves to the previous product type, stopping at the first.
		/// </summary>
		private void simpleButton6_Click(object sender, EventArgs e)
		{
			int selIndexProd = this.cbProductTypes.SelectedIndex;
			selIndexProd--;
			if (selIndexProd >= 0)
			{
				this.cbProductTypes.SelectedIndex = selIndexProd;
			}
		}

		/// <summary>
		/// Moves to the next product type, stopping at the last.
		/// </summary>
		private void simpleButton7_Click(object sender, EventArgs e)
		{
			int selIndexProd = this.cbProductTypes.SelectedIndex;
			selIndexProd++;
			if (selIndexProd <= cbProductTypes.Items.Count - 1)
			{
				this.cbProductTypes.SelectedIndex = selIndexProd;
			}
		}

		private void cbTemplates_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Moves to the previous template, stopping at the first.
		/// </summary>
		private void simpleButton8_Click(object sender, EventArgs e)
		{
			int selIndexItem = this.cbTemplates.SelectedIndex;
			selIndexItem--;
			if (selIndexItem >= 0)
			{
				this.cbTemplates.SelectedIndex = selIndexItem;
			}
		}

		/// <summary>
		/// Moves to the next template, stopping at the last.
		/// </summary>
		private void simpleButton9_Click(object sender, EventArgs e)
		{
			int selIndexItem = this.cbTemplates.SelectedIndex;
			selIndexItem++;
			if (selIndexItem <= cbTemplates.Items.Count - 1)
			{
				this.cbTemplates.SelectedIndex = selIndexItem;
			}
		}

		#region → Design
		#region Code
		/// <summary>
		/// Disposes the designer components, then the base control. The scanner, printer and
		/// journal writer are released by Deinitialize.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. nudValue starts at 1 with a Minimum of 1, while the two limit spinners
		/// keep their default Minimum of 0.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupModeControl));
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.lblDemo = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.simpleButtonPlayPause = new DevExpress.XtraEditors.SimpleButton();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.sbttnWorkTimeSettings = new DevExpress.XtraEditors.SimpleButton();
			this.tbProjectName = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.simpleButton8 = new DevExpress.XtraEditors.SimpleButton();
			this.simpleButton6 = new DevExpress.XtraEditors.SimpleButton();
			this.simpleButton7 = new DevExpress.XtraEditors.SimpleButton();
			this.simpleButton9 = new DevExpress.XtraEditors.SimpleButton();
			this.cbProductTypes = new System.Windows.Forms.ComboBox();
			this.label11 = new System.Windows.Forms.Label();
			this.cbTemplates = new System.Windows.Forms.ComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.simpleButton_NumberOfBoxesToTotal_Right = new DevExpress.XtraEditors.SimpleButton();
			this.numericUpDown_NumberOfBoxesToTotal = new System.Windows.Forms.NumericUpDown();
			this.simpleButton_NumberOfBoxesToTotal_Left = new DevExpress.XtraEditors.SimpleButton();
			this.label9 = new System.Windows.Forms.Label();
			this.simpleButton_NumberOfServingsToTotal_Right = new DevExpress.XtraEditors.SimpleButton();
			this.numericUpDown_NumberOfServingsToTotal = new System.Windows.Forms.NumericUpDown();
			this.simpleButton_NumberOfServingsToTotal_Left = new DevExpress.XtraEditors.SimpleButton();
			this.label4 = new System.Windows.Forms.Label();
			this.simpleButton4 = new DevExpress.XtraEditors.SimpleButton();
			this.simpleButton3 = new DevExpress.XtraEditors.SimpleButton();
			this.nudValue = new System.Windows.Forms.NumericUpDown();
			this.simpleButton5 = new DevExpress.XtraEditors.SimpleButton();
			this.simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
			this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
			this.bttnOperatorRight = new DevExpress.XtraEditors.SimpleButton();
			this.cbOperators = new System.Windows.Forms.ComboBox();
			this.cbProducts = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_NumberOfBoxesToTotal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_NumberOfServingsToTotal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudValue)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.lblDemo);
			this.panel1.Controls.Add(this.groupBox3);
			this.panel1.Controls.Add(this.tbProjectName);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Name = "panel1";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// lblDemo
			// 
			resources.ApplyResources(this.lblDemo, "lblDemo");
			this.lblDemo.ForeColor = System.Drawing.Color.Red;
			this.lblDemo.Name = "lblDemo";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.simpleButtonPlayPause);
			this.groupBox3.Controls.Add(this.label8);
			this.groupBox3.Controls.Add(this.label7);
			this.groupBox3.Controls.Add(this.label6);
			this.groupBox3.Controls.Add(this.label5);
			this.groupBox3.Controls.Add(this.sbttnWorkTimeSettings);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// simpleButtonPlayPause
			// 
			this.simpleButtonPlayPause.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("simpleButtonPlayPause.Appearance.Font")));
			this.simpleButtonPlayPause.Appearance.Options.UseFont = true;
			this.simpleButtonPlayPause.ImageOptions.Image = global::SimplePackingDesktop.Properties.Resources.play_32x32;
			this.simpleButtonPlayPause.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.TopCenter;
			resources.ApplyResources(this.simpleButtonPlayPause, "simpleButtonPlayPause");
			this.simpleButtonPlayPause.Name = "simpleButtonPlayPause";
			this.simpleButtonPlayPause.Click += new System.EventHandler(this.simpleButtonPlayPause_Click);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// sbttnWorkTimeSettings
			// 
			this.sbttnWorkTimeSettings.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.RightCenter;
			this.sbttnWorkTimeSettings.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("sbttnWorkTimeSettings.ImageOptions.SvgImage")));
			this.sbttnWorkTimeSettings.ImageOptions.SvgImageSize = new System.Drawing.Size(64, 64);
			resources.ApplyResources(this.sbttnWorkTimeSettings, "sbttnWorkTimeSettings");
			this.sbttnWorkTimeSettings.Name = "sbttnWorkTimeSettings";
			this.sbttnWorkTimeSettings.Click += new System.EventHandler(this.sbttnWorkTimeSettings_Click);
			// 
			// tbProjectName
			// 
			this.tbProjectName.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.tbProjectName, "tbProjectName");
			this.tbProjectName.ForeColor = System.Drawing.Color.Green;
			this.tbProjectName.Name = "tbProjectName";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.simpleButton8);
			this.groupBox1.Controls.Add(this.simpleButton6);
			this.groupBox1.Controls.Add(this.simpleButton7);
			this.groupBox1.Controls.Add(this.simpleButton9);
			this.groupBox1.Controls.Add(this.cbProductTypes);
			this.groupBox1.Controls.Add(this.label11);
			this.groupBox1.Controls.Add(this.cbTemplates);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.label12);
			this.groupBox1.Controls.Add(this.simpleButton_NumberOfBoxesToTotal_Right);
			this.groupBox1.Controls.Add(this.numericUpDown_NumberOfBoxesToTotal);
			this.groupBox1.Controls.Add(this.simpleButton_NumberOfBoxesToTotal_Left);
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Controls.Add(this.simpleButton_NumberOfServingsToTotal_Right);
			this.groupBox1.Controls.Add(this.numericUpDown_NumberOfServingsToTotal);
			this.groupBox1.Controls.Add(this.simpleButton_NumberOfServingsToTotal_Left);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.simpleButton4);
			this.groupBox1.Controls.Add(this.simpleButton3);
			this.groupBox1.Controls.Add(this.nudValue);
			this.groupBox1.Controls.Add(this.simpleButton5);
			this.groupBox1.Controls.Add(this.simpleButton2);
			this.groupBox1.Controls.Add(this.simpleButton1);
			this.groupBox1.Controls.Add(this.bttnOperatorRight);
			this.groupBox1.Controls.Add(this.cbOperators);
			this.groupBox1.Controls.Add(this.cbProducts);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label2);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// simpleButton8
			// 
			this.simpleButton8.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton8.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.undo;
			this.simpleButton8.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton8, "simpleButton8");
			this.simpleButton8.Name = "simpleButton8";
			this.simpleButton8.Click += new System.EventHandler(this.simpleButton8_Click);
			// 
			// simpleButton6
			// 
			this.simpleButton6.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton6.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.undo;
			this.simpleButton6.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton6, "simpleButton6");
			this.simpleButton6.Name = "simpleButton6";
			this.simpleButton6.Click += new System.EventHandler(this.simpleButton6_Click);
			// 
			// simpleButton7
			// 
			this.simpleButton7.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton7.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.redo;
			this.simpleButton7.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton7, "simpleButton7");
			this.simpleButton7.Name = "simpleButton7";
			this.simpleButton7.Click += new System.EventHandler(this.simpleButton7_Click);
			// 
			// simpleButton9
			// 
			this.simpleButton9.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton9.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.redo;
			this.simpleButton9.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton9, "simpleButton9");
			this.simpleButton9.Name = "simpleButton9";
			this.simpleButton9.Click += new System.EventHandler(this.simpleButton9_Click);
			// 
			// cbProductTypes
			// 
			this.cbProductTypes.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cbProductTypes.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cbProductTypes.BackColor = System.Drawing.SystemColors.Window;
			this.cbProductTypes.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cbProductTypes, "cbProductTypes");
			this.cbProductTypes.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cbProductTypes.FormattingEnabled = true;
			this.cbProductTypes.Name = "cbProductTypes";
			this.cbProductTypes.SelectedIndexChanged += new System.EventHandler(this.cbProductTypes_SelectedIndexChanged);
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// cbTemplates
			// 
			this.cbTemplates.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cbTemplates.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cbTemplates.BackColor = System.Drawing.SystemColors.Window;
			this.cbTemplates.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cbTemplates, "cbTemplates");
			this.cbTemplates.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cbTemplates.FormattingEnabled = true;
			this.cbTemplates.Name = "cbTemplates";
			this.cbTemplates.SelectedIndexChanged += new System.EventHandler(this.cbTemplates_SelectedIndexChanged);
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// simpleButton_NumberOfBoxesToTotal_Right
			// 
			this.simpleButton_NumberOfBoxesToTotal_Right.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton_NumberOfBoxesToTotal_Right.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.redo;
			this.simpleButton_NumberOfBoxesToTotal_Right.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton_NumberOfBoxesToTotal_Right, "simpleButton_NumberOfBoxesToTotal_Right");
			this.simpleButton_NumberOfBoxesToTotal_Right.Name = "simpleButton_NumberOfBoxesToTotal_Right";
			this.simpleButton_NumberOfBoxesToTotal_Right.Click += new System.EventHandler(this.simpleButton_NumberOfBoxesToTotal_Right_Click);
			// 
			// numericUpDown_NumberOfBoxesToTotal
			// 
			resources.ApplyResources(this.numericUpDown_NumberOfBoxesToTotal, "numericUpDown_NumberOfBoxesToTotal");
			this.numericUpDown_NumberOfBoxesToTotal.BackColor = System.Drawing.SystemColors.Window;
			this.numericUpDown_NumberOfBoxesToTotal.ForeColor = System.Drawing.SystemColors.ControlText;
			this.numericUpDown_NumberOfBoxesToTotal.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
			this.numericUpDown_NumberOfBoxesToTotal.Name = "numericUpDown_NumberOfBoxesToTotal";
			// 
			// simpleButton_NumberOfBoxesToTotal_Left
			// 
			this.simpleButton_NumberOfBoxesToTotal_Left.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton_NumberOfBoxesToTotal_Left.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.undo;
			this.simpleButton_NumberOfBoxesToTotal_Left.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton_NumberOfBoxesToTotal_Left, "simpleButton_NumberOfBoxesToTotal_Left");
			this.simpleButton_NumberOfBoxesToTotal_Left.Name = "simpleButton_NumberOfBoxesToTotal_Left";
			this.simpleButton_NumberOfBoxesToTotal_Left.Click += new System.EventHandler(this.simpleButton_NumberOfBoxesToTotal_Left_Click);
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// simpleButton_NumberOfServingsToTotal_Right
			// 
			this.simpleButton_NumberOfServingsToTotal_Right.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton_NumberOfServingsToTotal_Right.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.redo;
			this.simpleButton_NumberOfServingsToTotal_Right.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton_NumberOfServingsToTotal_Right, "simpleButton_NumberOfServingsToTotal_Right");
			this.simpleButton_NumberOfServingsToTotal_Right.Name = "simpleButton_NumberOfServingsToTotal_Right";
			this.simpleButton_NumberOfServingsToTotal_Right.Click += new System.EventHandler(this.simpleButton_NumberOfServingsToTotal_Right_Click);
			// 
			// numericUpDown_NumberOfServingsToTotal
			// 
			resources.ApplyResources(this.numericUpDown_NumberOfServingsToTotal, "numericUpDown_NumberOfServingsToTotal");
			this.numericUpDown_NumberOfServingsToTotal.BackColor = System.Drawing.SystemColors.Window;
			this.numericUpDown_NumberOfServingsToTotal.ForeColor = System.Drawing.SystemColors.ControlText;
			this.numericUpDown_NumberOfServingsToTotal.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
			this.numericUpDown_NumberOfServingsToTotal.Name = "numericUpDown_NumberOfServingsToTotal";
			// 
			// simpleButton_NumberOfServingsToTotal_Left
			// 
			this.simpleButton_NumberOfServingsToTotal_Left.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton_NumberOfServingsToTotal_Left.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.undo;
			this.simpleButton_NumberOfServingsToTotal_Left.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton_NumberOfServingsToTotal_Left, "simpleButton_NumberOfServingsToTotal_Left");
			this.simpleButton_NumberOfServingsToTotal_Left.Name = "simpleButton_NumberOfServingsToTotal_Left";
			this.simpleButton_NumberOfServingsToTotal_Left.Click += new System.EventHandler(this.simpleButton_NumberOfServingsToTotal_Left_Click);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// simpleButton4
			// 
			this.simpleButton4.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton4.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.redo;
			this.simpleButton4.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton4, "simpleButton4");
			this.simpleButton4.Name = "simpleButton4";
			this.simpleButton4.Click += new System.EventHandler(this.simpleButton4_Click);
			// 
			// simpleButton3
			// 
			this.simpleButton3.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton3.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.undo;
			this.simpleButton3.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton3, "simpleButton3");
			this.simpleButton3.Name = "simpleButton3";
			this.simpleButton3.Click += new System.EventHandler(this.simpleButton3_Click);
			// 
			// nudValue
			// 
			resources.ApplyResources(this.nudValue, "nudValue");
			this.nudValue.BackColor = System.Drawing.SystemColors.Window;
			this.nudValue.ForeColor = System.Drawing.SystemColors.ControlText;
			this.nudValue.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
			this.nudValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudValue.Name = "nudValue";
			this.nudValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudValue.ValueChanged += new System.EventHandler(this.nudValue_ValueChanged);
			// 
			// simpleButton5
			// 
			this.simpleButton5.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton5.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.undo;
			this.simpleButton5.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton5, "simpleButton5");
			this.simpleButton5.Name = "simpleButton5";
			this.simpleButton5.Click += new System.EventHandler(this.simpleButton5_Click);
			// 
			// simpleButton2
			// 
			this.simpleButton2.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton2.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.redo;
			this.simpleButton2.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton2, "simpleButton2");
			this.simpleButton2.Name = "simpleButton2";
			this.simpleButton2.Click += new System.EventHandler(this.simpleButton2_Click);
			// 
			// simpleButton1
			// 
			this.simpleButton1.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.simpleButton1.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.undo;
			this.simpleButton1.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.simpleButton1, "simpleButton1");
			this.simpleButton1.Name = "simpleButton1";
			this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
			// 
			// bttnOperatorRight
			// 
			this.bttnOperatorRight.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.Top;
			this.bttnOperatorRight.ImageOptions.SvgImage = global::SimplePackingDesktop.Properties.Resources.redo;
			this.bttnOperatorRight.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
			resources.ApplyResources(this.bttnOperatorRight, "bttnOperatorRight");
			this.bttnOperatorRight.Name = "bttnOperatorRight";
			this.bttnOperatorRight.Click += new System.EventHandler(this.bttnOperatorRight_Click);
			// 
			// cbOperators
			// 
			this.cbOperators.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cbOperators.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cbOperators.BackColor = System.Drawing.SystemColors.Window;
			this.cbOperators.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cbOperators, "cbOperators");
			this.cbOperators.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cbOperators.FormattingEnabled = true;
			this.cbOperators.Name = "cbOperators";
			this.cbOperators.SelectedIndexChanged += new System.EventHandler(this.cbOperators_SelectedIndexChanged);
			// 
			// cbProducts
			// 
			this.cbProducts.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cbProducts.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cbProducts.BackColor = System.Drawing.SystemColors.Window;
			this.cbProducts.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cbProducts, "cbProducts");
			this.cbProducts.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cbProducts.FormattingEnabled = true;
			this.cbProducts.Name = "cbProducts";
			this.cbProducts.SelectedIndexChanged += new System.EventHandler(this.cbProducts_SelectedIndexChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// GroupModeControl
			// 
			this.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("GroupModeControl.Appearance.Font")));
			this.Appearance.Options.UseFont = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "GroupModeControl";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_NumberOfBoxesToTotal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_NumberOfServingsToTotal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudValue)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Controls
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private DevExpress.XtraEditors.SimpleButton simpleButtonPlayPause;
		private System.Windows.Forms.Label lblDemo;
		private System.Windows.Forms.GroupBox groupBox3;
		/// <summary>
		/// Shows the labels still to print, written by UpdateLabels.
		/// </summary>
		private System.Windows.Forms.Label label8;
		/// <summary>
		/// Shows the copies per label, written by UpdateLabels.
		/// </summary>
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private DevExpress.XtraEditors.SimpleButton sbttnWorkTimeSettings;
		private System.Windows.Forms.TextBox tbProjectName;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label4;
		private DevExpress.XtraEditors.SimpleButton simpleButton4;
		private DevExpress.XtraEditors.SimpleButton simpleButton3;
		/// <summary>
		/// Job size in labels. Its ValueChanged event sets both label counters.
		/// </summary>
		private System.Windows.Forms.NumericUpDown nudValue;
		private DevExpress.XtraEditors.SimpleButton simpleButton5;
		private DevExpress.XtraEditors.SimpleButton simpleButton2;
		private DevExpress.XtraEditors.SimpleButton simpleButton1;
		private DevExpress.XtraEditors.SimpleButton bttnOperatorRight;
		private System.Windows.Forms.ComboBox cbOperators;
		private System.Windows.Forms.ComboBox cbProducts;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label9;
		private DevExpress.XtraEditors.SimpleButton simpleButton_NumberOfServingsToTotal_Right;
		/// <summary>
		/// Portions per box. 0 means boxes are not closed automatically.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numericUpDown_NumberOfServingsToTotal;
		private DevExpress.XtraEditors.SimpleButton simpleButton_NumberOfServingsToTotal_Left;
		private System.Windows.Forms.Label label10;
		private DevExpress.XtraEditors.SimpleButton simpleButton_NumberOfBoxesToTotal_Right;
		/// <summary>
		/// Boxes per pallet. 0 means pallets are not closed automatically.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numericUpDown_NumberOfBoxesToTotal;
		private DevExpress.XtraEditors.SimpleButton simpleButton_NumberOfBoxesToTotal_Left;
		private DevExpress.XtraEditors.SimpleButton simpleButton6;
		private DevExpress.XtraEditors.SimpleButton simpleButton7;
		private System.Windows.Forms.ComboBox cbProductTypes;
		private System.Windows.Forms.Label label11;
		private DevExpress.XtraEditors.SimpleButton simpleButton8;
		private DevExpress.XtraEditors.SimpleButton simpleButton9;
		private System.Windows.Forms.ComboBox cbTemplates;
		private System.Windows.Forms.Label label12;
		#endregion
		#endregion
	}
}
