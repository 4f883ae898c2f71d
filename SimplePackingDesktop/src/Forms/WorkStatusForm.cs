/*
 * Lists a WorkStatus in a read-only grid, with one row per item plus a totals row summed with
 * LINQ, under a label with the start time.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;

namespace SimplePackingDesktop
{
	/// <summary>
	/// The shift's report: since when, and what was registered for each product.
	/// </summary>
	public class WorkStatusForm : Form
	{
		public WorkStatusForm(WorkStatus workStatus)
		{
			Text = "Состояние работы";
			StartPosition = FormStartPosition.CenterParent;
			Size = new Size(700, 400);
			// With AllowUserToAddRows off, the grid shows no empty new-row line at the bottom of
			// the report.
			var grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, RowHeadersVisible = false };
			grid.Columns.Add("Product", "Номенклатура");
			grid.Columns.Add("Portions", "Порций");
			grid.Columns.Add("NetWeight", "Вес нетто, кг");
			grid.Columns.Add("Boxes", "Ящиков");
			grid.Columns.Add("Pallets", "Паллет");
			foreach (var item in workStatus.Items)
				grid.Rows.Add(item.Product, item.Portions, item.NetWeight, item.Boxes, item.Pallets);
			// The totals row sums each column over Items; with no items every sum is zero, so the
			// row still appears.
			grid.Rows.Add("Итого", workStatus.Items.Sum(i => i.Portions), workStatus.Items.Sum(i => i.NetWeight), workStatus.Items.Sum(i => i.Boxes), workStatus.Items.Sum(i => i.Pallets));
			Controls.Add(grid);
			// The g format gives the current culture's short date and short time.
			Controls.Add(new Label { Text = $"Начало работы: {workStatus.Started:g}", Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleLeft });
		}
	}
}
