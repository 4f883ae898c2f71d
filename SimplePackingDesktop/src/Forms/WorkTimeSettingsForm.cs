/*
 * Edits a project's work parameters: three container lists for the portion, box and pallet tare,
 * and a grid whose rows hold first the variables and then every runtime counter of every product.
 * OK converts all counter texts to decimals before writing anything. It then sets IsUpdated if any
 * tare, variable or counter differs, copies the values into the variables and counters, stores the
 * tares and saves the state. A text that is not a number shows a message and keeps the form open
 * with nothing changed.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;

namespace SimplePackingDesktop
{
	/// <summary>
	/// The work's parameters: the tare of portions, boxes and pallets, the variables' values and
	/// the products' counters. OK applies them and saves the counters; IsUpdated tells whether
	/// one of them changed.
	/// </summary>
	public class WorkTimeSettingsForm : Form
	{
		private readonly Project m_project;
		private readonly StateSaver m_stateSaver;
		private readonly TableLayoutPanel m_table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
		private readonly DataGridView m_grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, RowHeadersVisible = false };

		public bool IsUpdated { get; private set; }

		public WorkTimeSettingsForm(Project project, StateSaver stateSaver)
		{
			m_project = project;
			m_stateSaver = stateSaver;
			Text = "Параметры работы";
			StartPosition = FormStartPosition.CenterParent;
			Size = new Size(600, 500);

			var portion = AddTare("Тара порции:", project.SelectedPortionTara);
			var box = AddTare("Тара ящика:", project.SelectedBoxTara);
			var pallet = AddTare("Тара паллеты:", project.SelectedContainerTara);

			m_grid.Columns.Add("Name", "Параметр");
			m_grid.Columns.Add("Value", "Значение");
			m_grid.Columns[0].ReadOnly = true;
			// Copied into a list so its order is fixed: grid row i is variables[i].
			var variables = project.Variables.ToList();
			foreach (var variable in variables)
				m_grid.Rows.Add(variable.Name, variable.Value);
			// Maps product Id to name for the row captions; a duplicate Id in the table makes
			// ToDictionary throw.
			var products = project.DataSet.Tables["Products"].AsEnumerable().ToDictionary(r => (int)r["Id"], r => (string)r["Name"]);
			// Flattens the per-product counters into pairs; counter i sits in grid row
			// variables.Count + i.
			var counters = project.RuntimeProductCounters.SelectMany(p => p.Value.Select(c => (Product: p.Key, Counter: c))).ToList();
			foreach (var (product, counter) in counters)
				m_grid.Rows.Add($"{(products.TryGetValue(product, out var name) ? name : product.ToString())}: {counter.Name}", counter.Value);

			var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, Height = 40 };
			ok.Click += (s, e) =>
			{
				try
				{
					// Converted first, so a bad entry throws before any variable or counter is
					// written.
					var counterValues = counters.Select((c, i) => Convert.ToDecimal(m_grid.Rows[variables.Count + i].Cells[1].Value)).ToList();
					// The first list entry is a plain string, so the cast yields null and the tare
					// is left to the product.
					var tares = new[] { portion, box, pallet }.Select(l => (l.SelectedItem as CommonItemComboBoxItem)?.DataRow);
					// Tare rows compare by reference, variables as strings and counters as
					// decimals.
					IsUpdated = !tares.SequenceEqual(new[] { project.SelectedPortionTara, project.SelectedBoxTara, project.SelectedContainerTara })
						|| variables.Where((v, i) => v.Value != Convert.ToString(m_grid.Rows[i].Cells[1].Value)).Any()
						|| !counterValues.SequenceEqual(counters.Select(c => c.Counter.Value));
					for (var i = 0; i < variables.Count; i++)
						variables[i].Value = Convert.ToString(m_grid.Rows[i].Cells[1].Value);
					for (var i = 0; i < counters.Count; i++)
						counters[i].Counter.Value = counterValues[i];
				}
				catch (FormatException ex)
				{
					MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				project.SelectedPortionTara = (portion.SelectedItem as CommonItemComboBoxItem)?.DataRow;
				project.SelectedBoxTara = (box.SelectedItem as CommonItemComboBoxItem)?.DataRow;
				project.SelectedContainerTara = (pallet.SelectedItem as CommonItemComboBoxItem)?.DataRow;
				// With a null saver the new values are only kept in the project and not saved.
				m_stateSaver?.SaveState();
				DialogResult = DialogResult.OK;
			};
			Controls.Add(m_grid);
			Controls.Add(m_table);
			Controls.Add(ok);
		}

		/// <summary>
		/// A list of the containers; its first entry leaves the tare to the product.
		/// </summary>
		private ComboBox AddTare(string caption, DataRow selected)
		{
			var list = new ComboBox { Width = 350, DropDownStyle = ComboBoxStyle.DropDownList };
			list.Items.Add("по номенклатуре");
			list.Items.AddRange(m_project.DataSet.Tables["Containers"].AsEnumerable()
				.Select(r => (object)new CommonItemComboBoxItem { Id = (int)r["Id"], Name = (string)r["Name"], DataRow = r }).ToArray());
			// Index 0 is chosen for a null tare, which matches the first entry's null DataRow, and
			// also when the row is not listed, since FindIndex then gives -1.
			list.SelectedIndex = Math.Max(0, list.Items.Cast<object>().ToList().FindIndex(i => (i as CommonItemComboBoxItem)?.DataRow == selected));
			m_table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
			m_table.Controls.Add(list);
			return list;
		}
	}
}
