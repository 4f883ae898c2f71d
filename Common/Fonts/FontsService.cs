using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;

namespace Common.Fonts
{
	/// <summary>
	/// The fonts that the project brings for its labels.
	/// </summary>
	public interface IFontsService
	{
		/// <summary>
		/// Loads the fonts again from the project's Fonts folder.
		/// </summary>
		void Refresh();

		/// <summary>
		/// The family of that name among the project's fonts, or null.
		/// </summary>
		FontFamily GetFontFamily(string name);
	}

	/// <summary>
	/// Loads the .ttf and .otf files of one folder.
	/// </summary>
	public class FontsService : IFontsService
	{
		private readonly string m_fontsDirectory;
		private PrivateFontCollection m_fonts = new PrivateFontCollection();

		public FontsService(string fontsDirectory)
		{
			m_fontsDirectory = fontsDirectory;
		}

		public void Refresh()
		{
			var fonts = new PrivateFontCollection();
			if (Directory.Exists(m_fontsDirectory))
			{
				foreach (var file in Directory.GetFiles(m_fontsDirectory).Where(f => f.EndsWith(".ttf", System.StringComparison.OrdinalIgnoreCase) || f.EndsWith(".otf", System.StringComparison.OrdinalIgnoreCase)))
					fonts.AddFontFile(file);
			}
			m_fonts.Dispose();
			m_fonts = fonts;
		}

		public FontFamily GetFontFamily(string name) => m_fonts.Families.FirstOrDefault(f => f.Name == name);
	}
}
