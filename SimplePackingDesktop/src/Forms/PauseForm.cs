/*
 * A modal pause window whose only button closes it with OK; Enter presses the same button because
 * it is the accept button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SimplePackingDesktop
{
	/// <summary>
	/// Work is paused until the operator continues (OK).
	/// </summary>
	public class PauseForm : Form
	{
		public PauseForm()
		{
			Text = "Пауза";
			StartPosition = FormStartPosition.CenterParent;
			Size = new Size(400, 220);
			// DialogResult on the button closes a modal form without any click handler.
			var resume = new Button { Text = "Продолжить работу", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom, Height = 60 };
			Controls.Add(new Label { Text = "ПАУЗА", Font = new Font(Font.FontFamily, 28f, FontStyle.Bold), Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
			Controls.Add(resume);
			AcceptButton = resume;
		}
	}
}
