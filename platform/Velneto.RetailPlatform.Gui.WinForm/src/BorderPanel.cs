using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A panel drawn as the image of its database key stretched to the panel (e.g. the framed
    /// area of a setup screen), over what lies behind it. Transparent controls in front of it
    /// show its image through.
    /// </summary>
    public class BorderPanel : Panel, ITransparencyImageProvider
    {
        private string m_databaseKey;
        private Image m_image;
        private Bitmap m_rendered;

        public event EventHandler ImageChanged;

        public BorderPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
        }

        /// <summary>The key of the panel's image.</summary>
        public string DatabaseKey
        {
            get { return m_databaseKey; }
            set
            {
                m_databaseKey = value;
                Image old = m_image;
                m_image = GuiUtils.LoadBitmap(value);
                if (old != null)
                    old.Dispose();
                Render();
            }
        }

        /// <summary>The image as the panel shows it: stretched to the panel's size.</summary>
        public Image Image
        {
            get { return m_rendered; }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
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
            if (disposing)
            {
                if (m_image != null)
                    m_image.Dispose();
                if (m_rendered != null)
                    m_rendered.Dispose();
                m_image = null;
                m_rendered = null;
            }
            base.Dispose(disposing);
        }

        private void Render()
        {
            Bitmap old = m_rendered;
            m_rendered = null;
            if (m_image != null && Width > 0 && Height > 0)
            {
                m_rendered = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(m_rendered))
                {
                    g.DrawImage(m_image, 0, 0, Width, Height);
                }
            }
            if (old != null)
                old.Dispose();
            Invalidate(true);
            EventHandler handler = ImageChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
