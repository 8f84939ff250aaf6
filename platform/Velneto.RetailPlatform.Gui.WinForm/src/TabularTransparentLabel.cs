using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A transparent label that shows one row of a table: FieldValues side by side in columns of
    /// FieldWidths pixels, each with its FieldAlignments entry. It can be highlighted with the
    /// colour of HighlightColorKey and drawn over the image of BackgroundBitmapKey.
    /// </summary>
    public class TabularTransparentLabel : TransparentLabel
    {
        private string[] m_fieldValues;
        private int[] m_fieldWidths;
        private ContentAlignment[] m_fieldAlignments;
        private string m_highlightColorKey;
        private bool m_highlighted;
        private string m_backgroundBitmapKey;
        private Image m_background;
        private bool m_allowTextWrap = true;

        /// <summary>
        /// The texts of the columns. The label keeps its own copy of the array it is given, so
        /// rows that were given the same array stay independent; the getter returns that copy.
        /// </summary>
        public string[] FieldValues
        {
            get { return m_fieldValues; }
            set
            {
                m_fieldValues = value == null ? null : (string[])value.Clone();
                Invalidate();
            }
        }

        /// <summary>The width in pixels of each column.</summary>
        public int[] FieldWidths
        {
            get { return m_fieldWidths; }
            set { m_fieldWidths = value; Invalidate(); }
        }

        /// <summary>The alignment of each column's text (TextAlign where none is given).</summary>
        public ContentAlignment[] FieldAlignments
        {
            get { return m_fieldAlignments; }
            set { m_fieldAlignments = value; Invalidate(); }
        }

        /// <summary>The key of the colour that fills a highlighted row.</summary>
        public string HighlightColorKey
        {
            get { return m_highlightColorKey; }
            set { m_highlightColorKey = value; Invalidate(); }
        }

        public bool Highlighted
        {
            get { return m_highlighted; }
            set { m_highlighted = value; Invalidate(); }
        }

        /// <summary>The key of an image drawn, stretched, behind the row.</summary>
        public string BackgroundBitmapKey
        {
            get { return m_backgroundBitmapKey; }
            set
            {
                m_backgroundBitmapKey = value;
                if (m_background != null)
                    m_background.Dispose();
                m_background = GuiUtils.LoadBitmap(value);
                Invalidate();
            }
        }

        /// <summary>When false a column's text stays on one line.</summary>
        public bool AllowTextWrap
        {
            get { return m_allowTextWrap; }
            set { m_allowTextWrap = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_background != null)
                e.Graphics.DrawImage(m_background, ClientRectangle);
            if (m_highlighted)
            {
                using (SolidBrush brush = new SolidBrush(GuiUtils.LoadColor(m_highlightColorKey, SystemColors.Highlight)))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }
            if (m_fieldValues == null)
            {
                base.OnPaint(e);
                return;
            }
            Rectangle area = TextArea;
            int left = area.Left;
            for (int i = 0; i < m_fieldValues.Length; i++)
            {
                // A column without a width takes the rest of the row.
                int width = m_fieldWidths != null && i < m_fieldWidths.Length ? m_fieldWidths[i] : area.Right - left;
                ContentAlignment alignment = m_fieldAlignments != null && i < m_fieldAlignments.Length ? m_fieldAlignments[i] : TextAlign;
                GuiUtils.DrawText(e.Graphics, m_fieldValues[i], Font, ForeColor, TextOpacity,
                    new Rectangle(left, area.Top, width, area.Height), alignment, TextTrimming, m_allowTextWrap, false);
                left += width;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_background != null)
            {
                m_background.Dispose();
                m_background = null;
            }
            base.Dispose(disposing);
        }
    }
}
