using System;
using System.Drawing;
using System.Windows.Forms;
using HonestSign.Controls;
using SimplePackingDesktop.Controls;

namespace SimplePackingDesktop
{
	/// <summary>
	/// The main window: hosts one mode at a time, initialized when shown and deinitialized when
	/// left or when the window closes.
	/// </summary>
	public class MainForm : Form
	{
		private readonly Panel m_content = new Panel { Dock = DockStyle.Fill };
		private IBaseControl m_mode;

		public MainForm()
		{
			Text = "SimplePacking";
			Size = new Size(1280, 800);
			var tools = new ToolStrip { Dock = DockStyle.Top };
			tools.Items.Add(new ToolStripButton("Весовой режим", null, (s, e) => ShowMode(new SingleModeControlEx())));
			tools.Items.Add(new ToolStripButton("Групповой режим", null, (s, e) => ShowMode(new GroupModeControl())));
			tools.Items.Add(new ToolStripButton("Настройки", null, (s, e) => ShowSettings()));
			Controls.Add(m_content);
			Controls.Add(tools);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			ShowMode(new SingleModeControlEx());
		}

		private void ShowMode(Control mode)
		{
			CloseMode();
			mode.Dock = DockStyle.Fill;
			m_content.Controls.Add(mode);
			m_mode = (IBaseControl)mode;
			m_mode.Initialize();
		}

		private void CloseMode()
		{
			if (m_mode == null)
				return;
			m_mode.Deinitialize();
			((Control)m_mode).Dispose();
			m_mode = null;
		}

		/// <summary>
		/// The mode is left while the settings are changed and started again afterwards.
		/// </summary>
		private void ShowSettings()
		{
			var modeType = m_mode?.GetType();
			CloseMode();
			using (var form = new SettingsForm())
				form.ShowDialog(this);
			if (modeType != null)
				ShowMode((Control)Activator.CreateInstance(modeType));
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			CloseMode();
			base.OnFormClosing(e);
		}
	}
}
