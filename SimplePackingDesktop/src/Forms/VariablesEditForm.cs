/*
 * Builds a two-column dialog with one text box per variable, prefilled from its value. When OK is
 * pressed, the texts are written back into the same Variable objects; closing the window any other
 * way leaves them unchanged.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Common;

namespace SimplePackingDesktop
{
	/// <summary>
	/// Asks the operator for the values of the given variables; OK stores them.
	/// </summary>
	public class VariablesEditForm : Form
	{
		public VariablesEditForm(List<Variable> variables)
		{
			Text = "Переменные";
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(10) };
			// Kept in the order of variables, so when OK copies back, box i belongs to
			// variables[i].
			var boxes = new List<TextBox>();
			foreach (var variable in variables)
			{
				var box = new TextBox { Text = variable.Value, Width = 250 };
				boxes.Add(box);
				table.Controls.Add(new Label { Text = variable.Name, AutoSize = true, Anchor = AnchorStyles.Left });
				table.Controls.Add(box);
			}
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			ok.Click += (s, e) =>
			{
				for (var i = 0; i < variables.Count; i++)
					variables[i].Value = boxes[i].Text;
			};
			// An empty label fills the caption column, so OK lands under the text boxes.
			table.Controls.Add(new Label());
			table.Controls.Add(ok);
			AcceptButton = ok;
			Controls.Add(table);
		}
	}
}
