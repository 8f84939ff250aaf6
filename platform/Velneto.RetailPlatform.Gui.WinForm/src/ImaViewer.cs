using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// Shows a picture (PreRenderedImageSource) scaled to fit the viewer and centred, over what
    /// lies behind it. UnlockSize lets the viewer take the size of the fitted picture within the
    /// box it was given. Transparent controls in front of it show the picture through.
    /// </summary>
    public class ImaViewer : Control, ITransparencyImageProvider
    {
        private Image m_source;
        private Bitmap m_rendered;
        private Size m_box;
        private bool m_sizingSelf;

        public event EventHandler ImageChanged;

        public ImaViewer()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>The picture to show; the viewer does not dispose it.</summary>
        public Image PreRenderedImageSource
        {
            get { return m_source; }
            set
            {
                m_source = value;
                Render();
            }
        }

        /// <summary>The picture as the viewer shows it, the size of the viewer; null without a picture.</summary>
        public Image Image
        {
            get { return m_rendered; }
        }

        /// <summary>
        /// Resizes the viewer to the picture scaled to fit the box the viewer was last given
        /// (its size before any UnlockSize), keeping its top left corner.
        /// </summary>
        public void UnlockSize()
        {
            if (m_box.IsEmpty)
                m_box = Size;
            if (m_source == null)
                return;
            Size fitted = Fit(m_source.Size, m_box);
            m_sizingSelf = true;
            try
            {
                Size = fitted;
            }
            finally
            {
                m_sizingSelf = false;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (!m_sizingSelf)
                m_box = Size;
            base.OnSizeChanged(e);
            Render();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            GuiUtils.PaintBehind(this, e.Graphics, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_rendered != null)
                e.Graphics.DrawImage(m_rendered, 0, 0, m_rendered.Width, m_rendered.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_rendered != null)
            {
                m_rendered.Dispose();
                m_rendered = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>The largest size of the picture's proportions that fits the box.</summary>
        private static Size Fit(Size picture, Size box)
        {
            if (picture.Width <= 0 || picture.Height <= 0)
                return box;
            double scale = Math.Min((double)box.Width / picture.Width, (double)box.Height / picture.Height);
            return new Size(Math.Max(1, (int)Math.Round(picture.Width * scale)), Math.Max(1, (int)Math.Round(picture.Height * scale)));
        }

        private void Render()
        {
            Bitmap old = m_rendered;
            m_rendered = null;
            if (m_source != null && Width > 0 && Height > 0)
            {
                Size fitted = Fit(m_source.Size, Size);
                m_rendered = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(m_rendered))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(m_source, (Width - fitted.Width) / 2, (Height - fitted.Height) / 2, fitted.Width, fitted.Height);
                }
            }
            if (old != null)
                old.Dispose();
            Invalidate();
            EventHandler handler = ImageChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
