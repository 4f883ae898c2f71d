using System;
using System.Drawing;
using System.Globalization;
using System.Xml.Linq;
using Common.Fonts;
using Common.Label;
using DevExpress.XtraDiagram;

namespace Common.Labels
{
	public static class Utils
	{
		/// <summary>
		/// The diagram units (pixels at 96 DPI) of one millimetre, across and down.
		/// </summary>
		public static SizeF GetDelta() => new SizeF(96f / 25.4f, 96f / 25.4f);
	}

	/// <summary>
	/// A label item whose text is a formula, evaluated each time the item is drawn. Its font is
	/// taken from the project's fonts when it is there, else from the system's.
	/// </summary>
	public abstract class LabelItem : DiagramShape, IZindex
	{
		private IFontsService m_fontsService;

		public string Formula { get; set; }
		public int ZIndex { get; set; }
		public string FontName { get; set; } = "Arial";
		public float FontSize { get; set; } = 10f;

		protected override string GetDisplayText() => global::Common.Formula.Functions.Evaluate(Formula);

		protected override void DrawContent(Graphics graphics, RectangleF bounds)
		{
			var family = m_fontsService?.GetFontFamily(FontName);
			using (var font = family != null ? new Font(family, FontSize) : new Font(FontName, FontSize))
			{
				Font = font;
				base.DrawContent(graphics, bounds);
			}
		}

		internal static DiagramItem FromXml(XElement element, IFontsService fontsService)
		{
			LabelItem item;
			if (element.Name == "TextBox") item = new TextBoxLabel();
			else if (element.Name == "Barcode") item = new BarcodeLabel();
			else throw new FormatException("Неизвестный элемент этикетки: " + element.Name);

			item.m_fontsService = fontsService;
			item.Formula = (string)element.Attribute("Formula");
			item.ZIndex = (int?)element.Attribute("ZIndex") ?? 0;
			item.FontName = (string)element.Attribute("Font") ?? item.FontName;
			item.FontSize = (float?)element.Attribute("FontSize") ?? item.FontSize;
			item.Position = new PointF((float)element.Attribute("X"), (float)element.Attribute("Y"));
			item.Width = (float)element.Attribute("Width");
			item.Height = (float)element.Attribute("Height");
			item.Angle = (double?)element.Attribute("Angle") ?? 0;
			return item;
		}

		internal XElement ToXml() => new XElement(this is BarcodeLabel ? "Barcode" : "TextBox",
			new XAttribute("X", Position.X), new XAttribute("Y", Position.Y), new XAttribute("Width", Width), new XAttribute("Height", Height),
			new XAttribute("Angle", Angle), new XAttribute("ZIndex", ZIndex), new XAttribute("Font", FontName),
			new XAttribute("FontSize", FontSize), new XAttribute("Formula", Formula));
	}

	public class TextBoxLabel : LabelItem
	{
	}

	/// <summary>
	/// A barcode: its value drawn as a DataMatrix.
	/// </summary>
	public class BarcodeLabel : LabelItem
	{
		/// <summary>
		/// The formula evaluated now.
		/// </summary>
		public string Value => GetDisplayText();

		protected override void DrawContent(Graphics graphics, RectangleF bounds) => BarcodeLabels.DataMatrix.Draw(graphics, Value, bounds);
	}
}

namespace Common.Labels.BarcodeLabels
{
	using System.Collections.Generic;
	using ZXing;
	using ZXing.Datamatrix;
	using ZXing.Datamatrix.Encoder;

	/// <summary>
	/// Draws a value as a square DataMatrix, the symbology of marking codes, as large as its
	/// bounds hold, from their top left corner.
	/// </summary>
	public static class DataMatrix
	{
		public static void Draw(Graphics graphics, string value, RectangleF bounds)
		{
			if (string.IsNullOrEmpty(value))
				return;
			var matrix = new DataMatrixWriter().encode(value, BarcodeFormat.DATA_MATRIX, 0, 0,
				new Dictionary<EncodeHintType, object> { [EncodeHintType.DATA_MATRIX_SHAPE] = SymbolShapeHint.FORCE_SQUARE });
			var module = Math.Min(bounds.Width / matrix.Width, bounds.Height / matrix.Height);
			for (var y = 0; y < matrix.Height; y++)
				for (var x = 0; x < matrix.Width; x++)
					if (matrix[x, y])
						graphics.FillRectangle(Brushes.Black, bounds.X + x * module, bounds.Y + y * module, module, module);
		}
	}
}
