// Stand-in for DevExpress: the diagram actions that zoom and rotate items about their common centre.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraDiagram;

namespace DevExpress.Diagram.Core.Native
{
    public readonly struct RotatedDiagramBounds
    {
        public RotatedDiagramBounds(RectangleF bounds, double angle)
        {
            Bounds = bounds;
            Angle = angle;
        }

        /// <summary>The unrotated bounds; the item is turned by Angle about their centre.</summary>
        public RectangleF Bounds { get; }

        public double Angle { get; }

        /// <summary>The axis-aligned box around the rotated bounds.</summary>
        internal RectangleF GetEnclosingBox()
        {
            double a = Angle * Math.PI / 180, cos = Math.Abs(Math.Cos(a)), sin = Math.Abs(Math.Sin(a));
            float w = (float)(Bounds.Width * cos + Bounds.Height * sin), h = (float)(Bounds.Width * sin + Bounds.Height * cos);
            float cx = Bounds.X + Bounds.Width / 2, cy = Bounds.Y + Bounds.Height / 2;
            return new RectangleF(cx - w / 2, cy - h / 2, w, h);
        }
    }

    public static class DiagramItemExtensions
    {
        public static RotatedDiagramBounds RotatedDiagramBounds(this DiagramItem item)
            => new RotatedDiagramBounds(new RectangleF(item.Position.X, item.Position.Y, item.Width, item.Height), item.Angle);
    }

    public static class ZoomActions
    {
        public static void SetZoom(DiagramControl diagram, float zoom) => diagram.OptionsView.ZoomFactor = zoom;
    }

    public static class MathHelper
    {
        /// <summary>The centre of the union of the rotated items' boxes (the angle to come does not move it).</summary>
        public static PointF GetRotationCenter(IEnumerable<RotatedDiagramBounds> bounds, double angle)
        {
            var boxes = bounds.Select(b => b.GetEnclosingBox()).ToList();
            if (boxes.Count == 0)
                return PointF.Empty;
            var union = boxes.Aggregate(RectangleF.Union);
            return new PointF(union.X + union.Width / 2, union.Y + union.Height / 2);
        }
    }

    public static class SelectionActions
    {
        /// <summary>The stand-in has no selection: runs the action and repaints.</summary>
        public static void ExecuteWithSelectionRestore(DiagramControl diagram, Action<object> action)
        {
            action(null);
            diagram.Invalidate();
        }
    }

    public static class DiagramControlRotationActions
    {
        /// <summary>
        /// Turns each item's centre about <paramref name="center"/> by <paramref name="angle"/> degrees
        /// (clockwise on screen) and adds the angle to the item's own.
        /// </summary>
        public static void RotateItems(DiagramControl diagram, IEnumerable<IDiagramItem> items, double angle, ItemsActionSource source, PointF center)
        {
            double a = angle * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
            foreach (var item in items.OfType<DiagramItem>().ToList())
            {
                double dx = item.Position.X + item.Width / 2 - center.X, dy = item.Position.Y + item.Height / 2 - center.Y;
                double cx = center.X + dx * cos - dy * sin, cy = center.Y + dx * sin + dy * cos;
                item.Position = new PointF((float)(cx - item.Width / 2), (float)(cy - item.Height / 2));
                item.Angle = ((item.Angle + angle) % 360 + 360) % 360;
            }
            diagram.Invalidate();
        }
    }
}
