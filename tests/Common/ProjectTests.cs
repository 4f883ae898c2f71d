/*
 * Checks that a project survives a save and a reload. The sample is saved to bytes, written to a
 * temporary file, loaded into a new Project and saved again, and the two saves must match byte for
 * byte. Spot checks then cover the loaded name, tables, settings, variables, counters and a
 * barcode formula.
 */
using System.IO;
using System.Linq;
using Common;
using Common.Fonts;
using Common.Labels;
using Xunit;

namespace SimplePacking.Tests.Common
{
	public class ProjectTests
	{
		/// <summary>
		/// Saving into memory gives a byte array that a later save can be compared with.
		/// </summary>
		private static byte[] Save(Project project)
		{
			using (var stream = new MemoryStream())
			{
				project.SaveToStream(stream);
				return stream.ToArray();
			}
		}

		[Fact]
		public void SampleLoadsSavesAndLoadsAgainAsItWas()
		{
			var project = RegistrationTests.LoadSample();
			var saved = Save(project);
			var file = Path.GetTempFileName();
			File.WriteAllBytes(file, saved);
			var again = new Project();
			again.Load(file, new FontsService(Path.GetTempPath()));

			// A second save equal to the first shows that loading keeps everything that saving
			// writes.
			Assert.Equal(saved, Save(again));
			Assert.Equal("Пример: мясо и рыба", again.Name);
			Assert.Equal(3, (int)again.DataSet.Tables["Products"].Rows[2]["Id"]);
			Assert.Equal(0.35m, again.DataSet.Tables["Containers"].Rows[1]["Weight"]);
			Assert.True(again.ProjectSettings.BoxEnabled && again.ProjectSettings.ContainerEnabled && again.ProjectSettings.OperatorEnabled);
			Assert.Equal(("Партия", "1", VariableScope.LaunchOnce), again.PortionVariables.Select(v => (v.Name, v.Value, v.Scope)).Single());
			Assert.Equal(("Сорт", "высший", VariableScope.LaunchOnce), again.NomenclatureVariables.Select(v => (v.Name, v.Value, v.Scope)).Single());
			Assert.Equal(0m, again.RuntimeProductCounters[1].Single(c => c.Name == Resolver.MarkingCounterName).Value);
			// Product 3's counters are still null after the reload.
			Assert.Null(again.RuntimeProductCounters[3]);
			Assert.Equal("CRPTGET()", again.Templates[0].LabelTemplate2024s[0].Items.OfType<BarcodeLabel>().Single().Formula);
		}
	}
}
