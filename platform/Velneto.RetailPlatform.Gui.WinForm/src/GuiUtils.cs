using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// Drawing helpers shared by the kiosk controls: what lies behind a transparent control,
    /// progress bar colours, images and texts by database key.
    /// </summary>
    public static class GuiUtils
    {
        private static readonly LoggingHelper s_log = new LoggingHelper("GuiUtils");

        /// <summary>
        /// A picture of what lies behind the control, the size of the control: its parent's
        /// background (and, through transparent parents, theirs), and when includeSiblings is
        /// true the pictures of the ITransparencyImageProvider siblings behind it. Null for a
        /// control without area.
        /// </summary>
        public static Image GetBackground(Control control, bool includeSiblings)
        {
            if (control == null || control.Width <= 0 || control.Height <= 0)
                return null;
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                PaintBehind(control, g, includeSiblings);
            }
            return bitmap;
        }

        /// <summary>Sets the colours of the bar's background and of its progress.</summary>
        public static void SetProgressBarColors(ProgressBar progressBar, Color background, Color foreground)
        {
            if (progressBar == null)
                return;
            progressBar.BackColor = background;
            progressBar.ForeColor = foreground;
        }

        /// <summary>
        /// Paints what lies behind the control into g, whose origin is the control's top left.
        /// </summary>
        internal static void PaintBehind(Control control, Graphics g, bool includeSiblings)
        {
            Control parent = control.Parent;
            if (parent == null)
                return;
            GraphicsState state = g.Save();
            try
            {
                // From here on g draws in the parent's client coordinates.
                g.TranslateTransform(-control.Left, -control.Top);
                g.IntersectClip(control.Bounds);
                PaintSurface(parent, g, includeSiblings);
                if (includeSiblings)
                {
                    // Index 0 is the front; the siblings behind the control have higher indices
                    // and are painted back to front.
                    int index = parent.Controls.GetChildIndex(control, false);
                    for (int i = parent.Controls.Count - 1; i > index && index >= 0; i--)
                    {
                        Control sibling = parent.Controls[i];
                        ITransparencyImageProvider provider = sibling as ITransparencyImageProvider;
                        if (provider == null || !sibling.Visible || !sibling.Bounds.IntersectsWith(control.Bounds))
                            continue;
                        DrawClipped(g, provider.Image, sibling.Bounds);
                    }
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>
        /// Paints a parent's own surface (g's origin is the parent's top left): what lies behind
        /// it when its back colour is transparent, else the colour; then its background image
        /// and, for an ITransparencyImageProvider, its picture.
        /// </summary>
        private static void PaintSurface(Control parent, Graphics g, bool includeSiblings)
        {
            Rectangle area = new Rectangle(Point.Empty, parent.ClientSize);
            if (parent.BackColor.A < 255 && parent.Parent != null)
            {
                PaintBehind(parent, g, includeSiblings);
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(255, parent.BackColor)))
                {
                    g.FillRectangle(brush, area);
                }
            }
            Image background = parent.BackgroundImage;
            if (background != null)
            {
                switch (parent.BackgroundImageLayout)
                {
                    case ImageLayout.Stretch:
                    case ImageLayout.Zoom:
                        g.DrawImage(background, area);
                        break;
                    case ImageLayout.Tile:
                        using (TextureBrush brush = new TextureBrush(background))
                        {
                            g.FillRectangle(brush, area);
                        }
                        break;
                    default:
                        g.DrawImage(background, 0, 0, background.Width, background.Height);
                        break;
                }
            }
            ITransparencyImageProvider provider = parent as ITransparencyImageProvider;
            if (provider != null)
                DrawClipped(g, provider.Image, area);
        }

        /// <summary>Draws the image unscaled at the area's top left, cut to the area.</summary>
        internal static void DrawClipped(Graphics g, Image image, Rectangle area)
        {
            if (image == null)
                return;
            int width = Math.Min(image.Width, area.Width);
            int height = Math.Min(image.Height, area.Height);
            if (width > 0 && height > 0)
                g.DrawImage(image, new Rectangle(area.X, area.Y, width, height), new Rectangle(0, 0, width, height), GraphicsUnit.Pixel);
        }

        /// <summary>The image of a database key; null for no key, blank when no file exists.</summary>
        internal static Image LoadBitmap(string databaseKey)
        {
            if (string.IsNullOrEmpty(databaseKey))
                return null;
            try
            {
                return MediaSupport.Instance.GetBitmap(databaseKey);
            }
            catch (Exception ex)
            {
                s_log.LogErr("Cannot load the image of key {0}: {1}", databaseKey, ex.Message);
                return null;
            }
        }

        /// <summary>The text of a database key (the key itself when it has no text).</summary>
        internal static string LoadText(string databaseKey)
        {
            return string.IsNullOrEmpty(databaseKey) ? string.Empty : MediaSupport.Instance.GetTextString(databaseKey);
        }

        /// <summary>The colour of a database key, or the given colour for no key.</summary>
        internal static Color LoadColor(string databaseKey, Color defaultColor)
        {
            return string.IsNullOrEmpty(databaseKey) ? defaultColor : MediaSupport.Instance.GetColor(databaseKey, defaultColor);
        }

        /// <summary>The font of a text category.</summary>
        internal static Font LoadFont(TextCategory category)
        {
            return MediaSupport.Instance.GetFontForCategory(category);
        }

        /// <summary>
        /// The text a control shows: its Text when it uses its own text or has a text key (whose
        /// text the key's setter put into Text), else none.
        /// </summary>
        internal static string ShownText(string text, string textDatabaseKey, bool useParentText)
        {
            return useParentText || !string.IsNullOrEmpty(textDatabaseKey) ? text : string.Empty;
        }

        /// <summary>
        /// Draws a text in the rectangle with the alignment, trimming and opacity of the kiosk
        /// text properties.
        /// </summary>
        internal static void DrawText(Graphics g, string text, Font font, Color color, byte opacity, Rectangle area,
            ContentAlignment alignment, StringTrimming trimming, bool wrap, bool showMnemonic)
        {
            if (string.IsNullOrEmpty(text) || area.Width <= 0 || area.Height <= 0)
                return;
            using (StringFormat format = new StringFormat())
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(opacity, color)))
            {
                format.Alignment = HorizontalPart(alignment);
                format.LineAlignment = VerticalPart(alignment);
                format.Trimming = trimming;
                format.HotkeyPrefix = showMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
                if (!wrap)
                    format.FormatFlags |= StringFormatFlags.NoWrap;
                g.DrawString(text, font, brush, area, format);
            }
        }

        private static StringAlignment HorizontalPart(ContentAlignment alignment)
        {
            if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                return StringAlignment.Center;
            if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
                return StringAlignment.Far;
            return StringAlignment.Near;
        }

        private static StringAlignment VerticalPart(ContentAlignment alignment)
        {
            if ((alignment & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                return StringAlignment.Center;
            if ((alignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
                return StringAlignment.Far;
            return StringAlignment.Near;
        }
    }
}
