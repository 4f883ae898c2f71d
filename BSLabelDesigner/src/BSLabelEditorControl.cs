using System.Drawing;
using System.Windows.Forms;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;

namespace BSLabelDesigner
{
    /// <summary>
    /// Shows a label on a diagram. The diagram holds the template's own items, so what is done to
    /// them in the diagram is done to the template.
    /// </summary>
    public class BSLabelEditorControl : UserControl
    {
        private Common.Label.LabelTemplate2024 m_labelTemplate;

        public BSLabelEditorControl()
        {
            DiagramControl = new DiagramControl { Dock = DockStyle.Fill };
            DiagramControl.OptionsView.MeasureUnit = MeasureUnits.Millimeters;
            Controls.Add(DiagramControl);
        }

        public DiagramControl DiagramControl { get; }

        public Common.Label.LabelTemplate2024 LabelTemplate
        {
            get => m_labelTemplate;
            set
            {
                m_labelTemplate = value;
                DiagramControl.OptionsView.PageSize = new SizeF(value.Width, value.Height);
                DiagramControl.Items.Clear();
                foreach (var item in value.Items)
                {
                    DiagramControl.Items.Add(item);
                }
            }
        }
    }
}
