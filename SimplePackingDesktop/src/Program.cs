using System;
using System.IO;
using System.Windows.Forms;
using Common;
using Common.Fonts;

namespace SimplePackingDesktop
{
	static class Program
	{
		/// <summary>
		/// The open project, loaded by the first mode that needs it; null until then and after
		/// another project is opened.
		/// </summary>
		public static Project Project { get; set; }

		public static IFontsService FontsService { get; } = new FontsService(Path.Combine(Utils.CurrentProjectDir, "Fonts"));

		public static global::HonestSign.HonestSign HonestSign { get; } = new global::HonestSign.HonestSign();

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
