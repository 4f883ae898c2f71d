using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Common.Fonts;
using DevExpress.XtraDiagram;

namespace Common.Label
{
	/// <summary>
	/// Gives a diagram item its drawing order.
	/// </summary>
	public interface IZindex
	{
		int ZIndex { get; set; }
	}

	/// <summary>
	/// A set of labels for one kind of product: its portion, box and container labels. Identifier
	/// is the barcode ("BR...") that selects it from a scanner.
	/// </summary>
	public class Template
	{
		public string Name { get; set; }
		public string Identifier { get; set; }
		public List<LabelTemplate2024> LabelTemplate2024s { get; } = new List<LabelTemplate2024>();

		public override string ToString() => Name;

		internal static Template FromXml(XElement element, IFontsService fontsService, ProjectSettings settings)
		{
			var template = new Template { Name = (string)element.Attribute("Name"), Identifier = (string)element.Attribute("Identifier") };
			template.LabelTemplate2024s.AddRange(element.Elements("Label").Select(label => LabelTemplate2024.FromXml(label, fontsService, settings)));
			return template;
		}

		internal XElement ToXml() => new XElement("Template", new XAttribute("Name", Name), new XAttribute("Identifier", Identifier ?? string.Empty),
			LabelTemplate2024s.Select(label => label.ToXml()));
	}

	/// <summary>
	/// One label: its diagram items and its size in millimetres, which is its project's label size
	/// for its kind. The kind of label is in its name ("portion", "box" or "container").
	/// </summary>
	public class LabelTemplate2024
	{
		private ProjectSettings m_settings;

		public string Name { get; set; }
		public List<DiagramItem> Items { get; } = new List<DiagramItem>();

		public bool IsPortionTemplate => Name.Contains("portion");
		public bool IsBoxTemplate => Name.Contains("box");

		public int Width
		{
			get => IsPortionTemplate ? m_settings.Width : IsBoxTemplate ? m_settings.BoxLabelWidth : m_settings.PalletLabelWidth;
			set { if (IsPortionTemplate) m_settings.Width = value; else if (IsBoxTemplate) m_settings.BoxLabelWidth = value; else m_settings.PalletLabelWidth = value; }
		}

		public int Height
		{
			get => IsPortionTemplate ? m_settings.Height : IsBoxTemplate ? m_settings.BoxLabelHeight : m_settings.PalletLabelHeight;
			set { if (IsPortionTemplate) m_settings.Height = value; else if (IsBoxTemplate) m_settings.BoxLabelHeight = value; else m_settings.PalletLabelHeight = value; }
		}

		internal static LabelTemplate2024 FromXml(XElement element, IFontsService fontsService, ProjectSettings settings)
		{
			var label = new LabelTemplate2024 { Name = (string)element.Attribute("Name"), m_settings = settings };
			label.Items.AddRange(element.Elements().Select(item => Labels.LabelItem.FromXml(item, fontsService)));
			return label;
		}

		internal XElement ToXml() => new XElement("Label", new XAttribute("Name", Name), Items.OfType<Labels.LabelItem>().Select(item => item.ToXml()));
	}
}
