/*
 * Loads a bitmap for a database key through GuiUtils.LoadBitmap, keeps it as the box's own image,
 * and paints it clipped to the client area after painting whatever lies behind the box. Setting
 * DatabaseKey replaces and disposes the previous image, applies AutoSize, repaints and raises
 * ImageChanged so that controls drawing this box's picture can follow.
 * UnderlyingImageChangedHandler hands out one handler that repaints the box when a picture behind
 * it changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// Shows the image of a database key at its own size from the top left corner, over what
    /// lies behind it (a missing image shows nothing). With AutoSize the box takes the size of
    /// the image. Transparent controls in front of it show its image through.
    /// </summary>
    public class ImageBox : UserControl, IAutomatedTestingSupport, ITransparentControl, ITransparencyImageProvider
    {
        private string m_databaseKey;
        private Image m_image;
        private readonly EventHandler m_underlyingImageChanged;

        public event EventHandler ImageChanged;

        public ImageBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            // Created once, so UnderlyingImageChangedHandler returns the same delegate instance
            // every time it is read.
            m_underlyingImageChanged = new EventHandler(OnUnderlyingImageChanged);
        }

        /// <summary>The key of the image shown.</summary>
        public string DatabaseKey
        {
            get { return m_databaseKey; }
            set
            {
                m_databaseKey = value;
                // The old image is disposed only after the new one is stored; if LoadBitmap
                // throws, the field still holds the old image, not yet disposed.
                Image old = m_image;
                m_image = GuiUtils.LoadBitmap(value);
                if (old != null)
                    old.Dispose();
                // When the key gives no image, AutoSize leaves the box at its last size.
                if (AutoSize && m_image != null)
                    Size = m_image.Size;
                Invalidate();
                OnImageChanged();
            }
        }

        /// <summary>The image of DatabaseKey; null when no key is set.</summary>
        public Image LoadedImage
        {
            get { return m_image; }
        }

        public Image Image
        {
            get { return m_image; }
        }

        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set
            {
                base.AutoSize = value;
                // Turning AutoSize on applies the image's size at once; turning it off leaves the
                // current size as it is.
                if (value && m_image != null)
                    Size = m_image.Size;
            }
        }

        public string IdentifierForControl { get; set; }

        public bool StaticContentControl { get; set; }

        public EventHandler UnderlyingImageChangedHandler
        {
            get { return m_underlyingImageChanged; }
        }

        public void RefreshBackground()
        {
            Invalidate();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Layout asks for the image's own size, which matches the unscaled drawing in OnPaint.
            return m_image != null ? m_image.Size : base.GetPreferredSize(proposedSize);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            GuiUtils.PaintBehind(this, e.Graphics, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GuiUtils.DrawClipped(e.Graphics, m_image, ClientRectangle);
        }

        protected virtual void OnImageChanged()
        {
            EventHandler handler = ImageChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// The box owns every image it loads, so Image and LoadedImage must not be used after a key
        /// change or after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_image != null)
            {
                m_image.Dispose();
                m_image = null;
            }
            base.Dispose(disposing);
        }

        private void OnUnderlyingImageChanged(object sender, EventArgs e)
        {
            RefreshBackground();
        }
    }
}
