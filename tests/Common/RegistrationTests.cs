/*
 * Exercises the packing logic on the sample project: label formulas evaluated through a Resolver,
 * the Registrator's counts and weights as portions, boxes and pallets are registered and
 * cancelled, the journal file, the saved state and the work-status totals. Each test loads its own
 * copy through LoadSample, which also selects the first product so that FIELD formulas have a row
 * to read.
 */
using System.Data;
using System.IO;
using System.Linq;
using Common;
using Common.Fonts;
using Common.Formula;
using Common.Labels;
using Xunit;

namespace SimplePacking.Tests.Common
{
	public class RegistrationTests
	{
		internal static Project LoadSample()
		{
			var project = new Project();
			project.Load(Paths.SampleProject, new FontsService(Path.GetDirectoryName(Paths.SampleProject)));
			project.SelectedProduct = project.DataSet.Tables["Products"].Rows[0];
			return project;
		}

		/// <summary>
		/// A resolver of the project answers the label formulas, as the modes set it up.
		/// </summary>
		internal static Resolver UseResolver(Project project)
		{
			// Functions keeps its resolvers statically, so the one set here answers every later
			// Evaluate until another test sets its own.
			var resolver = new Resolver(project);
			Functions.SetFieldResolver(resolver);
			Functions.SetVariableResolver(resolver);
			Functions.SetWeightResolver(resolver);
			Functions.SetCRPTResolver(resolver);
			return resolver;
		}

		[Fact]
		public void PortionLabelEvaluatesAndBadFormulasAreRefused()
		{
			var project = LoadSample();
			var resolver = UseResolver(project);
			resolver.SetWeight(1.25m);
			new Registrator(project).RegisterPortion(1.25m);

			var items = project.Templates[0].LabelTemplate2024s.Single(l => l.IsPortionTemplate).Items;
			var texts = items.OfType<TextBoxLabel>().ToList();
			Assert.Equal(new[] { "Говядина охлаждённая", "Вес нетто: 1.250 кг", "Партия: 1" }, texts.Select(t => Functions.Evaluate(t.Formula)));
			Assert.Equal("0104600000000011215MEAT0001", items.OfType<BarcodeLabel>().Single().Value);
			texts[0].Formula += " + ' ДЕМО'";
			Assert.Equal("Говядина охлаждённая ДЕМО", Functions.Evaluate(texts[0].Formula));

			// Each is refused in turn: an unknown function, a string with no closing quote, and a
			// variable the project lacks.
			foreach (var formula in new[] { "FOO()", "'Партия: ", "VAR('Нет')" })
				Assert.Throws<FormulaException>(() => Functions.Evaluate(formula));
			project.SelectedProduct = null;
			Assert.Throws<FormulaException>(() => Functions.Evaluate("FIELD('Products', 'Name')"));
		}

		[Fact]
		public void RegistratorCountsAndCancelsEachItsOwnItem()
		{
			var project = LoadSample();
			var containers = project.DataSet.Tables["Containers"].Rows; // 0.015, 0.350, 20 kg
			var counter = project.RuntimeProductCounters[1].Single();
			var registrator = new Registrator(project);
			(int, int, decimal, decimal, decimal) State() =>
				(registrator.PortionCount, registrator.BoxCount, counter.Value, registrator.BoxGrossWeight, registrator.PalletGrossWeight);

			// With the 0.015 kg container, portions of 1 and 2 kg (the 5 kg one cancelled) give 3
			// kg net and 3 + 2 × 0.015 = 3.03 kg gross. The counter ends at 2, so the cancel took
			// back its step.
			project.SelectedTara = containers[0];
			registrator.RegisterPortion(1m);
			registrator.Cancel(registrator.RegisterPortion(5m));
			registrator.RegisterPortion(2m);
			Assert.Equal((2, 0, 2m, 3.03m, 3.03m), State());
			Assert.Equal((3m, 3m), (registrator.BoxNetWeight, registrator.PalletNetWeight));

			project.SelectedTara = containers[1];
			// A box cancelled before its commit is still committed. The commit moves both portions
			// into the box and adds its 0.35 kg, giving a pallet gross of 3.03 + 0.35 = 3.38.
			// Cancelling the box afterwards brings the portions back.
			var box = registrator.BeginCloseBox();
			registrator.Cancel(box);
			registrator.CommitCloseBox(box);
			Assert.Equal((0, 1, 2m, 0m, 3.38m), State());
			registrator.Cancel(box);
			Assert.Equal((2, 0, 2m, 3.03m, 3.03m), State());
			registrator.CommitCloseBox(registrator.BeginCloseBox());

			project.SelectedTara = containers[2];
			// The 20 kg pallet takes the box into the totals: 3.38 + 20 = 23.38 kg gross and 3 kg
			// net. Cancelling the pallet restores its one box and drops the total gross back to
			// 3.38.
			var pallet = registrator.BeginClosePallet();
			registrator.CommitCloseContainter(pallet);
			Assert.Equal((0, 0, 2m, 0m, 0m), State());
			Assert.Equal((2, 3m, 23.38m, 0m), (registrator.TotalPortionCount, registrator.TotalNetWeight, registrator.TotalGrossWeight, registrator.PalletNetWeight));
			registrator.Cancel(pallet);
			Assert.Equal((0, 1, 2m, 0m, 3.38m), State());
			Assert.Equal((3m, 3.38m), (registrator.PalletNetWeight, registrator.TotalGrossWeight));
		}

