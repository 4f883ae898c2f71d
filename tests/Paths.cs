using System;
using System.IO;

namespace SimplePacking.Tests
{
	internal static class Paths
	{
		/// <summary>
		/// The checkout's root, the folder of SimplePacking.sln above the test assembly.
		/// </summary>
		public static string Root { get; } = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

		public static string SampleProject => Path.Combine(Root, "examples", "sample", "project.xml");

		private static string FindRoot(string directory) =>
			File.Exists(Path.Combine(directory, "SimplePacking.sln")) ? directory : FindRoot(Path.GetDirectoryName(directory.TrimEnd(Path.DirectorySeparatorChar)));
	}
}
