// Stand-in for DevExpress: a diagram control that holds shapes and draws them on a page; a plain renderer.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Diagram.Core;
using DevExpress.Utils.Drawing;

namespace DevExpress.Diagram.Core
{
    public interface IDiagramItem
    {
    }

    public enum MeasureUnits
    {
        Pixels,
        Inches,
        Millimeters
    }

    public enum PrintExportMode
    {
        Page,
        Content
    }

    public enum ItemsActionSource
    {
        Code
    }
}

namespace DevExpress.XtraDiagram
{
    /// <summary>
    /// Geometry is in diagram units: pixels at 96 DPI and zoom 1. Angle is in degrees, clockwise about the centre.
    /// </summary>
    public abstract class DiagramItem : IDiagramItem
    {
        public PointF Position { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public double Angle { get; set; }

        /// <summary>Draws the item on a graphics whose unit is one diagram unit, origin at the page's corner.</summary>
        public virtual void Draw(Graphics graphics)
        {
            var state = graphics.Save();
            float cx = Position.X + Width / 2, cy = Position.Y + Height / 2;
            graphics.TranslateTransform(cx, cy);
            graphics.RotateTransform((float)Angle);
            graphics.TranslateTransform(-cx, -cy);
            DrawContent(graphics, new RectangleF(Position.X, Position.Y, Width, Height));
            graphics.Restore(state);
        }

        /// <summary>Draws the unrotated item in its bounds; Draw has already applied the rotation.</summary>
        protected virtual void DrawContent(Graphics g, RectangleF bounds)
        {
        }
    }

    /// <summary>
    /// This stub draws only the text, in black, with no outline or fill. A DevExpress DiagramShape
    /// also draws its shape, a rectangle by default, with a border and background.
    /// </summary>
    public class DiagramShape : DiagramItem
    {
        public string Content { get; set; }

        public Font Font { get; set; } = new Font("Arial", 10f);

        protected virtual string GetDisplayText() => Content;

        /// <summary>Draws the text word-wrapped in the bounds, the font sized as on a 96 DPI screen.</summary>
        protected override void DrawContent(Graphics g, RectangleF bounds)
        {
            var text = GetDisplayText();
            if (string.IsNullOrEmpty(text) || Font == null)
                return;
            using var font = new Font(Font.FontFamily, Font.SizeInPoints * 96f / 72f, Font.Style, GraphicsUnit.Pixel);
            g.DrawString(text, font, Brushes.Black, bounds);
        }
    }

    public class DiagramItemCollection : Collection<DiagramItem>
    {
        private readonly Control m_owner;

        internal DiagramItemCollection(Control owner)
        {
            m_owner = owner;
        }

        protected override void InsertItem(int index, DiagramItem item) { base.InsertItem(index, item); m_owner.Invalidate(); }
        protected override void SetItem(int index, DiagramItem item) { base.SetItem(index, item); m_owner.Invalidate(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); m_owner.Invalidate(); }
        protected override void ClearItems() { base.ClearItems(); m_owner.Invalidate(); }
    }

    /// <summary>Every change repaints the diagram.</summary>
    public class DiagramOptionsView
    {
        private readonly Control m_owner;
        private SizeF m_pageSize = new SizeF(100, 100);
        private MeasureUnits m_measureUnit = MeasureUnits.Millimeters;
        private bool m_showGrid = true;
        private bool m_showRulers = true;
        private SizeF m_gridSize = new SizeF(10, 10);
        private float m_zoomFactor = 1f;

        internal DiagramOptionsView(Control owner)
        {
            m_owner = owner;
        }

        /// <summary>In MeasureUnit.</summary>
        public SizeF PageSize { get => m_pageSize; set => Set(ref m_pageSize, value); }

        public MeasureUnits MeasureUnit { get => m_measureUnit; set => Set(ref m_measureUnit, value); }

        public bool ShowGrid { get => m_showGrid; set => Set(ref m_showGrid, value); }

        public bool ShowRulers { get => m_showRulers; set => Set(ref m_showRulers, value); }

        /// <summary>In diagram units.</summary>
        public SizeF GridSize { get => m_gridSize; set => Set(ref m_gridSize, value); }

        public float ZoomFactor { get => m_zoomFactor; set => Set(ref m_zoomFactor, value); }

        private void Set<T>(ref T field, T value)
        {
            field = value;
            m_owner.Invalidate();
        }
    }

    public class DiagramOptionsExport
    {
        /// <summary>Kept, not used: the export is always the page.</summary>
        public PrintExportMode PrintExportMode { get; set; }

        public float ExportDPI { get; set; } = 96f;
    }

    public class CustomDrawBackgroundEventArgs : EventArgs
    {
        internal CustomDrawBackgroundEventArgs(Graphics graphics, RectangleF page)
        {
            Graphics = graphics;
            GraphicsCache = new GraphicsCache(graphics, page);
        }

        public Graphics Graphics { get; }

        public GraphicsCache GraphicsCache { get; }
    }

