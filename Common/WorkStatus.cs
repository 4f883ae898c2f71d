/*
 * Keeps a per-product tally of the shift's registered portions, their net weight, boxes and
 * pallets, and writes it to and reads it from an XML file. Add and Remove both go through Change,
 * which books each item under the name of the project's currently selected product. A product's
 * row is created on first use and dropped once its three counts are all zero. Save writes each row
 * as attributes, and Load replaces Started and all rows from such a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Common
{
	public class WorkStatusItem
	{
		public string Product { get; set; }
		public int Portions { get; set; }
		public decimal NetWeight { get; set; }
		public int Boxes { get; set; }
		public int Pallets { get; set; }
	}

	/// <summary>
	/// The shift's report: when work started and, per product, what was registered.
	/// </summary>
	public class WorkStatus
	{
		private readonly Project m_project;

		public DateTime Started { get; private set; } = DateTime.Now;

		public List<WorkStatusItem> Items { get; } = new List<WorkStatusItem>();

		public WorkStatus(Project project)
		{
			m_project = project;
		}

		/// <summary>
		/// Counts a registration of the selected product.
		/// </summary>
		public void Add(Registrator.RegistrationItem item) => Change(item, 1);

		public void Remove(Registrator.RegistrationItem item) => Change(item, -1);

		private void Change(Registrator.RegistrationItem item, int sign)
		{
			// The row is chosen by the product selected at the time of the call; nothing in the
			// item names a product.
			var product = (string)m_project.SelectedProduct["Name"];
			var status = Items.FirstOrDefault(i => i.Product == product);
			if (status == null)
				Items.Add(status = new WorkStatusItem { Product = product });
			// A kind other than these three changes nothing, though a row may already have been
			// created above, and the check below removes it again.
			switch (item.Kind)
			{
				case Registrator.RegistrationKind.Portion:
					status.Portions += sign;
					status.NetWeight += sign * item.Weight;
					break;
				case Registrator.RegistrationKind.Box: status.Boxes += sign; break;
				case Registrator.RegistrationKind.Pallet: status.Pallets += sign; break;
			}
			// Net weight is not checked here: adding and then removing one 1.250 kg portion leaves
			// 0 portions and 0 kg, so the row is removed.
			if (status.Portions == 0 && status.Boxes == 0 && status.Pallets == 0)
				Items.Remove(status);
		}

		/// <summary>
		/// DateTime and decimal values are written in XmlConvert form, independent of culture,
		/// which the explicit casts in Load read back.
		/// </summary>
		public void Save(string fileName) =>
			new XElement("WorkStatus", new XAttribute("Started", Started), Items.Select(i => new XElement("Item",
				new XAttribute("Product", i.Product), new XAttribute("Portions", i.Portions), new XAttribute("NetWeight", i.NetWeight),
				new XAttribute("Boxes", i.Boxes), new XAttribute("Pallets", i.Pallets)))).Save(fileName);

		/// <summary>
		/// A missing file leaves Started and Items as they were; a missing numeric or Started
		/// attribute makes its cast throw.
		/// </summary>
		public void Load(string fileName)
		{
			if (!File.Exists(fileName))
				return;
			var root = XElement.Load(fileName);
			Started = (DateTime)root.Attribute("Started");
			Items.Clear();
			Items.AddRange(root.Elements("Item").Select(i => new WorkStatusItem
			{
				Product = (string)i.Attribute("Product"),
				Portions = (int)i.Attribute("Portions"),
				NetWeight = (decimal)i.Attribute("NetWeight"),
				Boxes = (int)i.Attribute("Boxes"),
				Pallets = (int)i.Attribute("Pallets")
			}));
		}
	}
}
