/*
 * Composes a slider picture from a bar image and a knob image into one cached bitmap the size of
 * the control, and paints that bitmap over what lies behind it. Each change to an image, the
 * range, the value, the size or the enabled state re-renders the bitmap and raises ImageChanged.
 * Left-button presses and drags map the pointer to a value through MoveKnobTo and SetValue. Only
 * that path raises ValueModified. The images are owned by the slider, which swaps and disposes
 * them through Replace.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A slider drawn from images: the bar of BarKey (stretched along the slider when
    /// DrawBarToLength) and the knob of KnobKey at the place of Value between Minimum and
    /// Maximum. It lies vertically, Minimum at the top, when it is taller than wide. Dragging or
    /// touching the knob's track moves Value and raises ValueModified; setting Value from code
    /// raises nothing. Transparent controls in front of it show its picture through.
    /// </summary>
    public class KioskTrackBarEx : Control, IAutomatedTestingSupport, ITransparencyImageProvider
    {
        private string m_barKey;
        private string m_knobKey;
        private Image m_bar;
        private Image m_knob;
        /// <summary>
        /// The finished picture drawn by OnPaint and exposed through Image. Render builds a new one
        /// each time and disposes the old one.
        /// </summary>
        private Bitmap m_rendered;
        private int m_minimum;
        private int m_maximum = 100;
        private int m_value;
        private bool m_drawBarToLength = true;
        private bool m_hideKnob;

        /// <summary>Raised when the user moves the knob to another value.</summary>
        public event EventHandler ValueModified;

        public event EventHandler ImageChanged;

        public KioskTrackBarEx()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public string BarKey
        {
            get { return m_barKey; }
            set
            {
                m_barKey = value;
                // The new bitmap is stored before the old one is disposed. A missing image leaves
                // the field null, and Render then skips that layer.
                Replace(ref m_bar, GuiUtils.LoadBitmap(value));
                Render();
            }
        }

        public string KnobKey
        {
            get { return m_knobKey; }
            set
            {
                m_knobKey = value;
                Replace(ref m_knob, GuiUtils.LoadBitmap(value));
                Render();
            }
        }

        public int Minimum
        {
            get { return m_minimum; }
            // Clamp also handles an inverted range: with Minimum 50 and Maximum 10, Min(10, v) is
            // at most 10, so Max gives 50 and Value becomes Minimum.
            set { m_minimum = value; Clamp(); }
        }

        public int Maximum
        {
            get { return m_maximum; }
            set { m_maximum = value; Clamp(); }
        }

        /// <summary>The knob's value, kept between Minimum and Maximum.</summary>
        public int Value
        {
            get { return m_value; }
            // A code change passes byUser false, so it re-renders but never raises ValueModified.
            set { SetValue(value, false); }
        }

        public bool DrawBarToLength
        {
            get { return m_drawBarToLength; }
            set { m_drawBarToLength = value; Render(); }
        }

        public bool HideKnob
        {
            get { return m_hideKnob; }
            set { m_hideKnob = value; Render(); }
        }

        /// <summary>True keeps the user from moving the knob.</summary>
        public bool KnobLocked { get; set; }

        /// <summary>True when the slider passes its mouse events on to listeners.</summary>
        public bool FireMouseEvents { get; set; }

        /// <summary>True when the slider may be laid over other controls.</summary>
        public bool OverlapsPeers { get; set; }

        public bool PositionTextBackgroundVisible { get; set; }

        public bool PositionTextBorderVisible { get; set; }

        public string LocalizedCoordsLanguage { get; set; }

        public string IdentifierForControl { get; set; }

        public bool StaticContentControl { get; set; }

        /// <summary>The slider as it is shown, the size of the slider.</summary>
        public Image Image
        {
            get { return m_rendered; }
        }

        /// <summary>
        /// A square slider counts as horizontal.
        /// </summary>
        private bool Vertical
        {
            get { return Height > Width; }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Render();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Render();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                MoveKnobTo(e.Location);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                MoveKnobTo(e.Location);
            base.OnMouseMove(e);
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
                Replace(ref m_bar, null);
                Replace(ref m_knob, null);
                // The field is cleared before its bitmap is disposed, so nothing can read a
                // disposed picture through Image.
                Bitmap rendered = m_rendered;
                m_rendered = null;
                if (rendered != null)
                    rendered.Dispose();
            }
            base.Dispose(disposing);
        }

        private static void Replace(ref Image field, Image image)
        {
            Image old = field;
            field = image;
            if (old != null)
                old.Dispose();
        }

        /// <summary>Keeps Value within a changed range (Minimum where the range is empty).</summary>
        private void Clamp()
        {
            m_value = Math.Max(m_minimum, Math.Min(m_maximum, m_value));
            Render();
        }

        private void SetValue(int value, bool byUser)
        {
            int old = m_value;
            // The value is clamped first. An unchanged result returns early, with no re-render and
            // no event.
            m_value = Math.Max(m_minimum, Math.Min(m_maximum, value));
            if (m_value == old)
                return;
            Render();
            if (byUser && ValueModified != null)
                ValueModified(this, EventArgs.Empty);
        }

        /// <summary>The knob's length along the slider and the track it moves on.</summary>
        private int KnobLength
        {
            get
            {
                // A knob one pixel wide or narrower counts as zero length, so its track becomes
                // the whole slider.
                if (m_knob == null || m_knob.Width <= 1)
                    return 0;
                return Vertical ? m_knob.Height : m_knob.Width;
            }
        }

        private void MoveKnobTo(Point point)
        {
            // A locked or disabled slider ignores the pointer. So does one whose range is empty,
            // since that would leave no values to map to.
            if (KnobLocked || !Enabled || m_maximum <= m_minimum)
                return;
            int knob = KnobLength;
            int track = (Vertical ? Height : Width) - knob;
            if (track <= 0)
                return;
            // The knob's centre follows the pointer. Example: Width 200 and a knob 20 wide give a
            // track of 180. X 110 gives position 100 and fraction 0.556, so a range of 0 to 100
            // gives 56.
            int position = (Vertical ? point.Y : point.X) - knob / 2;
            // Positions before the track's start or past its end are clamped to Minimum or
            // Maximum.
            double fraction = Math.Max(0.0, Math.Min(1.0, (double)position / track));
            SetValue(m_minimum + (int)Math.Round(fraction * (m_maximum - m_minimum)), true);
        }

        private void Render()
        {
            Bitmap old = m_rendered;
            m_rendered = null;
            if (Width > 0 && Height > 0)
            {
                // The bitmap is sized to the control, not to the images. Parts with no image stay
                // transparent, so what lies behind shows through.
                m_rendered = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(m_rendered))
                {
                    if (m_bar != null)
                    {
                        Rectangle bar;
                        // The bar is centred across the slider. Along the slider it is stretched
                        // to full length, or kept at its own length from the start.
                        if (Vertical)
                            bar = new Rectangle((Width - m_bar.Width) / 2, 0, m_bar.Width, m_drawBarToLength ? Height : m_bar.Height);
                        else
                            bar = new Rectangle(0, (Height - m_bar.Height) / 2, m_drawBarToLength ? Width : m_bar.Width, m_bar.Height);
                        g.DrawImage(m_bar, bar);
                    }
                    if (m_knob != null && !m_hideKnob)
                    {
                        int track = (Vertical ? Height : Width) - KnobLength;
                        int range = m_maximum - m_minimum;
                        // The product is computed in long so that large tracks or ranges cannot
                        // overflow int, and integer division truncates. Example: a track of 180
                        // and a value of 56 in 0 to 100 gives 10080 / 100 = 100. An empty range
                        // draws the knob at the start.
                        int offset = range > 0 ? (int)((long)track * (m_value - m_minimum) / range) : 0;
                        if (Vertical)
                            g.DrawImage(m_knob, (Width - m_knob.Width) / 2, offset, m_knob.Width, m_knob.Height);
                        else
                            g.DrawImage(m_knob, offset, (Height - m_knob.Height) / 2, m_knob.Width, m_knob.Height);
                    }
                }
            }
            // The old picture is disposed only after m_rendered points at its replacement.
            if (old != null)
                old.Dispose();
            Invalidate();
            // ImageChanged is raised after every render, even when the picture looks the same, so
            // listeners redraw from Image.
            EventHandler handler = ImageChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
