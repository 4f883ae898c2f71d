// Stand-in for DevExpress: message and input boxes shown with plain Windows Forms dialogs.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public static class XtraMessageBox
    {
        /// <summary>
        /// Uses the system MessageBox, so the dialog has no DevExpress skin; buttons, icon and
        /// result are the same.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            => MessageBox.Show(text, caption, buttons, icon);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
            => MessageBox.Show(text, caption, buttons, icon, defaultButton);

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            => MessageBox.Show(owner, text, caption, buttons, icon);
    }

    public class XtraInputBoxArgs
    {
        public string Prompt { get; set; }

        public Control Editor { get; set; }

        public object DefaultResponse { get; set; }
    }

    public static class XtraInputBox
    {
        /// <summary>
        /// A modal form with the prompt, the editor, OK and Cancel. On OK gives a SpinEdit's decimal Value
        /// (or the editor's Text), on Cancel null.
        /// </summary>
        public static object Show(XtraInputBoxArgs args)
        {
            var editor = args.Editor ?? new TextBox();
            if (editor is SpinEdit spin)
            {
                if (args.DefaultResponse != null)
                    spin.Value = Math.Max(spin.Minimum, Math.Min(spin.Maximum, Convert.ToDecimal(args.DefaultResponse)));
            }
            else if (args.DefaultResponse != null)
            {
                editor.Text = args.DefaultResponse.ToString();
            }

            // The form has no caption or owner, unlike the DevExpress input box, whose arguments
            // carry both.
            using var form = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterScreen,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                ClientSize = new Size(300, 110),
            };
            var prompt = new Label { Text = args.Prompt, Location = new Point(10, 10), Size = new Size(280, 20) };
            editor.Location = new Point(10, 35);
            editor.Width = 280;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(130, 75), Size = new Size(75, 25) };
            var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(215, 75), Size = new Size(75, 25) };
            form.Controls.AddRange(new[] { prompt, editor, ok, cancel });
            form.AcceptButton = ok;
            form.CancelButton = cancel;

            if (form.ShowDialog() != DialogResult.OK)
                return null;
            return editor is SpinEdit s ? (object)s.Value : editor.Text;
        }
    }
}