		[Fact]
		public void JournalWriterAppendsALinePerRecordUntilDisposed()
		{
			var project = LoadSample();
			project.SelectedOperator = project.DataSet.Tables["Operators"].Rows[1];
			// The file is deleted first so the line count covers only this run. The record added
			// after the writer is disposed must not reach the file, which leaves a first line
			// followed by the two records.
			var file = Path.Combine(Path.GetTempPath(), "commonlogic-journal.csv");
			File.Delete(file);
			var journal = new Journal(project);
			using (new JournalWriter(file, journal))
			{
				journal.AddRecord(JournalRecordStatus.Printed);
				journal.AddRecord(JournalRecordStatus.BoxClosed);
			}
			journal.AddRecord(JournalRecordStatus.PalletClosed);

			var lines = File.ReadAllLines(file);
			File.Delete(file);
			Assert.Equal(3, lines.Length);
			Assert.EndsWith(";Printed;1;Говядина охлаждённая;Петрова А. С.", lines[1]);
			Assert.Contains(";BoxClosed;", lines[2]);
		}

		[Fact]
		public void StateSaverBringsCountersAndOperatorIntoAFreshProject()
		{
			var project = LoadSample();
			project.RuntimeProductCounters[1][0].Value = 7;
			project.SelectedOperator = project.DataSet.Tables["Operators"].Rows[1];
			new StateSaver(project, StateSaverMode.Single).SaveState();
			try
			{
				var fresh = LoadSample();
				new StateSaver(fresh, StateSaverMode.Single).LoadState();
				Assert.Equal((7m, 2), (fresh.RuntimeProductCounters[1][0].Value, (int)fresh.SelectedOperator["Id"]));
			}
			finally
			{
				// GetFileName gives the same file for every Single-mode run, so the file is
				// removed even when the check fails.
				File.Delete(StateSaver.GetFileName(StateSaverMode.Single));
			}
		}

		[Fact]
		public void WorkStatusKeepsItsTotalsInAFile()
		{
			var project = LoadSample();
			var registrator = new Registrator(project);
			var status = new WorkStatus(project);
			status.Add(registrator.RegisterPortion(1.5m));
			var last = registrator.RegisterPortion(2m);
			status.Add(last);
			status.Add(registrator.BeginCloseBox());
			// Removing the 2 kg portion leaves one 1.5 kg portion and the closed box in the
			// totals.
			status.Remove(last);

			var file = Path.Combine(Path.GetTempPath(), "commonlogic-workstatus.xml");
			status.Save(file);
			var loaded = new WorkStatus(project);
			loaded.Load(file);
			File.Delete(file);
			// Loading from the deleted file keeps the totals already loaded.
			loaded.Load(file);
			var item = loaded.Items.Single();
			Assert.Equal(("Говядина охлаждённая", 1, 1.5m, 1, 0), (item.Product, item.Portions, item.NetWeight, item.Boxes, item.Pallets));
			Assert.Equal(status.Started, loaded.Started);
		}
	}
}
