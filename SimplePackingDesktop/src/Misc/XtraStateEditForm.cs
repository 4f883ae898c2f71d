/*
 * Reads each mode's saved state file and lists its Counter elements under the mode's caption. The
 * reset button deletes every mode's file and lists again, so only the placeholder line remains.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using Common;

namespace SimplePackingDesktop.Misc
{
	/// <summary>
	/// Shows the counters saved by each mode and lets the operator reset them before another
	/// project is opened.
	/// </summary>
	public class XtraStateEditForm : Form
	{
		private readonly ListBox m_state = new ListBox { Dock = DockStyle.Fill };

		public XtraStateEditForm()
		{
			Text = "Сохранённые счётчики";
			StartPosition = FormStartPosition.CenterParent;
			Size = new Size(500, 350);
			var reset = new Button { Text = "Сбросить счётчики", Dock = DockStyle.Bottom, Height = 40 };
			reset.Click += (s, e) =>
			{
				// File.Delete does nothing when a file is absent, so modes without saved state are
				// passed over.
				foreach (StateSaverMode mode in Enum.GetValues(typeof(StateSaverMode)))
					File.Delete(StateSaver.GetFileName(mode));
				ShowState();
			};
			var close = new Button { Text = "Продолжить", Dock = DockStyle.Bottom, Height = 40, DialogResult = DialogResult.OK };
			Controls.Add(m_state);
			Controls.Add(reset);
			Controls.Add(close);
			ShowState();
		}

		private void ShowState()
		{
			m_state.Items.Clear();
			foreach (StateSaverMode mode in Enum.GetValues(typeof(StateSaverMode)))
			{
				var fileName = StateSaver.GetFileName(mode);
				if (!File.Exists(fileName))
					continue;
				// Any mode other than Single is captioned as the group mode.
				m_state.Items.Add(mode == StateSaverMode.Single ? "Весовой режим:" : "Групповой режим:");
				// Each Counter element must carry ProductId, Name and Value attributes, as all
				// three are read.
				foreach (var counter in XElement.Load(fileName).Elements("Counter"))
					m_state.Items.Add($"   номенклатура {counter.Attribute("ProductId").Value}: {counter.Attribute("Name").Value} = {counter.Attribute("Value").Value}");
			}
			// This appears only when no mode has a state file; a file with no counters still adds
			// its caption.
			if (m_state.Items.Count == 0)
				m_state.Items.Add("Сохранённых счётчиков нет");
		}
	}
}