    /// <summary>
    /// Items cannot be selected, moved or edited with the mouse in this stub, whereas the
    /// DevExpress DiagramControl is an interactive designer.
    /// </summary>
    public class DiagramControl : Control
    {
        private const int RulerSize = 20;
        private const int PageMargin = 10;
        private const float UnitsPerMillimetre = 96f / 25.4f;

        public DiagramControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.AppWorkspace;
            Items = new DiagramItemCollection(this);
            OptionsView = new DiagramOptionsView(this);
        }

        public DiagramItemCollection Items { get; }

        public DiagramOptionsView OptionsView { get; }

        public DiagramOptionsExport OptionsExport { get; } = new DiagramOptionsExport();

        public event EventHandler<CustomDrawBackgroundEventArgs> CustomDrawBackground;

        /// <summary>The page at OptionsExport.ExportDPI; needs no handle.</summary>
        public Bitmap ExportToImage()
        {
            var page = PageSizeInUnits();
            float dpi = OptionsExport.ExportDPI > 0 ? OptionsExport.ExportDPI : 96f;
            float scale = dpi / 96f;
            var bitmap = new Bitmap(Math.Max(1, (int)Math.Round(page.Width * scale)), Math.Max(1, (int)Math.Round(page.Height * scale)));
            bitmap.SetResolution(dpi, dpi);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                g.ScaleTransform(scale, scale);
                DrawPage(g, page, 0f);
            }
            return bitmap;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            float zoom = OptionsView.ZoomFactor > 0 ? OptionsView.ZoomFactor : 1f;
            int origin = PageMargin + (OptionsView.ShowRulers ? RulerSize : 0);
            var page = PageSizeInUnits();
            var state = g.Save();
            g.TranslateTransform(origin, origin);
            g.ScaleTransform(zoom, zoom);
            DrawPage(g, page, OptionsView.ShowGrid ? 1f / zoom : 0f);
            using (var border = new Pen(Color.Gray, 1f / zoom))
                g.DrawRectangle(border, 0, 0, page.Width, page.Height);
            g.Restore(state);
            if (OptionsView.ShowRulers)
                DrawRulers(g, origin, zoom, page);
        }

        private SizeF PageSizeInUnits()
        {
            var size = OptionsView.PageSize;
            float k = OptionsView.MeasureUnit switch
            {
                MeasureUnits.Millimeters => UnitsPerMillimetre,
                MeasureUnits.Inches => 96f,
                _ => 1f,
            };
            return new SizeF(size.Width * k, size.Height * k);
        }

        /// <summary>Background, grid (when gridPenWidth > 0) and items, on a graphics already in diagram units.</summary>
        private void DrawPage(Graphics g, SizeF page, float gridPenWidth)
        {
            var bounds = new RectangleF(PointF.Empty, page);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillRectangle(Brushes.White, bounds);
            CustomDrawBackground?.Invoke(this, new CustomDrawBackgroundEventArgs(g, bounds));

            var step = OptionsView.GridSize;
            if (gridPenWidth > 0 && step.Width > 0 && step.Height > 0)
            {
                using var pen = new Pen(Color.Gainsboro, gridPenWidth);
                for (float x = step.Width; x < page.Width; x += step.Width)
                    g.DrawLine(pen, x, 0, x, page.Height);
                for (float y = step.Height; y < page.Height; y += step.Height)
                    g.DrawLine(pen, 0, y, page.Width, y);
            }

            foreach (var item in Items)
                item.Draw(g);
        }

        /// <summary>Strips along the top and left with a tick every millimetre and a number every 10.</summary>
        private void DrawRulers(Graphics g, int origin, float zoom, SizeF page)
        {
            // These rulers always count millimetres, whatever MeasureUnit is set to. In DevExpress
            // the rulers follow MeasureUnit.
            g.FillRectangle(SystemBrushes.Control, 0, 0, Width, RulerSize);
            g.FillRectangle(SystemBrushes.Control, 0, 0, RulerSize, Height);
            float mm = UnitsPerMillimetre * zoom;
            bool numbers = mm * 10 >= 20;
            using var font = new Font(FontFamily.GenericSansSerif, 7f);
            for (int i = 0; i * UnitsPerMillimetre <= Math.Max(page.Width, page.Height); i++)
            {
                bool major = i % 10 == 0;
                if (!major && mm < 3)
                    continue;
                float p = origin + i * mm, len = major ? RulerSize - 4 : i % 5 == 0 ? 8 : 4;
                if (i * UnitsPerMillimetre <= page.Width)
                {
                    g.DrawLine(Pens.Black, p, RulerSize, p, RulerSize - len);
                    if (major && numbers)
                        g.DrawString(i.ToString(), font, Brushes.Black, p + 1, 0);
                }
                if (i * UnitsPerMillimetre <= page.Height)
                {
                    g.DrawLine(Pens.Black, RulerSize, p, RulerSize - len, p);
                    if (major && numbers)
                        g.DrawString(i.ToString(), font, Brushes.Black, 0, p + 1);
                }
            }
        }
    }
}
