using System;
using System.IO;
using Common;
using SimplePackingDesktop.Data;

namespace SimplePackingDesktop
{
	public static class Utils
	{
		/// <summary>
		/// The program's folder for its settings, logs and the open project.
		/// </summary>
		public static string SPDDir => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SPD");

		/// <summary>
		/// Where the open project's package is unpacked; emptied at every load.
		/// </summary>
		public static string CurrentProjectDir => Path.Combine(SPDDir, "CurrentProject");

		public static Project LoadProject(string spbPath)
		{
			new Extractor(spbPath).Extract();
			return ProjectLoader.LoadProject();
		}

		/// <summary>
		/// This computer's id, from which its licence code is made.
		/// </summary>
		public static string GetUid() => Environment.MachineName;
	}
}
