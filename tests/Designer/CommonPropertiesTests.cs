/*
 * Drives the label editor's common properties on sample label templates and checks what reaches
 * the items, the project's label sizes and the diagram: quarter and half turns, grid size and
 * zoom. Open loads the sample, puts the named template into a BSLabelEditorControl and builds
 * CommonProperties over that editor and project.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using BSLabelDesigner;
using Common;
using Common.Fonts;
using Common.Labels;
using DevExpress.XtraDiagram;
using Xunit;
using static BSLabelDesigner.CommonProperties;

namespace SimplePacking.Tests.Designer
{
	public class CommonPropertiesTests
	{
		private static (Project, BSLabelEditorControl, CommonProperties) Open(string label)
		{
			var project = new Project();
			project.Load(Paths.SampleProject, new FontsService(Path.GetDirectoryName(Paths.SampleProject)));
			var editor = new BSLabelEditorControl { LabelTemplate = project.Templates[0].LabelTemplate2024s.Single(l => l.Name == label) };
			return (project, editor, new CommonProperties(editor, project));
		}

		/// <summary>
		/// Centres are rounded to two places so that floating-point error from a rotation does not
		/// fail the comparison.
		/// </summary>
		private static (double X, double Y) Centre(DiagramItem item) => (Math.Round(item.Position.X + item.Width / 2, 2), Math.Round(item.Position.Y + item.Height / 2, 2));

		[Fact]
		public void QuarterTurnRotatesTheItemsAboutTheirCentreAndSwapsTheLabelSize() => UiThread.Run(() =>
		{
			var (project, editor, properties) = Open("portion");
			var items = editor.LabelTemplate.Items;
			// Each expected centre is turned a quarter about the centre of all the items' bounds:
			// a centre 10 to the right of it, at (cx + 10, cy), ends 10 above it, at (cx, cy −
			// 10).
			double cx = (items.Min(i => i.Position.X) + items.Max(i => i.Position.X + i.Width)) / 2, cy = (items.Min(i => i.Position.Y) + items.Max(i => i.Position.Y + i.Height)) / 2;
			var expected = items.Select(Centre).Select(c => (Math.Round(cx + c.Y - cy, 2), Math.Round(cy - (c.X - cx), 2))).ToList();

			properties.Angle = AngleEnum.a90;

			Assert.Equal(expected, items.Select(Centre));
			Assert.All(items, i => Assert.Equal(270, i.Angle));
			// The 58 by 40 portion label becomes 40 by 58 in the settings, in the properties and
			// in the page size.
			Assert.Equal((40, 58), (project.ProjectSettings.Width, project.ProjectSettings.Height));
			Assert.Equal((40, 58), (properties.LabelWidth, properties.LabelHeight));
			Assert.Equal(new SizeF(40, 58), editor.DiagramControl.OptionsView.PageSize);
			Assert.Equal(AngleEnum.a0, properties.Angle);
		});

		[Fact]
		public void HalfTurnSwapsNothingAndQuarterTurnsSwapTheSizeOfTheLabelsKind() => UiThread.Run(() =>
		{
			var (project, editor, properties) = Open("portion");
			var s = project.ProjectSettings;
			properties.Angle = AngleEnum.a180;
			Assert.All(editor.LabelTemplate.Items, i => Assert.Equal(180, i.Angle));

			editor.LabelTemplate = project.Templates[0].LabelTemplate2024s.Single(l => l.IsBoxTemplate);
			properties.Angle = AngleEnum.a_90;
			editor.LabelTemplate = project.Templates[0].LabelTemplate2024s.Single(l => l.Name == "container");
			properties.Angle = AngleEnum.a270;

			// The half turn left the portion size at 58 by 40. The box template's −90 turn set 70
			// by 100, and the container template's 270 turn set the pallet size, which the page
			// then takes.
			Assert.Equal((58, 40, 70, 100, 150, 100), (s.Width, s.Height, s.BoxLabelWidth, s.BoxLabelHeight, s.PalletLabelWidth, s.PalletLabelHeight));
			Assert.Equal(new SizeF(150, 100), editor.DiagramControl.OptionsView.PageSize);
		});

		[Fact]
		public void GridSizeAndZoomReachTheDiagram() => UiThread.Run(() =>
		{
			var (_, editor, properties) = Open("portion");
			var view = editor.DiagramControl.OptionsView;
			var mm = Utils.GetDelta();
			Assert.Equal(mm, view.GridSize);

			properties.GridSize = GridSizeEnum.FiveMM;
			properties.ZoomFactor = ZoomFactorEnum.p150;

			// Five millimetres is five times the one-millimetre size from GetDelta, which is also
			// the grid's starting size.
			Assert.Equal(new SizeF(5 * mm.Width, 5 * mm.Height), view.GridSize);
			Assert.Equal(1.5f, view.ZoomFactor);
		});

	}
}
