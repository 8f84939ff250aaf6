using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Imaging.ImageObjects;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// The page of a composition (e.g. a photo-book page) with its editing settings: the
    /// defaults given to new layers (drop shadow, margin, limits, scaling) and how the mouse
    /// selects and edits layers. It draws the page in BackColor, framed in HilightColor while it
    /// is in select mode and selectable, and veiled in DisabledColor while disabled.
    /// </summary>
    public class ImaCompositionEditor : Control
    {
        /// <summary>The corners of the active layer that carry handles.</summary>
        [Flags]
        public enum LayerCorners
        {
            Left = 1,
            Right = 2,
            Wide = 4
        }

        /// <summary>Which layers are kept inside the page when moved.</summary>
        public enum LocationLimitMode
        {
            AllActive
        }

        /// <summary>When the region of interest of the primary layer is applied.</summary>
        public enum PrimaryLayerRoiTreatment
        {
            DoAlways
        }

        /// <summary>How far a layer may be scaled.</summary>
        public enum ScaleLimitMode
        {
            Full
        }

        /// <summary>What point of a layer a click must hit to pick the layer.</summary>
        public enum HitTestMode
        {
            FocalPoint
        }

        /// <summary>What the mouse wheel does.</summary>
        public enum WheelMode
        {
            NoMouseWheel
        }

        /// <summary>When the selected layer is highlighted.</summary>
        public enum HilightVisibility
        {
            WhenMouseModeSelect
        }

        /// <summary>When a click selects the next layer.</summary>
        public enum SelectNextLayerOnClickMode
        {
            WhenAllHidden
        }

        /// <summary>What the mouse does on the page.</summary>
        public enum EditMode
        {
            SelectMode,
            NoMouseMode
        }

        private EditMode m_mouseMode = EditMode.NoMouseMode;
        private bool m_selectable = true;
        private Color m_hilightColor = Color.FromArgb(255, 202, 0);
        private float m_highlightWidth = 3f;
        private Color m_disabledColor = Color.FromArgb(128, 128, 128, 128);
        private int m_selectedLayerIndex = -1;

        public ImaCompositionEditor()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public LayerCorners ActiveLayerCorners { get; set; }

        public float DefaultDropShadowAngle { get; set; }

        public float DefaultDropShadowBlurWidth { get; set; }

        public Color DefaultDropShadowColor { get; set; }

        public float DefaultDropShadowOffset { get; set; }

        public float DefaultDropShadowOpacity { get; set; }

        public LocationLimitMode DefaultLocationLimitMode { get; set; }

        public PrimaryLayerRoiTreatment DefaultPrimaryLayerRoiTreatment { get; set; }

        public ScaleApplicationMode DefaultScaleApplicationMode { get; set; }

        public ScaleLimitMode DefaultScaleLimitMode { get; set; }

        public Color DefaultSolidMarginColor { get; set; }

        public float DefaultSolidMarginCropBias { get; set; }

        public float DefaultSolidMarginWidth { get; set; }

        public HitTestMode LayerHitTestMode { get; set; }

        public float MinimumContentRoiWH { get; set; }

        public float MinimumLayerRoiWH { get; set; }

        public WheelMode MouseWheelMode { get; set; }

        public bool MouseWheelRotateSnaps { get; set; }

        public float RoiPanFactor { get; set; }

        public float RotateSnapDegrees { get; set; }

        public HilightVisibility SelectionHilightVisibility { get; set; }

        public SelectNextLayerOnClickMode SelectNextLayerOnClick { get; set; }

        public float ShiftFactor { get; set; }

        public int SizeHandleDimension { get; set; }

        public float ZoomFactor { get; set; }

        public EditMode MouseMode
        {
            get { return m_mouseMode; }
            set { m_mouseMode = value; Invalidate(); }
        }

        public bool Selectable
        {
            get { return m_selectable; }
            set { m_selectable = value; Invalidate(); }
        }

        /// <summary>The index of the selected layer; -1 for none.</summary>
        public int SelectedLayerIndex
        {
            get { return m_selectedLayerIndex; }
            set { m_selectedLayerIndex = value; Invalidate(); }
        }

        public Color HilightColor
        {
            get { return m_hilightColor; }
            set { m_hilightColor = value; Invalidate(); }
        }

        public float HighlightWidth
        {
            get { return m_highlightWidth; }
            set { m_highlightWidth = value; Invalidate(); }
        }

        public Color DisabledColor
        {
            get { return m_disabledColor; }
            set { m_disabledColor = value; Invalidate(); }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush page = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(page, ClientRectangle);
            }
            if (m_selectable && m_mouseMode == EditMode.SelectMode && m_highlightWidth > 0)
            {
                using (Pen pen = new Pen(m_hilightColor, m_highlightWidth))
                {
                    float inset = m_highlightWidth / 2f;
                    e.Graphics.DrawRectangle(pen, inset, inset, ClientSize.Width - m_highlightWidth, ClientSize.Height - m_highlightWidth);
                }
            }
            if (!Enabled)
            {
                using (SolidBrush veil = new SolidBrush(m_disabledColor))
                {
                    e.Graphics.FillRectangle(veil, ClientRectangle);
                }
            }
            base.OnPaint(e);
        }
    }
}
