using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Common
{
	public enum StateSaverMode { Single, OperatorWorkplace }

	/// <summary>
	/// Keeps the products' runtime counters and the selected operator across runs, one file a
	/// mode, outside the project folder (that folder is replaced at every load).
	/// </summary>
	public class StateSaver
	{
		private readonly Project m_project;
		private readonly string m_fileName;

		public StateSaver(Project project, StateSaverMode mode)
		{
			m_project = project;
			m_fileName = GetFileName(mode);
		}

		public static string GetFileName(StateSaverMode mode) =>
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SPD", $"state_{mode}.xml");

		public void SaveState()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(m_fileName));
			new XElement("State",
				m_project.SelectedOperator == null ? null : new XAttribute("OperatorId", m_project.SelectedOperator["Id"]),
				m_project.RuntimeProductCounters.SelectMany(p => p.Value.Select(c =>
					new XElement("Counter", new XAttribute("ProductId", p.Key), new XAttribute("Name", c.Name), new XAttribute("Value", c.Value)))))
				.Save(m_fileName);
		}

		/// <summary>
		/// Sets the counters the project has to their saved values and selects the saved operator.
		/// </summary>
		public void LoadState()
		{
			if (!File.Exists(m_fileName))
				return;
			var root = XElement.Load(m_fileName);
			foreach (var saved in root.Elements("Counter"))
			{
				var counter = m_project.RuntimeProductCounters[(int)saved.Attribute("ProductId")]?.FirstOrDefault(c => c.Name == (string)saved.Attribute("Name"));
				if (counter != null)
					counter.Value = (decimal)saved.Attribute("Value");
			}
			var operatorId = (int?)root.Attribute("OperatorId");
			if (operatorId != null)
				m_project.SelectedOperator = m_project.DataSet.Tables["Operators"].AsEnumerable().FirstOrDefault(r => (int)r["Id"] == operatorId);
		}
	}
}
