/*
 * Shows one image in a resizable window; the Image property reads and writes the picture box that
 * fills the form.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SimplePackingDesktop
{
	/// <summary>
	/// Shows a printed label, scaled to the window.
	/// </summary>
	public class LabelPreviewForm : Form
	{
		/// <summary>
		/// Zoom scales the label to the window while keeping its aspect ratio.
		/// </summary>
		private readonly PictureBox m_picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.White };

		public LabelPreviewForm()
		{
			Text = "Этикетка";
			StartPosition = FormStartPosition.CenterParent;
			Size = new Size(600, 400);
			Controls.Add(m_picture);
		}

		public Image Image
		{
			get => m_picture.Image;
			set => m_picture.Image = value;
		}
	}
}
