/*
 * Implements the four formula resolver interfaces over one project. It reads the selected rows,
 * the variables, the last weight set and the marking-code table. Every missing selection, field,
 * variable, counter or code throws, and Functions.Evaluate reports that as a formula error.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Common.Formula;

namespace Common
{
	/// <summary>
	/// Answers label formulas from a project: the selected product, operator and tare, the
	/// variables, the weight being registered and the product's marking codes.
	/// </summary>
	public class Resolver : IFieldResolver, IVariableResolver, IWeightResolver, ICRPTResolver
	{
		public const string MarkingCodesTableName = "MarkingCodes";
		public const string MarkingCounterName = "СчетчикЧЗ";

		private readonly Project m_project;
		/// <summary>
		/// The weight is 0 until SetWeight is called, and then keeps its value until the next call.
		/// </summary>
		private decimal m_weight;

		public Resolver(Project project)
		{
			m_project = project;
		}

		public void SetWeight(decimal weight) => m_weight = weight;

		public decimal GetWeight() => m_weight;

		public string GetField(string table, string field)
		{
			DataRow row;
			switch (table)
			{
				case "Products": row = m_project.SelectedProduct; break;
				case "Operators": row = m_project.SelectedOperator; break;
				// The Containers table name maps to SelectedTara.
				case "Containers": row = m_project.SelectedTara; break;
				default: throw new ArgumentException($"таблица {table} не выбирается");
			}
			if (row == null)
				throw new InvalidOperationException($"в таблице {table} ничего не выбрано");
			if (!row.Table.Columns.Contains(field))
				throw new ArgumentException($"в таблице {table} нет поля {field}");
			// The value is formatted with the current culture, so a decimal 1.5 can come out as
			// "1,5"; a DBNull value gives an empty string.
			return Convert.ToString(row[field], CultureInfo.CurrentCulture);
		}

		public string GetVariable(string name)
		{
			// The first variable of that name in level order wins, and one with a null Value
			// counts as missing.
			var variable = m_project.Variables.FirstOrDefault(v => v.Name == name);
			return variable?.Value ?? throw new ArgumentException($"нет переменной {name}");
		}

		/// <summary>
		/// The selected product's code whose number is the product's marking counter.
		/// </summary>
		public string GetCRPT()
		{
			if (m_project.SelectedProduct == null)
				throw new InvalidOperationException("номенклатура не выбрана");
			var productId = (int)m_project.SelectedProduct["Id"];
			var counter = m_project.RuntimeProductCounters[productId]?.FirstOrDefault(c => c.Name == MarkingCounterName)
				?? throw new InvalidOperationException($"у номенклатуры нет счётчика {MarkingCounterName}");
			// The counter is truncated toward zero: a value of 12.7 looks up code number 12.
			var number = (int)counter.Value;
			// A missing MarkingCodes table gives no row, so the call fails as a missing code.
			var code = m_project.DataSet.Tables[MarkingCodesTableName]?.AsEnumerable()
				.FirstOrDefault(r => (int)r["IdProduct"] == productId && (int)r["Number"] == number);
			return code != null ? (string)code["Code"] : throw new InvalidOperationException($"нет кода маркировки № {number}");
		}
	}
}
