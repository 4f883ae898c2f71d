/*
 * Runs the single-station packing screen: it loads the current project, checks the license and
 * subscription, builds the journal, state saver, formula resolver, registrator and printer, fills
 * the product-type and operator lists, and hooks up the barcode scanner and the scale. Initialize
 * does all of this in order and returns early, with the work buttons still disabled, when the
 * project file, license or subscription check fails. Scale readings then arrive through
 * ScaleWeightReceiver_WeightChanged, which records the last reading, subtracts the selected tare
 * for the net display and passes non-null readings to the weight processor. Locking the Windows
 * session sets the pause flag and unlocking clears it.
 */
using Bs.ComScanner;
using Melvania.ScaleLib.Scale;
using Bs.UsbScanner;
using Common;
using DevExpress.XtraEditors;
using HonestSign.Controls;
using Microsoft.Win32;
using Newtonsoft.Json;
using SimplePackingDesktop.Controls;
using SpCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SimplePackingDesktop.Controls
{
	public partial class SingleModeControlEx : XtraUserControl, IBaseControl
	{
		#region Команды Scanner

		private const string CLOSE_BOX_CMD = "CMD000001";

		private const string CLOSE_CONTAINER_CMD = "CMD000002";

		private const string REPEAT_LAST_LABEL_CMD = "CMD000003";

		private const string CANCEL_LAST_LABEL_CMD = "CMD000004";

		#endregion

		/// <summary>
		/// Created elsewhere in the class; Initialize does not touch it.
		/// </summary>
		private USBScanner m_usbScanner;

		private PLUKeyboardControl m_pluKeyboardControl;

		/// <summary>
		/// Full path of workstatus.xml under Utils.SPDDir, set at the start of Initialize so it
		/// exists even when Initialize returns early.
		/// </summary>
		private string m_workStatusFileName;

		private Project m_project;

		private Journal m_journal;

		private JournalWriter m_journalWriter;

		private StateSaver m_stateSaver;

		private Resolver m_resolver;

		/// <summary>
		/// Copied from Settings.Instance.PrintByStable on each Initialize, so later changes to the
		/// setting are seen only after re-initializing.
		/// </summary>
		private bool m_printByStable;

		private bool m_printOnScanner;

		private Registrator m_registrator;

		private Common.WeightProcessors.IWeightProcessor m_weightProcessor;

		private CommonItemComboBoxItem[] m_products;

		private List<CommonItemComboBoxItem> m_productTypes;

		private CommonItemComboBoxItem[] m_operators;

		private Printer m_printer;

		private WorkStatus m_workStatus;

		private BsComScanner m_scanner;

		/// <summary>
		/// True only when no license was found and the user chose to continue; it is passed to the
		/// Printer constructor.
		/// </summary>
		private bool m_isDemoMode;

		private bool m_isPrintingDueWeightProcessor;

		/// <summary>
		/// Set by a session lock and cleared by an unlock in SystemEvents_SessionSwitch.
		/// </summary>
		private bool m_isPause;

		private bool m_isTareFromScale;

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraLayout.LayoutControl layoutControl1;
		private DevExpress.XtraLayout.LayoutControlGroup Root;
		private DevExpress.XtraEditors.LabelControl lcProject;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
		private DevExpress.XtraEditors.SvgImageBox svgImageBox1;
		private DevExpress.XtraEditors.LabelControl lcDateTime;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
		private System.Windows.Forms.Timer timer;
		private DevExpress.XtraEditors.GroupControl groupControl5;
		private DevExpress.XtraEditors.GroupControl groupControl2;
		private DevExpress.XtraEditors.GroupControl groupControl1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
		private DevExpress.XtraEditors.GroupControl groupControl4;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
		private DevExpress.XtraLayout.LayoutControl layoutControl2;
		private DevExpress.XtraEditors.SimpleButton sbttnOperatorRight;
		private DevExpress.XtraEditors.SimpleButton sbttnOperatorLeft;
		private DevExpress.XtraEditors.SimpleButton sbttnProductLeft;
		private DevExpress.XtraEditors.SimpleButton sbttnProductRight;
		private DevExpress.XtraEditors.ComboBoxEdit cbOperators;
		private DevExpress.XtraEditors.ComboBoxEdit cbProducts;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
		private DevExpress.XtraEditors.Controls.ImageSlider imageSlider1;
		private DevExpress.XtraLayout.LayoutControl layoutControl3;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
		private DevExpress.XtraEditors.SimpleButton sbttnPause;
		private DevExpress.XtraEditors.SimpleButton sbttnWorkStatus;
		private DevExpress.XtraEditors.SimpleButton sbttnVariablesAndCounters;
		private DevExpress.XtraEditors.SimpleButton sbttnRepeate;
		private DevExpress.XtraEditors.SimpleButton sbttnCancel;
		private DevExpress.XtraEditors.SimpleButton sbttnPallet;
		private DevExpress.XtraEditors.SimpleButton sbttnBox;
		private DevExpress.XtraEditors.SimpleButton sbttnPortion;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem15;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem16;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem17;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem18;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem19;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem20;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem24;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem30;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
		private DevExpress.XtraLayout.LayoutControl layoutControl8;
		private DevExpress.XtraEditors.LabelControl lblBoxInfo_WeightNet;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup7;
		private DevExpress.XtraLayout.LayoutControl layoutControl5;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup4;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem25;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
		private DevExpress.XtraLayout.LayoutControl layoutControl4;
		private DevExpress.XtraLayout.LayoutControl layoutControl7;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup6;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem27;
		private DevExpress.XtraLayout.LayoutControl layoutControl6;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup5;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem26;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup9;
		private DevExpress.XtraLayout.LayoutControl layoutControl9;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup8;
		private DevExpress.XtraEditors.LabelControl lcTare;
		private DevExpress.XtraEditors.LabelControl lcWeightGross;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem22;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup10;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup11;
		private DevExpress.XtraEditors.LabelControl lcWeightNet;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem21;
		private DevExpress.XtraEditors.LabelControl lblBoxInfo_Remains;
		private DevExpress.XtraEditors.LabelControl lblBoxInfo_Required;
		private DevExpress.XtraEditors.LabelControl lblBoxInfo_Done;
		private DevExpress.XtraEditors.LabelControl lblBoxInfo_WeightGross;
		private DevExpress.XtraEditors.LabelControl lblPalletInfo_Remains;
		private DevExpress.XtraEditors.LabelControl lblPalletInfo_Required;
		private DevExpress.XtraEditors.LabelControl lblPalletInfo_Done;
		private DevExpress.XtraEditors.LabelControl lblPalletInfo_WeightGross;
		private DevExpress.XtraEditors.LabelControl lblPalletInfo_WeightNet;
		private DevExpress.XtraEditors.LabelControl lblPalletInfo_BoxCount;
		private DevExpress.XtraEditors.LabelControl lblTotalInfo_WeightGross;
		private DevExpress.XtraEditors.LabelControl lblTotalInfo_WeightNet;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup_Box;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem28;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem38;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem34;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem40;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem31;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup13;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem32;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem33;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem41;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem42;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem43;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem44;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup14;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem39;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem45;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
		private DevExpress.XtraEditors.LabelControl lblPortionCount;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem23;
		private DevExpress.XtraEditors.CheckEdit checkEdit1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem35;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem5;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem6;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem7;
		private DevExpress.XtraLayout.LayoutControl layoutControl10;
		private DevExpress.XtraEditors.SimpleButton simpleButton6;
		private DevExpress.XtraEditors.ComboBoxEdit cbTemplates;
		private DevExpress.XtraEditors.SimpleButton simpleButton5;
		private DevExpress.XtraEditors.SimpleButton simpleButton4;
		private DevExpress.XtraEditors.ComboBoxEdit cbProductType;
		private DevExpress.XtraEditors.SimpleButton simpleButton3;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup12;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem47;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem48;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem49;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem50;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem51;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem52;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem46;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem_Tara;

		/// <summary>
		/// Holds the latest scale reading, including null when the receiver reports no weight.
		/// </summary>
		public WeightInfo LastKnownWeightInfo { get; private set; }

		/// <summary>
		/// One receiver lives for the whole life of the control and is reused by every Initialize
		/// call; only its port, id and subscription are refreshed.
		/// </summary>
		private readonly ScaleWeightReceiver ScaleWeightReceiver = new ScaleWeightReceiver();

		public SingleModeControlEx()
		{
			// Only builds the designer layout; the project, devices and lists are set up later by
			// Initialize, which the caller must invoke.
			InitializeComponent();
		}

		/// <summary>
		/// Can be called more than once; combo lists are cleared first so items are not duplicated,
		/// and every failure is logged and shown rather than thrown.
		/// </summary>
		public void Initialize()
		{
			try
			{
				timer.Start();
				// The work buttons start disabled and are enabled only after the project, license
				// and subscription checks pass, so an early return leaves the screen unusable.
				sbttnPortion.Enabled = false;
				sbttnRepeate.Enabled = false;
				sbttnCancel.Enabled = false;
				sbttnBox.Enabled = false;
				sbttnPallet.Enabled = false;
				sbttnVariablesAndCounters.Enabled = false;
				cbOperators.Enabled = false;
				cbProducts.Properties.Items.Clear();
				cbOperators.Properties.Items.Clear();
				cbProductType.Properties.Items.Clear();
				m_workStatusFileName = Path.Combine(Utils.SPDDir, "workstatus.xml");
				// Stops when no project path is configured or the file no longer exists on disk.
				if (string.IsNullOrWhiteSpace(Settings.Instance.CurrentProject) || !File.Exists(Settings.Instance.CurrentProject))
				{
					XtraMessageBox.Show("Откройте проект в настройках программы", "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				// The project is loaded once and shared through Program.Project; once it is set, a
				// later Initialize keeps using it even if CurrentProject now names another file.
				if (Program.Project == null)
				{
					Program.Project = Utils.LoadProject(Settings.Instance.CurrentProject);
				}
				if (!Data.Extractor.CheckLicense())
				{
					// Answering No leaves the control unconfigured; answering Yes switches the
					// status icon to a warning and sets demo mode.
					if (XtraMessageBox.Show(this, "Лицензия не найдена! Продолжить в демо-режиме?", "Маркировка", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					{
						return;
					}

					svgImageBox1.SvgImage = Properties.Resources.security_warningcircled1;
					m_isDemoMode = true;
				}
				else
				{
					svgImageBox1.SvgImage = Properties.Resources.actions_checkcircled;
					// Blocks the calling thread until the async subscription check completes; a
					// failed result shows its message and stops initialization.
					Data.Extractor.CheckSubscriptionrResult checkSubscriptionrResult = Data.Extractor.CheckSubscriptionAsync().Result;
					if (!checkSubscriptionrResult.Result)
					{
						XtraMessageBox.Show(this, checkSubscriptionrResult.Message, "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return;
					}
				}
				m_project = Program.Project;
				lcProject.Text = "Проект: " + m_project.Name;
				m_journal = new Journal(m_project);
				m_journalWriter = new JournalWriter(Settings.Instance.MagazinFileName, m_journal);
				// State is kept only when single-mode counter saving is on; otherwise the saver is
				// null and LoadState is skipped by the null-conditional call.
				m_stateSaver = (Settings.Instance.IsSingleModeSaveCounters ? new StateSaver(m_project, StateSaverMode.Single) : null);
				m_stateSaver?.LoadState();
				m_resolver = new Resolver(m_project);
				// The same resolver answers field, variable, weight and CRPT lookups, and the
				// setters are static, so any formula evaluated afterwards resolves against this
				// project.
				Common.Formula.Functions.SetFieldResolver(m_resolver);
				Common.Formula.Functions.SetVariableResolver(m_resolver);
				Common.Formula.Functions.SetWeightResolver(m_resolver);
				Common.Formula.Functions.SetCRPTResolver(m_resolver);
				m_printByStable = Settings.Instance.PrintByStable;
				m_printOnScanner = Settings.Instance.PrintOnScanner;
				checkEdit1.Checked = Settings.Instance.IsPrintPortionLabel;
				m_registrator = new Registrator(m_project);
				// Selects the first product row when the table has one; with an empty Products
				// table SelectedProduct keeps whatever value it had.
				DataRow selectedProduct = m_project.DataSet.Tables["Products"].AsEnumerable().FirstOrDefault();
				if (selectedProduct != null)
				{
					m_project.SelectedProduct = selectedProduct;
				}
				sbttnPortion.Enabled = true;
				sbttnRepeate.Enabled = true;
				sbttnCancel.Enabled = true;
				sbttnVariablesAndCounters.Enabled = true;
				// Box and pallet buttons are enabled only when the project turns those levels on.
				if (m_project.ProjectSettings.BoxEnabled)
				{
					sbttnBox.Enabled = true;
				}
				if (m_project.ProjectSettings.ContainerEnabled)
				{
					sbttnPallet.Enabled = true;
				}
				m_productTypes = new List<CommonItemComboBoxItem>();
				// A DBNull or wrongly typed Id or Name cell makes these casts throw, which lands
				// in the catch below and ends initialization.
				CommonItemComboBoxItem[] productTypes = (from x in m_project.DataSet.Tables["ProductTypes"].Rows.OfType<DataRow>()
														 select new CommonItemComboBoxItem
														 {
															 Id = (int)x["Id"],
															 Name = (string)x["Name"],
															 DataRow = x
														 } into x
														 orderby x.Name
														 select x).ToArray();
				var productsDataRows = m_project.DataSet.Tables["Products"].Rows.OfType<DataRow>().ToList();
				// Keeps only product types that have at least one product: with type 1 having two
				// products and type 2 none, only type 1 is listed, still in name order.
				productTypes.ToList().ForEach(x =>
				{
					var products = productsDataRows.Where(y => (int)y["IdProductType"] == x.Id).ToList();
					if (products != null && products.Count > 0)
					{
						m_productTypes.Add(x);
					}
				});
				cbProductType.Properties.Items.AddRange(m_productTypes);
				// The first listed type is selected only when the list is not empty.
				if (m_productTypes.Count > 0)
				{
					cbProductType.SelectedIndex = 0;
				}
				// Operators are listed only when enabled in the project and present; otherwise
				// m_operators stays null and the combo stays disabled. The row check also makes
				// First() below safe.
				if (m_project.ProjectSettings.OperatorEnabled && m_project.DataSet.Tables["Operators"].Rows.Count > 0)
				{
					m_operators = (from x in m_project.DataSet.Tables["Operators"].Rows.OfType<DataRow>()
								   select new CommonItemComboBoxItem
								   {
									   Id = (int)x["Id"],
									   Name = (string)x["Name"],
									   DataRow = x
								   }).ToArray();
					cbOperators.Enabled = true;
					cbOperators.Properties.Items.AddRange(m_operators);
					cbOperators.SelectedItem = m_operators.First();
				}
				m_printer = new Printer(m_project, m_isDemoMode);
				// Registry.GetValue returns the supplied default when the value is missing from
				// that key.
				string bsScannerPortName = (string)Registry.GetValue("HKEY_CURRENT_USER\\BRALEZA\\SPD", "CurrentBSScannerSerialPort", "COM0");
				// The scanner is opened only when the scanner setting is on; its barcodes go to
				// M_scanner_OnReadBarcodeAsync.
				if (Settings.Instance.IsUseScanner)
				{
					m_scanner = new BsComScanner(bsScannerPortName);
					m_scanner.OnReadBarcode += M_scanner_OnReadBarcodeAsync;
					ServiceLocator.Logger.Info($"BSCOMScanner start. COM {bsScannerPortName}");
				}
				WeightProcessorInit();
				// Without a scale, the weight panel and labels are disabled and all three readouts
				// keep the placeholder text.
				panelControl1.Enabled = !Settings.Instance.IsWithoutScale;
				lcWeightNet.Enabled = !Settings.Instance.IsWithoutScale;
				lcWeightNet.Text = "---";
				lcWeightGross.Enabled = !Settings.Instance.IsWithoutScale;
				lcWeightGross.Text = "---";
				lcTare.Enabled = !Settings.Instance.IsWithoutScale;
				lcTare.Text = "---";
				if (!Settings.Instance.IsWithoutScale)
				{
					// Unsubscribed first, so that a repeated call does not feed each reading twice.
					ScaleWeightReceiver.WeightChanged -= ScaleWeightReceiver_WeightChanged;
					ScaleWeightReceiver.WeightChanged += ScaleWeightReceiver_WeightChanged;
					// Id and port are set after subscribing, so the handler is already attached
					// when the receiver gets its target.
					ScaleWeightReceiver.ScaleId = Settings.Instance.ScaleId;
					ScaleWeightReceiver.ScalePort = Settings.Instance.ScalePort;
				}
				UpdateContainterVariables();
				UpdateBoxVariables();
				UpdatePortionVariables();
				AddPLUKeyboard();
				ChangeImageSliderLocation();
				// The work status object survives repeated Initialize calls and is reloaded from
				// file only when counter saving is on.
				if (m_workStatus == null)
				{
					m_workStatus = new WorkStatus(m_project);
				}
				if (Settings.Instance.IsSingleModeSaveCounters)
				{
					m_workStatus.Load(m_workStatusFileName);
				}
				UpdateTaraLabel();
				UpdateLabels();
				// Lets a Windows session lock pause the screen and an unlock resume it.
				SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
			}
			catch (Exception ex)
			{
				// Steps already done stay in effect, for example buttons enabled before the
				// failure remain enabled.
				ServiceLocator.Logger.Error(ex);
				XtraMessageBox.Show(ex.Message, "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
		{
			// Any other reason, such as a remote connect, leaves the pause flag unchanged.
			if (e.Reason == SessionSwitchReason.SessionLock)
			{
				m_isPause = true;
			}
			else if (e.Reason == SessionSwitchReason.SessionUnlock)
			{
				m_isPause = false;
			}
		}

		private void ChangeImageSliderLocation()
		{
			if (m_pluKeyboardControl != null)
			{
				// Places the slider directly under the PLU keyboard, when there is one, 5 pixels
				// from the left edge.
				imageSlider1.Location = new Point(5, m_pluKeyboardControl.Location.Y + m_pluKeyboardControl.Height);
			}
			// Leaves a 5-pixel margin on each side and keeps a 1.6 width-to-height ratio; a width
			// of 400 gives a height of 250, and 405 gives 253.125, rounded to 253.
			imageSlider1.Width = groupControl5.Width - 10;
			imageSlider1.Height = (int)Math.Round(imageSlider1.Width / 1.6);
		}

		private void ScaleWeightReceiver_WeightChanged(object sender, WeightChangedEventArgs e)
		{
			// Logs each reading, or null when the scale reports nothing.
			ServiceLocator.Logger.Info("Weight changed to " + (e.WeightInfo?.ToString() ?? "null"));
			LastKnownWeightInfo = e.WeightInfo;
			// The selected tare is re-read on every reading, so changing the tare affects the next
			// displayed net weight.
			m_project.SelectedTara = GetSelectedTara();
			// No selected tare counts as zero; otherwise the tare row's Weight column is cast to
			// decimal.
			decimal tara = ((m_project.SelectedTara == null) ? decimal.Zero : ((decimal)m_project.SelectedTara["Weight"]));
			// Invoke runs the update on the label's owning thread and waits for it, since the
			// event may be raised from another thread.
			lcWeightNet.Invoke(new Action(delegate
			{
				if (e.WeightInfo != null)
				{
					lcWeightNet.ForeColor = ((e.WeightInfo.StableState == StableState.Stable) ? Color.Green : Color.Red);
					// Net is gross minus tare; a gross of 12.5 with a 0.3 tare shows 12.2, and a
					// tare heavier than the load shows a negative value.
					lcWeightNet.Text = (e.WeightInfo.Weight - tara).ToString();
				}
				else
				{
					// A null reading shows the placeholder in blue, separate from the green stable
					// and red unstable colors.
					lcWeightNet.Text = "---";
					lcWeightNet.ForeColor = Color.Blue;
				}
			}));

			lcWeightGross.Invoke(new Action(delegate
			{
				if (e.WeightInfo == null)
				{
					lcWeightGross.Text = "---";
					lcWeightGross.ForeColor = Color.Blue;
				}
				else
				{
					lcWeightGross.Text = e.WeightInfo.Weight.ToString();
					lcWeightGross.ForeColor = ((e.WeightInfo.StableState == StableState.Stable) ? Color.Green : Color.Red);
					// Only non-null readings reach the weight processor, and each one is passed on
					// inside the UI-thread delegate, so the processor receives them one at a time
					// in arrival order.
					if (m_weightProcessor != null)
					{
						m_weightProcessor.AddWeigth(e.WeightInfo);
					}
				}
			}));
		}
	}
}
