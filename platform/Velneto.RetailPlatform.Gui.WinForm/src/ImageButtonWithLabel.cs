using System.Drawing;
using System.Windows.Forms;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A toggle button whose image takes only ButtonSize and whose text stands beside it as
    /// TextImageRelation says (e.g. a radio or check image with its caption). A click flips
    /// Checked only when ButtonClickTogglesHighlight is true.
    /// </summary>
    public class ImageButtonWithLabel : ImageToggleButton
    {
        /// <summary>
        /// This size is the upper limit; OnPaint shrinks it to fit the padded client area.
        /// </summary>
        private Size m_buttonSize = new Size(40, 40);

        /// <summary>The size the image is drawn at.</summary>
        public Size ButtonSize
        {
            get { return m_buttonSize; }
            set { m_buttonSize = value; Invalidate(); }
        }

        public bool ButtonClickTogglesHighlight { get; set; }

        protected override bool ClickToggles
        {
            get { return ButtonClickTogglesHighlight; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The client area less the padding. It can have a negative size if the padding is
            // larger than the control.
            Rectangle area = new Rectangle(Padding.Left, Padding.Top,
                ClientSize.Width - Padding.Horizontal, ClientSize.Height - Padding.Vertical);
            // The image is never drawn larger than ButtonSize or the area. Each side is capped
            // separately, so the aspect ratio is not kept.
            Size image = new Size(System.Math.Min(m_buttonSize.Width, area.Width), System.Math.Min(m_buttonSize.Height, area.Height));
            Rectangle imageArea;
            Rectangle textArea;
            switch (TextImageRelation)
            {
                case TextImageRelation.ImageAboveText:
                    // Centred across the area: in an area 100 wide with a 40-wide image, the image
                    // starts 30 pixels in.
                    imageArea = new Rectangle(area.X + (area.Width - image.Width) / 2, area.Y, image.Width, image.Height);
                    // The text takes what is left below the image, after a gap of TextMargin.
                    textArea = Rectangle.FromLTRB(area.Left, imageArea.Bottom + TextMargin, area.Right, area.Bottom);
                    break;
                case TextImageRelation.TextAboveImage:
                    imageArea = new Rectangle(area.X + (area.Width - image.Width) / 2, area.Bottom - image.Height, image.Width, image.Height);
                    textArea = Rectangle.FromLTRB(area.Left, area.Top, area.Right, imageArea.Top - TextMargin);
                    break;
                case TextImageRelation.TextBeforeImage:
                    imageArea = new Rectangle(area.Right - image.Width, area.Y + (area.Height - image.Height) / 2, image.Width, image.Height);
                    textArea = Rectangle.FromLTRB(area.Left, area.Top, imageArea.Left - TextMargin, area.Bottom);
                    break;
                case TextImageRelation.ImageBeforeText:
                    imageArea = new Rectangle(area.X, area.Y + (area.Height - image.Height) / 2, image.Width, image.Height);
                    textArea = Rectangle.FromLTRB(imageArea.Right + TextMargin, area.Top, area.Right, area.Bottom);
                    break;
                // Overlay and any other value: the image is placed by ImageAlign and the text
                // covers the whole area.
                default:
                    imageArea = Align(area, image, ImageAlign);
                    textArea = area;
                    break;
            }
            Image current = CurrentImage;
            // Without an image, only the text is drawn.
            if (current != null)
                e.Graphics.DrawImage(current, imageArea);
            PaintText(e.Graphics, textArea);
        }

        /// <summary>A rectangle of the size placed in the area by the alignment.</summary>
        private static Rectangle Align(Rectangle area, Size size, ContentAlignment alignment)
        {
            int x = area.X;
            int y = area.Y;
            // Each ContentAlignment value is a single bit, so these masks test the column and the
            // row. Left and Top leave x and y at the area's corner.
            if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                x += (area.Width - size.Width) / 2;
            else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
                x += area.Width - size.Width;
            if ((alignment & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                y += (area.Height - size.Height) / 2;
            else if ((alignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
                y += area.Height - size.Height;
            return new Rectangle(new Point(x, y), size);
        }
    }
}
