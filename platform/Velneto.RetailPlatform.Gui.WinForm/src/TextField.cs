using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Media;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A field that shows a text over the image of its database key (stretched to the field),
    /// over what lies behind it. The text properties work as on TransparentLabel. The caret
    /// properties describe the caret of an entry field; the field itself shows no caret.
    /// </summary>
    public class TextField : Control, ITransparentControl
    {
        private string m_databaseKey;
        private Image m_background;
        private string m_textDatabaseKey;
        private string m_textColorKey;
        private TextCategory m_fontCategory;
        private int m_textMargin;
        private byte m_textOpacity = 255;
        private StringTrimming m_trimming = StringTrimming.Word;
        private bool m_useParentText = true;
        private ContentAlignment m_textAlign = ContentAlignment.MiddleLeft;
        private readonly EventHandler m_underlyingImageChanged;

        public TextField()
        {
            // SupportsTransparentBackColor must be on before BackColor is set to Transparent, or
            // the assignment throws. ResizeRedraw repaints the whole field on resize, because the
            // image is stretched to it. Double buffering draws the background and text off screen,
            // avoiding flicker.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            // One delegate instance is kept, so whoever subscribes through
            // UnderlyingImageChangedHandler can later unsubscribe with the same instance.
            m_underlyingImageChanged = new EventHandler(OnUnderlyingImageChanged);
        }

        /// <summary>The key of the field's background image.</summary>
        public string DatabaseKey
        {
            get { return m_databaseKey; }
            set
            {
                m_databaseKey = value;
                // The new bitmap is loaded before the old one is disposed, so the field never
                // holds a disposed image. If loading throws, the old image stays in place.
                Image old = m_background;
                m_background = GuiUtils.LoadBitmap(value);
                if (old != null)
                    old.Dispose();
                Invalidate();
            }
        }

        public ContentAlignment TextAlign
        {
            get { return m_textAlign; }
            set { m_textAlign = value; Invalidate(); }
        }

        public string TextDatabaseKey
        {
            get { return m_textDatabaseKey; }
            set
            {
                m_textDatabaseKey = value;
                // A null or empty key keeps the current Text.
                if (!string.IsNullOrEmpty(value))
                    Text = GuiUtils.LoadText(value);
                Invalidate();
            }
        }

        public bool TextUseParentText
        {
            get { return m_useParentText; }
            set { m_useParentText = value; Invalidate(); }
        }

        public string TextColorKey
        {
            get { return m_textColorKey; }
            set
            {
                // No Invalidate is needed here: assigning ForeColor repaints the control.
                m_textColorKey = value;
                ForeColor = GuiUtils.LoadColor(value, ForeColor);
            }
        }

        public TextCategory TextFontCategory
        {
            get { return m_fontCategory; }
            set
            {
                // No Invalidate is needed here: assigning Font repaints the control.
                m_fontCategory = value;
                Font = GuiUtils.LoadFont(value);
            }
        }

        public int TextMargin
        {
            get { return m_textMargin; }
            set { m_textMargin = value; Invalidate(); }
        }

        public byte TextOpacity
        {
            get { return m_textOpacity; }
            set { m_textOpacity = value; Invalidate(); }
        }

        public StringTrimming TextTrimming
        {
            get { return m_trimming; }
            set { m_trimming = value; Invalidate(); }
        }

        public bool TextAlignLocked { get; set; }

        public Color CaretBackgroundColor { get; set; }

        public Color CaretColor { get; set; }

        public int CaretHeight { get; set; }

        public int CaretWidth { get; set; }

        /// <summary>The index in the text before which the caret stands.</summary>
        public int CaretPosition { get; set; }

        /// <summary>The width in pixels given to a space when the caret is placed.</summary>
        public int SpaceWidth { get; set; }

        public EventHandler UnderlyingImageChangedHandler
        {
            get { return m_underlyingImageChanged; }
        }

        public void RefreshBackground()
        {
            Invalidate();
        }

        /// <summary>
        /// The text is painted by this control, so every Text change needs a repaint.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            GuiUtils.PaintBehind(this, e.Graphics, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Without an image, only the text is drawn over what lies behind.
            if (m_background != null)
                e.Graphics.DrawImage(m_background, ClientRectangle);
            Rectangle area = ClientRectangle;
            // The margin shrinks all four sides. For example, 100x40 with margin 5 gives a 90x30
            // area at (5,5). A negative margin grows the area instead.
            area.Inflate(-m_textMargin, -m_textMargin);
            GuiUtils.DrawText(e.Graphics, GuiUtils.ShownText(Text, m_textDatabaseKey, m_useParentText), Font,
                Enabled ? ForeColor : SystemColors.GrayText, m_textOpacity, area, m_textAlign, m_trimming, true, false);
        }

        protected override void Dispose(bool disposing)
        {
            // Only a dispose call from code frees the image, not a finalizer.
            if (disposing && m_background != null)
            {
                m_background.Dispose();
                m_background = null;
            }
            base.Dispose(disposing);
        }

        private void OnUnderlyingImageChanged(object sender, EventArgs e)
        {
            RefreshBackground();
        }
    }
}
