// Stand-in for DevExpress: the layout types that fields are declared with; they lay nothing out.
using System.Windows.Forms;

namespace DevExpress.XtraLayout
{
    public class LayoutControl : Control
    {
    }

    public class LayoutControlGroup
    {
    }

    public class LayoutControlItem
    {
        public string Text { get; set; }
    }

    public class EmptySpaceItem
    {
    }
}
