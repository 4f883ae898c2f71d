using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SimplePackingDesktop.Controls
{
	partial class SingleModeControlEx
	{
		/// <summary>
		/// The controls placed for a 1260x730 area: the lists and the weight on the left above
		/// the counters, the label images and the buttons on the right. The layout fields stay
		/// null, except layoutControlItem_Tara, whose text the tare's caption shows.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			Size = new Size(1260, 730);
			Font Big(float size) => new Font(Font.FontFamily, size, FontStyle.Bold);
			T Add<T>(Control parent, T control, int x, int y, int width, int height, string text = null) where T : Control
			{
				control.Location = new Point(x, y);
				control.Size = new Size(width, height);
				if (text != null)
					control.Text = text;
				parent.Controls.Add(control);
				return control;
			}
			LabelControl Caption(Control parent, int x, int y, int width, string text) =>
				Add(parent, new LabelControl { TextAlign = ContentAlignment.MiddleLeft }, x, y, width, 28, text);
			void Row(Control parent, int y, string caption, SimpleButton left, ComboBoxEdit list, SimpleButton right, EventHandler onLeft, EventHandler onRight, EventHandler onChanged)
			{
				Caption(parent, 10, y + 6, 125, caption);
				Add(parent, left, 140, y, 50, 40, "◄").Click += onLeft;
				Add(parent, list, 195, y + 5, 435, 30).Font = new Font(Font.FontFamily, 13f);
				list.SelectedIndexChanged += onChanged;
				Add(parent, right, 635, y, 50, 40, "►").Click += onRight;
			}

			lcProject = Add(this, new LabelControl { Font = Big(16f) }, 10, 10, 700, 32);
			svgImageBox1 = Add(this, new SvgImageBox(), 720, 5, 40, 40);
			svgImageBox1.Click += svgImageBox1_Click;
			lcDateTime = Add(this, new LabelControl { Font = Big(16f), TextAlign = ContentAlignment.TopRight }, 950, 10, 300, 32);

			groupControl1 = Add(this, new GroupControl(), 10, 50, 700, 175, "Номенклатура");
			Row(groupControl1, 25, "Тип", simpleButton3 = new SimpleButton(), cbProductType = new ComboBoxEdit(), simpleButton4 = new SimpleButton(), simpleButton1_Click, simpleButton2_Click, cbProductType_SelectedIndexChanged);
			Row(groupControl1, 75, "Номенклатура", sbttnProductLeft = new SimpleButton(), cbProducts = new ComboBoxEdit(), sbttnProductRight = new SimpleButton(), sbttnProductLeft_Click, sbttnProductRight_Click, cbProducts_SelectedIndexChanged);
			Row(groupControl1, 125, "Шаблон", simpleButton5 = new SimpleButton(), cbTemplates = new ComboBoxEdit(), simpleButton6 = new SimpleButton(), simpleButton5_Click, simpleButton6_Click, cbTemplates_SelectedIndexChanged);
			groupControl2 = Add(this, new GroupControl(), 10, 230, 700, 75, "Оператор");
			Row(groupControl2, 25, "Оператор", sbttnOperatorLeft = new SimpleButton(), cbOperators = new ComboBoxEdit(), sbttnOperatorRight = new SimpleButton(), sbttnOperatorLeft_Click, sbttnOperatorRight_Click, cbOperators_SelectedIndexChanged);

			panelControl1 = Add(this, new PanelControl { BorderStyle = BorderStyle.FixedSingle }, 10, 310, 700, 150);
			Caption(panelControl1, 10, 5, 300, "НЕТТО, кг");
			Caption(panelControl1, 330, 5, 180, "БРУТТО, кг");
			layoutControlItem_Tara = new LayoutControlItem { Text = "ТАРА" };
			var taraCaption = Caption(panelControl1, 520, 5, 170, layoutControlItem_Tara.Text);
			lcWeightNet = Add(panelControl1, new LabelControl { Font = Big(44f), TextAlign = ContentAlignment.MiddleLeft }, 10, 35, 310, 100);
			lcWeightGross = Add(panelControl1, new LabelControl { Font = Big(24f), TextAlign = ContentAlignment.MiddleLeft }, 330, 35, 180, 100);
			lcTare = Add(panelControl1, new LabelControl { Font = Big(24f), TextAlign = ContentAlignment.MiddleLeft, Cursor = Cursors.Hand }, 520, 35, 170, 100);
			lcTare.Click += lcTare_Click;

			groupControl4 = Add(this, new GroupControl(), 10, 465, 700, 170, "Счётчики");
			var columns = new[] { "План", "Сделано", "Осталось", "Нетто, кг", "Брутто, кг" };
			for (var i = 0; i < columns.Length; i++)
				Caption(groupControl4, 130 + i * 112, 25, 110, columns[i]);
			var rows = new[]
			{
				new[] { lblBoxInfo_Required = new LabelControl(), lblBoxInfo_Done = new LabelControl(), lblBoxInfo_Remains = new LabelControl(), lblBoxInfo_WeightNet = new LabelControl(), lblBoxInfo_WeightGross = new LabelControl() },
				new[] { lblPalletInfo_Required = new LabelControl(), lblPalletInfo_Done = new LabelControl(), lblPalletInfo_Remains = new LabelControl(), lblPalletInfo_WeightNet = new LabelControl(), lblPalletInfo_WeightGross = new LabelControl() },
				new[] { null, lblPortionCount = new LabelControl(), null, lblTotalInfo_WeightNet = new LabelControl(), lblTotalInfo_WeightGross = new LabelControl() }
			};
			var rowCaptions = new[] { "Ящик, порций", "Паллета, ящиков", "Итого, порций" };
			for (var r = 0; r < rows.Length; r++)
			{
				Caption(groupControl4, 10, 58 + r * 35, 120, rowCaptions[r]);
				for (var i = 0; i < columns.Length; i++)
					if (rows[r][i] != null)
						Add(groupControl4, rows[r][i], 130 + i * 112, 55 + r * 35, 110, 32).Font = Big(14f);
			}

			groupControl5 = Add(this, new GroupControl(), 720, 50, 530, 400, "Этикетка");
			imageSlider1 = Add(groupControl5, new ImageSlider(), 5, 20, 520, 325);
			imageSlider1.DoubleClick += imageSlider1_DoubleClick;
			checkEdit1 = Add(this, new CheckEdit(), 720, 455, 530, 30, "Печатать этикетку порции");
			checkEdit1.CheckedChanged += checkEdit1_CheckedChanged;

			var buttons = new (SimpleButton Button, string Text, EventHandler Click)[]
			{
				(sbttnPortion = new SimpleButton(), "ПОРЦИЯ", sbttnPortion_Click),
				(sbttnBox = new SimpleButton(), "ЯЩИК", sbttnBox_Click),
				(sbttnPallet = new SimpleButton(), "ПАЛЛЕТА", sbttnPallet_Click),
				(sbttnRepeate = new SimpleButton(), "ПОВТОР", sbttnRepeate_Click),
				(sbttnCancel = new SimpleButton(), "ОТМЕНА", sbttnCancel_Click),
				(sbttnPause = new SimpleButton(), "ПАУЗА", sbttnPause_Click),
				(sbttnWorkStatus = new SimpleButton(), "СОСТОЯНИЕ", sbttnWorkStatus_Click),
				(sbttnVariablesAndCounters = new SimpleButton(), "ПЕРЕМЕННЫЕ И СЧЁТЧИКИ", sbttnVariables_Click)
			};
			for (var i = 0; i < buttons.Length; i++)
			{
				Add(this, buttons[i].Button, 720 + i % 4 * 134, 490 + i / 4 * 120, 128, 110, buttons[i].Text).Font = Big(11f);
				buttons[i].Button.Click += buttons[i].Click;
			}

			timer = new Timer(components) { Interval = 1000 };
			timer.Tick += (s, e) =>
			{
				lcDateTime.Text = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
				taraCaption.Text = layoutControlItem_Tara.Text;
			};
		}
	}
}
