using BSLabelDesigner;

using Common;
using Common.Fonts;
using Common.Formula;

using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LabelDesigner
{
    /// <summary>
    /// Shows the portion label of the project's first template in the label designer, with its
    /// properties beside it: LabelDesigner.exe [project.xml]. The project defaults to the sample
    /// copied beside the program.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string projectPath = Path.GetFullPath(args.Length > 0
                ? args[0]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "project.xml"));

            var fonts = new FontsService(Path.Combine(Path.GetDirectoryName(projectPath), "Fonts"));
            fonts.Refresh();
            var project = new Project();
            project.Load(projectPath, fonts);

            // The label's formulas read the selected rows, so the first product, operator and the
            // product's portion tare are chosen.
            var tables = project.DataSet.Tables;
            project.SelectedProduct = tables["Products"].Rows[0];
            project.SelectedOperator = tables["Operators"].Rows[0];
            project.SelectedTara = tables["Containers"].Select("Id = " + project.SelectedProduct["IdContainerPortion"]).First();
            var resolver = new Resolver(project);
            Functions.SetFieldResolver(resolver);
            Functions.SetVariableResolver(resolver);
            Functions.SetWeightResolver(resolver);
            Functions.SetCRPTResolver(resolver);
            // One registered portion numbers the marking code that CRPTGET gives.
            resolver.SetWeight(0.5m);
            new Registrator(project).RegisterPortion(0.5m);

            var editor = new BSLabelEditorControl
            {
                Dock = DockStyle.Fill,
                LabelTemplate = project.Templates[0].LabelTemplate2024s.First(l => l.IsPortionTemplate)
            };
            var properties = new CommonProperties(editor, project);
            // The page is the template's size: show the label again when a property changes it.
            properties.PropertyChanged += (s, e) => editor.LabelTemplate = editor.LabelTemplate;

            var form = new Form { Text = "Редактор этикетки — " + project.Name, Width = 1000, Height = 600 };
            form.Controls.Add(editor);
            form.Controls.Add(new PropertyGrid { Dock = DockStyle.Right, Width = 320, SelectedObject = properties });
            Application.Run(form);
        }
    }
}
