// Stand-in for DevExpress: control appearance and the drawing cache handed to custom-draw events.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class AppearanceObject
    {
        private readonly Control m_owner;

        internal AppearanceObject(Control owner)
        {
            m_owner = owner;
        }

        public Font Font
        {
            get => m_owner.Font;
            set => m_owner.Font = value;
        }

        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }
}

namespace DevExpress.Utils.Drawing
{
    public class GraphicsCache
    {
        private readonly Graphics m_graphics;
        private readonly RectangleF m_bounds;

        internal GraphicsCache(Graphics graphics, RectangleF bounds)
        {
            m_graphics = graphics;
            m_bounds = bounds;
        }

        /// <summary>Fills the area being drawn (the diagram's page) with the colour.</summary>
        public void Clear(Color color)
        {
            using var brush = new SolidBrush(color);
            m_graphics.FillRectangle(brush, m_bounds);
        }
    }
}
