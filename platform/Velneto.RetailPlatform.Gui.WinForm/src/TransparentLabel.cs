using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Media;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A label without a background of its own: it paints what lies behind it and its text over
    /// that. The text comes by database key (DatabaseKey or TextDatabaseKey, which are the same
    /// key), its font by text category and its colour by colour key.
    /// </summary>
    public class TransparentLabel : Label, IAutomatedTestingSupport, ITransparentControl
    {
        private string m_textDatabaseKey;
        private string m_textColorKey;
        private TextCategory m_fontCategory;
        private int m_textMargin;
        private byte m_textOpacity = 255;
        private StringTrimming m_trimming = StringTrimming.Word;
        private bool m_useParentText = true;
        private readonly EventHandler m_underlyingImageChanged;

        public TransparentLabel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            m_underlyingImageChanged = new EventHandler(OnUnderlyingImageChanged);
        }

        /// <summary>The key of the label's text; the same as TextDatabaseKey.</summary>
        public string DatabaseKey
        {
            get { return TextDatabaseKey; }
            set { TextDatabaseKey = value; }
        }

        /// <summary>The key of the label's text; setting a key shows its text.</summary>
        public string TextDatabaseKey
        {
            get { return m_textDatabaseKey; }
            set
            {
                m_textDatabaseKey = value;
                if (!string.IsNullOrEmpty(value))
                    Text = GuiUtils.LoadText(value);
                Invalidate();
            }
        }

        /// <summary>When true the label shows its Text; else only the text of its key.</summary>
        public bool TextUseParentText
        {
            get { return m_useParentText; }
            set { m_useParentText = value; Invalidate(); }
        }

        /// <summary>The key of the text colour.</summary>
        public string TextColorKey
        {
            get { return m_textColorKey; }
            set
            {
                m_textColorKey = value;
                ForeColor = GuiUtils.LoadColor(value, ForeColor);
            }
        }

        /// <summary>The text category that chooses the font; the same as TextFontCategory.</summary>
        public TextCategory FontCategory
        {
            get { return m_fontCategory; }
            set
            {
                m_fontCategory = value;
                Font = GuiUtils.LoadFont(value);
            }
        }

        public TextCategory TextFontCategory
        {
            get { return FontCategory; }
            set { FontCategory = value; }
        }

        /// <summary>Space in pixels between the edges and the text.</summary>
        public int TextMargin
        {
            get { return m_textMargin; }
            set { m_textMargin = value; Invalidate(); }
        }

        /// <summary>The opacity of the text, 0 (invisible) to 255 (solid).</summary>
        public byte TextOpacity
        {
            get { return m_textOpacity; }
            set { m_textOpacity = value; Invalidate(); }
        }

        /// <summary>How a text too long for the label is cut; the same as Trimming.</summary>
        public StringTrimming TextTrimming
        {
            get { return m_trimming; }
            set { m_trimming = value; Invalidate(); }
        }

        public StringTrimming Trimming
        {
            get { return TextTrimming; }
            set { TextTrimming = value; }
        }

        /// <summary>True when localization may not change the text alignment.</summary>
        public bool TextAlignLocked { get; set; }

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

        /// <summary>The text the label shows.</summary>
        protected string ShownText
        {
            get { return GuiUtils.ShownText(Text, m_textDatabaseKey, m_useParentText); }
        }

        /// <summary>The area of the text: the client area less the margin and padding.</summary>
        protected Rectangle TextArea
        {
            get
            {
                Rectangle area = ClientRectangle;
                area.Inflate(-m_textMargin, -m_textMargin);
                return new Rectangle(area.X + Padding.Left, area.Y + Padding.Top,
                    area.Width - Padding.Horizontal, area.Height - Padding.Vertical);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            GuiUtils.PaintBehind(this, e.Graphics, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            StringTrimming trimming = AutoEllipsis ? StringTrimming.EllipsisCharacter : m_trimming;
            GuiUtils.DrawText(e.Graphics, ShownText, Font, Enabled ? ForeColor : SystemColors.GrayText, m_textOpacity,
                TextArea, TextAlign, trimming, true, UseMnemonic);
        }

        private void OnUnderlyingImageChanged(object sender, EventArgs e)
        {
            RefreshBackground();
        }
    }
}
