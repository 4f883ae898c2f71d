// Stand-in for DevExpress: the XtraEditors controls, each built on the plain Windows Forms control.
using System.Collections;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl
    {
        public XtraUserControl()
        {
            Appearance = new AppearanceObject(this);
        }

        public AppearanceObject Appearance { get; }
    }

    public enum ImageLocation
    {
        Default,
        Top
    }

    public enum ImageAlignToText
    {
        None,
        TopCenter,
        RightCenter
    }

    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            Appearance = new AppearanceObject(this);
            ImageOptions = new SimpleButtonImageOptions(this);
        }

        public AppearanceObject Appearance { get; }

        public SimpleButtonImageOptions ImageOptions { get; }
    }

    /// <summary>Each change shows the image on the owner button and places it beside the text.</summary>
    public class SimpleButtonImageOptions
    {
        private readonly Button m_owner;
        private Image m_image;
        private SvgImage m_svgImage;
        private Size m_svgImageSize = new Size(32, 32);
        private ImageLocation m_location;
        private ImageAlignToText m_imageToTextAlignment;

        internal SimpleButtonImageOptions(Button owner)
        {
            m_owner = owner;
        }

        public Image Image
        {
            get => m_image;
            set { m_image = value; Apply(); }
        }

        public SvgImage SvgImage
        {
            get => m_svgImage;
            set { m_svgImage = value; Apply(); }
        }

        public Size SvgImageSize
        {
            get => m_svgImageSize;
            set { m_svgImageSize = value; Apply(); }
        }

        public ImageLocation Location
        {
            get => m_location;
            set { m_location = value; Apply(); }
        }

        public ImageAlignToText ImageToTextAlignment
        {
            get => m_imageToTextAlignment;
            set { m_imageToTextAlignment = value; Apply(); }
        }

        private void Apply()
        {
            m_owner.Image = m_image ?? m_svgImage?.Render(m_svgImageSize);
            m_owner.ImageAlign = ContentAlignment.MiddleCenter;
            m_owner.TextAlign = ContentAlignment.MiddleCenter;
            if (m_location == ImageLocation.Top || m_imageToTextAlignment == ImageAlignToText.TopCenter)
                m_owner.TextImageRelation = TextImageRelation.ImageAboveText;
            else if (m_imageToTextAlignment == ImageAlignToText.RightCenter)
                m_owner.TextImageRelation = TextImageRelation.TextBeforeImage;
            else
                m_owner.TextImageRelation = TextImageRelation.ImageBeforeText;
        }
    }

    public class LabelControl : Label
    {
    }

    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            // Only list items can be picked. A DevExpress ComboBoxEdit lets the user type free
            // text by default.
            DropDownStyle = ComboBoxStyle.DropDownList;
            Properties = new RepositoryItemComboBox(new ComboBoxItemCollection(Items));
        }

        public RepositoryItemComboBox Properties { get; }
    }

    public class CheckEdit : CheckBox
    {
    }

    public class GroupControl : GroupBox
    {
    }

    public class PanelControl : Panel
    {
    }

    public class SvgImageBox : PictureBox
    {
        private SvgImage m_svgImage;

        public SvgImageBox()
        {
            SizeMode = PictureBoxSizeMode.Zoom;
        }

        public SvgImage SvgImage
        {
            get => m_svgImage;
            set
            {
                m_svgImage = value;
                // The SVG is rendered once, at the current client size. Later resizes stretch that
                // bitmap instead of redrawing the vector image, as DevExpress does.
                Image = value?.Render(ClientSize);
            }
        }
    }

    public class SpinEdit : NumericUpDown
    {
        public SpinEdit()
        {
            // NumericUpDown keeps its default minimum of 0, so values are clamped to 0 through
            // 100000. A DevExpress SpinEdit whose limits are both 0 has no bounds.
            Maximum = 100000;
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemComboBox
    {
        internal RepositoryItemComboBox(ComboBoxItemCollection items)
        {
            Items = items;
        }

        public ComboBoxItemCollection Items { get; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>A view of the combo box's own items.</summary>
    public class ComboBoxItemCollection
    {
        private readonly ComboBox.ObjectCollection m_items;

        internal ComboBoxItemCollection(ComboBox.ObjectCollection items)
        {
            m_items = items;
        }

        public int Count => m_items.Count;

        public object this[int index]
        {
            get => m_items[index];
            set => m_items[index] = value;
        }

        public void Add(object item) => m_items.Add(item);

        public void AddRange(IEnumerable items) => m_items.AddRange(items.Cast<object>().ToArray());

        public void Clear() => m_items.Clear();
    }

    /// <summary>Shows one image of the list, scaled to fit with its aspect ratio kept.</summary>
    public class ImageSlider : Control
    {
        private int m_currentImageIndex;

        /// <summary>
        /// There are no navigation arrows; the image changes only when code sets CurrentImageIndex,
        /// while the DevExpress ImageSlider has buttons for this.
        /// </summary>
        public ImageSlider()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Images = new ImageCollection(this);
        }

        public Collection<Image> Images { get; }

        public int CurrentImageIndex
        {
            get => m_currentImageIndex;
            set { m_currentImageIndex = value; Invalidate(); }
        }

        public Image CurrentImage =>
            Images.Count == 0 ? null : Images[System.Math.Max(0, System.Math.Min(m_currentImageIndex, Images.Count - 1))];

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var image = CurrentImage;
            if (image == null || image.Width == 0 || image.Height == 0)
                return;
            float scale = System.Math.Min((float)ClientSize.Width / image.Width, (float)ClientSize.Height / image.Height);
            float w = image.Width * scale, h = image.Height * scale;
            e.Graphics.DrawImage(image, (ClientSize.Width - w) / 2, (ClientSize.Height - h) / 2, w, h);
        }

        private class ImageCollection : Collection<Image>
        {
            private readonly Control m_owner;

            public ImageCollection(Control owner)
            {
                m_owner = owner;
            }

            protected override void InsertItem(int index, Image item) { base.InsertItem(index, item); m_owner.Invalidate(); }
            protected override void SetItem(int index, Image item) { base.SetItem(index, item); m_owner.Invalidate(); }
            protected override void RemoveItem(int index) { base.RemoveItem(index); m_owner.Invalidate(); }
            protected override void ClearItems() { base.ClearItems(); m_owner.Invalidate(); }
        }
    }
}
