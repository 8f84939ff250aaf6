using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A panel without a background of its own (it paints what lies behind it), with an
    /// optional border of BorderWidth pixels in BorderColor whose corners are rounded by
    /// BorderRoundedPercent of the shorter side.
    /// </summary>
    public class TransparentPanel : Panel
    {
        private Color m_borderColor = Color.Yellow;
        private double m_borderRoundedPercent;
        private bool m_borderVisible;
        private float m_borderWidth = 3f;

        public TransparentPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
        }

        public Color BorderColor
        {
            get { return m_borderColor; }
            set { m_borderColor = value; Invalidate(); }
        }

        public double BorderRoundedPercent
        {
            get { return m_borderRoundedPercent; }
            set { m_borderRoundedPercent = value; Invalidate(); }
        }

        public bool BorderVisible
        {
            get { return m_borderVisible; }
            set { m_borderVisible = value; Invalidate(); }
        }

        public float BorderWidth
        {
            get { return m_borderWidth; }
            set { m_borderWidth = value; Invalidate(); }
        }

        /// <summary>The language whose localized coordinates the panel was laid out for.</summary>
        public string LocalizedCoordsLanguage { get; set; }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            GuiUtils.PaintBehind(this, e.Graphics, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // When the border is hidden or its width is zero or less, nothing is drawn; the
            // background is still painted.
            if (!m_borderVisible || m_borderWidth <= 0)
                return;
            // The pen is centred on the path, so the frame is inset by half the width to keep the
            // whole stroke inside. For example, 200x100 with width 4 gives the frame (2,2,196,96).
            float inset = m_borderWidth / 2f;
            RectangleF frame = new RectangleF(inset, inset, ClientSize.Width - m_borderWidth, ClientSize.Height - m_borderWidth);
            // The percent gives the corner radius as a share of the shorter side. For example, 25%
            // of 96 is a radius of 24, so the diameter is 48.
            float diameter = (float)(Math.Min(frame.Width, frame.Height) * m_borderRoundedPercent / 100.0) * 2f;
            using (Pen pen = new Pen(m_borderColor, m_borderWidth))
            using (GraphicsPath path = new GraphicsPath())
            {
                if (diameter <= 0)
                {
                    path.AddRectangle(frame);
                }
                else
                {
                    // The diameter is capped at the shorter side so the arcs never overlap. From
                    // 50% up, the short ends become half circles.
                    diameter = Math.Min(diameter, Math.Min(frame.Width, frame.Height));
                    path.AddArc(frame.Left, frame.Top, diameter, diameter, 180, 90);
                    path.AddArc(frame.Right - diameter, frame.Top, diameter, diameter, 270, 90);
                    path.AddArc(frame.Right - diameter, frame.Bottom - diameter, diameter, diameter, 0, 90);
                    path.AddArc(frame.Left, frame.Bottom - diameter, diameter, diameter, 90, 90);
                    path.CloseFigure();
                }
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.DrawPath(pen, path);
            }
        }
    }
}
