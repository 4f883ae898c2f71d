// Stand-in for DevExpress: an SVG image that a resx can hold and that draws as a blank placeholder.
using System.Drawing;
using System.IO;

namespace DevExpress.Utils.Svg
{
    public class SvgImage
    {
        /// <summary>The SVG text is not read: the stand-in renders no SVG.</summary>
        public SvgImage(Stream stream)
        {
        }

        /// <summary>A transparent bitmap of the given size, shown where the SVG would be.</summary>
        internal Bitmap Render(Size size)
        {
            return new Bitmap(System.Math.Max(1, size.Width), System.Math.Max(1, size.Height));
        }
    }
}
