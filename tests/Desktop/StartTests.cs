/*
 * Checks desktop start-up: the settings singleton saving to and reloading from its XML file, the
 * package extractor's unpacking, progress reports and refusal of a path outside its folder, and
 * loading of the prepared sample project. Settings are reloaded by nulling the private static
 * field mS_Settings by reflection, so the next Instance access reads the file again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ionic.Zip;
using SimplePackingDesktop;
using SimplePackingDesktop.Data;
using Xunit;

namespace SimplePacking.Tests.Desktop
{
	public class StartTests
	{
		[Fact]
		public void SettingsAreWrittenToTheirFileAndReadBack()
		{
			File.Delete(Path.Combine(Utils.SPDDir, "sp_settings.xml"));
			// With the file deleted and the cached instance cleared, Instance starts from its
			// defaults.
			typeof(Settings).GetField("mS_Settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Assert.True(Settings.Instance.IsPrintPortionLabel);
			Settings.Instance.IsPrintPortionLabel = false;
			Settings.Instance.MinStableWeight = 0.25m;
			Settings.Instance.WeightProcessor = Settings.WeightProcessors.LessThanMinimum;
			// No explicit save follows; the reload below finds these values only if the setters
			// wrote the file.
			Assert.Equal(Path.Combine(Utils.SPDDir, "log.csv"), Settings.Instance.MagazinFileName);

			typeof(Settings).GetField("mS_Settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Assert.False(Settings.Instance.IsPrintPortionLabel);
			Assert.Equal(0.25m, Settings.Instance.MinStableWeight);
			Assert.Equal(Settings.WeightProcessors.LessThanMinimum, Settings.Instance.WeightProcessor);
			Assert.Contains("<MagazinFileName>", File.ReadAllText(Path.Combine(Utils.SPDDir, "sp_settings.xml")));
		}

		/// <summary>
		/// Builds a zip in the temp folder from name-and-bytes entries and returns the zip's path.
		/// </summary>
		private static string Package(string name, params (string Entry, byte[] Data)[] entries)
		{
			var spb = Path.Combine(Path.GetTempPath(), name);
			using (var zip = new ZipFile())
			{
				foreach (var (entry, data) in entries)
					zip.AddEntry(entry, data);
				zip.Save(spb);
			}
			return spb;
		}

		[Fact]
		public void ExtractorUnpacksThePackageAndRefusesAPathOutOfItsFolder()
		{
			var progress = new List<int>();
			// The font entry sits in a subfolder, so extraction must also create Fonts under the
			// project folder.
			var extractor = new Extractor(Package("fonts.spb", ("project.xml", File.ReadAllBytes(Paths.SampleProject)), ("Fonts/label.ttf", new byte[100000])));
			extractor.Progress += (s, e) => progress.Add(e.Progress);
			extractor.Extract();
			Assert.True(File.Exists(Path.Combine(Utils.CurrentProjectDir, "project.xml")));
			Assert.Equal(100000, new FileInfo(Path.Combine(Utils.CurrentProjectDir, "Fonts", "label.ttf")).Length);
			Assert.Equal(100, progress.Last());
			Assert.All(progress, p => Assert.InRange(p, 0, 100));
			// CheckLicense reports false for this package, which holds only the project and a
			// font.
			Assert.False(Extractor.CheckLicense());

			// An entry named ../evil.txt would land beside the project folder, so Extract must
			// throw and leave no such file there.
			Assert.Throws<ExtractException>(() => new Extractor(Package("evil.spb", ("../evil.txt", new byte[1]))).Extract());
			Assert.False(File.Exists(Path.Combine(Utils.SPDDir, "evil.txt")));
		}

		[Fact]
		public void LoadProjectGivesTheSampleProject()
		{
			var project = Utils.LoadProject(DesktopFixture.PrepareProject());
			Assert.Equal("Пример: мясо и рыба", project.Name);
			Assert.Equal(3, project.DataSet.Tables["Products"].Rows.Count);
			Assert.Equal(new[] { "Мясной", "Рыбный" }, project.Templates.Select(t => t.Name));
		}
	}
}
