/*
 * Holds a packing project in memory and moves it to and from one XML document. SaveToStream writes
 * the settings as attributes, the DataSet with its schema, the templates, the variables by level
 * and the counters; Load reads the same layout back and replaces each part. Templates are built
 * against the settings object that Load creates, so their label sizes read from and write to it.
 * Variables live in five lists, picked by level name through VariablesOf, and Levels fixes the
 * order in which they are listed and saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common.Fonts;
using Common.Label;

namespace Common
{
	/// <summary>
	/// A packing project: its data tables, settings, label templates, variables and the product
	/// counters, with the rows chosen at the workplace. Kept as project.xml, written by
	/// SaveToStream and read back by Load.
	/// </summary>
	public class Project
	{
		public const string TemplatesTableName = "Templates";
		public const string TemplatesTable_IdProductTypeFieldName = "IdProductType";

		public string Name { get; set; }

		public DataSet DataSet { get; private set; } = new DataSet("ProjectData");

		public ProjectSettings ProjectSettings { get; private set; } = new ProjectSettings();

		public List<Template> Templates { get; } = new List<Template>();

		public List<Variable> PortionVariables { get; } = new List<Variable>();
		public List<Variable> BoxVariables { get; } = new List<Variable>();
		public List<Variable> ContainterVariables { get; } = new List<Variable>();
		public List<Variable> OperatorVariables { get; } = new List<Variable>();
		public List<Variable> NomenclatureVariables { get; } = new List<Variable>();

		/// <summary>
		/// This order sets the order of Variables, and so which variable wins a name lookup, as
		/// well as the order of the saved Variables element.
		/// </summary>
		private static readonly string[] Levels = { "Portion", "Box", "Container", "Operator", "Nomenclature" };

		/// <summary>
		/// The variables of every level, level by level.
		/// </summary>
		public IEnumerable<Variable> Variables => Levels.SelectMany(VariablesOf);

		/// <summary>
		/// These counters are saved in the project file, and registering a portion changes them.
		/// </summary>
		public ProductCounterCollection RuntimeProductCounters { get; } = new ProductCounterCollection();

		/// <summary>
		/// The selected rows are chosen at the workplace and are not saved. Load leaves them as
		/// they are, so after a Load they still belong to the previous DataSet's tables.
		/// </summary>
		public DataRow SelectedProduct { get; set; }
		public DataRow SelectedOperator { get; set; }
		public DataRow SelectedTara { get; set; }
		public DataRow SelectedPortionTara { get; set; }
		public DataRow SelectedBoxTara { get; set; }
		public DataRow SelectedContainerTara { get; set; }

		private List<Variable> VariablesOf(string level)
		{
			switch (level)
			{
				case "Portion": return PortionVariables;
				case "Box": return BoxVariables;
				case "Container": return ContainterVariables;
				case "Operator": return OperatorVariables;
				case "Nomenclature": return NomenclatureVariables;
				// An unknown level name in the file makes Load fail here.
				default: throw new InvalidDataException("Неизвестный уровень переменной: " + level);
			}
		}

		public void Load(string fileName, IFontsService fontsService)
		{
			var root = XDocument.Load(fileName).Root;
			Name = (string)root.Attribute("Name");

			// A fresh instance keeps the defaults for any setting missing from the file. Each
			// attribute that is present is converted with the invariant culture, which is how
			// SaveToStream writes it.
			ProjectSettings = new ProjectSettings();
			foreach (var property in typeof(ProjectSettings).GetProperties())
			{
				var value = root.Element("Settings")?.Attribute(property.Name);
				if (value != null)
					property.SetValue(ProjectSettings, Convert.ChangeType(value.Value, property.PropertyType, CultureInfo.InvariantCulture));
			}

			DataSet = new DataSet();
			// The first child of the Data element is the DataSet written with its schema, and Load
			// fails without it.
			using (var reader = root.Element("Data").Elements().First().CreateReader())
				DataSet.ReadXml(reader, XmlReadMode.ReadSchema);

			Templates.Clear();
			// Templates are read after the settings so that they bind to the new ProjectSettings.
			foreach (var template in root.Element("Templates")?.Elements("Template") ?? Enumerable.Empty<XElement>())
				Templates.Add(Template.FromXml(template, fontsService, ProjectSettings));

			// Every list is cleared first so that variables are not added twice across loads.
			foreach (var level in Levels)
				VariablesOf(level).Clear();
			foreach (var variable in root.Element("Variables")?.Elements("Variable") ?? Enumerable.Empty<XElement>())
			{
				// A missing or unknown Level or Scope throws, while a missing Value gives null.
				VariablesOf((string)variable.Attribute("Level")).Add(new Variable
				{
					Name = (string)variable.Attribute("Name"),
					Value = (string)variable.Attribute("Value"),
					Scope = (VariableScope)Enum.Parse(typeof(VariableScope), (string)variable.Attribute("Scope"))
				});
			}

			RuntimeProductCounters.Clear();
			// ProductCounterCollection.Add groups the counters under their product Id.
			foreach (var counter in root.Element("Counters")?.Elements("Counter") ?? Enumerable.Empty<XElement>())
				RuntimeProductCounters.Add((int)counter.Attribute("ProductId"), (string)counter.Attribute("Name"), (decimal)counter.Attribute("Value"));
		}

		public void SaveToStream(Stream stream)
		{
			var data = new StringWriter();
			// The data is written with its schema so that ReadSchema in Load rebuilds the tables
			// and their column types.
			DataSet.WriteXml(data, XmlWriteMode.WriteSchema);

			// A null Name, Identifier or variable Value is written as an empty string, so it loads
			// back as empty, not null.
			var root = new XElement("Project", new XAttribute("Name", Name ?? string.Empty),
				new XElement("Settings", typeof(ProjectSettings).GetProperties()
					.Select(p => new XAttribute(p.Name, Convert.ToString(p.GetValue(ProjectSettings), CultureInfo.InvariantCulture)))),
				new XElement("Data", XElement.Parse(data.ToString())),
				new XElement("Templates", Templates.Select(t => t.ToXml())),
				new XElement("Variables", Levels.SelectMany(level => VariablesOf(level).Select(v =>
					new XElement("Variable", new XAttribute("Level", level), new XAttribute("Name", v.Name),
						new XAttribute("Value", v.Value ?? string.Empty), new XAttribute("Scope", v.Scope))))),
				new XElement("Counters", RuntimeProductCounters.SelectMany(p => p.Value.Select(c =>
					new XElement("Counter", new XAttribute("ProductId", p.Key), new XAttribute("Name", c.Name), new XAttribute("Value", c.Value))))));
			new XDocument(root).Save(stream);
		}
	}

	/// <summary>
	/// The project's switches and label sizes, in millimetres.
	/// </summary>
	public class ProjectSettings
	{
		public bool BoxEnabled { get; set; }
		public bool ContainerEnabled { get; set; }
		public bool OperatorEnabled { get; set; }
		public int PortionRepeats { get; set; } = 1;
		public int BoxRepeats { get; set; } = 1;
		public int ContainerRepeats { get; set; } = 1;
		/// <summary>
		/// Width and Height are the portion label's size. LabelTemplate2024 reads and writes these
		/// six sizes according to its label kind.
		/// </summary>
		public int Width { get; set; } = 58;
		public int Height { get; set; } = 40;
		public int BoxLabelWidth { get; set; } = 100;
		public int BoxLabelHeight { get; set; } = 70;
		public int PalletLabelWidth { get; set; } = 100;
		public int PalletLabelHeight { get; set; } = 150;
	}

	/// <summary>
	/// LaunchOnce variables are asked for when work starts and after each box or pallet.
	/// </summary>
	public enum VariableScope { Permanent, LaunchOnce }

	public class Variable
	{
		public string Name { get; set; }
		public string Value { get; set; }
		public VariableScope Scope { get; set; }
	}

	public class Counter
	{
		public string Name { get; set; }
		public decimal Value { get; set; }
	}

	/// <summary>
	/// The runtime counters of each product, by product Id. A product without counters gives
	/// null.
	/// </summary>
	public class ProductCounterCollection : Dictionary<int, List<Counter>>
	{
		/// <summary>
		/// This hides the base indexer so that a missing Id gives null instead of throwing
		/// KeyNotFoundException.
		/// </summary>
		public new List<Counter> this[int productId]
		{
			get => TryGetValue(productId, out var counters) ? counters : null;
			set => base[productId] = value;
		}

		public void Add(int productId, string name, decimal value)
		{
			// The first counter of a product creates its list.
			if (this[productId] == null)
				this[productId] = new List<Counter>();
			this[productId].Add(new Counter { Name = name, Value = value });
		}
	}

	/// <summary>
	/// A row offered in a list, shown by its name.
	/// </summary>
	public class CommonItemComboBoxItem
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public DataRow DataRow { get; set; }

		/// <summary>
		/// This lets a list control show the row by its name.
		/// </summary>
		public override string ToString() => Name;
	}
}
