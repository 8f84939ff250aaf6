using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.RetailPlatform.Gui.WinForm
{
    /// <summary>
    /// A list of rows of controls that scrolls by whole rows. Each row (AddControls) lays its
    /// controls out from left to right; the rows stand one below the other and those that do
    /// not fit are hidden. Image buttons at the right edge scroll by ScrollingAmount rows and
    /// raise ScrollEvent; a click on a row selects it (shown with the selection box image when
    /// ShowSelectedRow) and raises ClickEvent. Background, dividers, bar and knob are images by
    /// key. The box is transparent and its rows show its picture through.
    /// </summary>
    public class SmoothScrollBox : UserControl, ITransparencyImageProvider
    {
        /// <summary>
        /// Used whenever a scroll button image is missing or 1 pixel wide or less.
        /// </summary>
        private const int DefaultButtonSide = 40;

        /// <summary>
        /// One array per row. m_rowBounds runs parallel to it and holds Rectangle.Empty for each
        /// hidden row.
        /// </summary>
        private readonly List<Control[]> m_rows = new List<Control[]>();
        private readonly List<Rectangle> m_rowBounds = new List<Rectangle>();
        private readonly ImageButton m_upButton = new ImageButton();
        private readonly ImageButton m_downButton = new ImageButton();
        /// <summary>
        /// One delegate instance, so ResetControlList can detach it with -=.
        /// </summary>
        private readonly EventHandler m_rowClick;
        /// <summary>
        /// The box owns these images and disposes them when they are replaced or the box is
        /// disposed.
        /// </summary>
        private readonly Dictionary<string, Image> m_images = new Dictionary<string, Image>();
        private readonly Dictionary<string, string> m_keys = new Dictionary<string, string>();
        /// <summary>
        /// Replaced on every Render; the old bitmap is disposed.
        /// </summary>
        private Bitmap m_rendered;
        private int m_topRow;
        private int m_selectedRow = -1;
        private bool m_showSelectedRow;
        private bool m_hideScrollBar;
        private bool m_useDividers;
        private bool m_useVerticalDivider;
        private bool m_pauseLayoutRedrawing;
        private bool m_pauseUpdating;
        private int m_borderAroundScrollList;
        private int m_borderBetweenControls;
        private int m_borderBetweenRows;
        private int m_leftMargin;
        private int m_topMargin;
        private int m_scrollingAmount = 1;
        private ScrollBarType m_scrollBarType;

        public event ClickEventHandler ClickEvent;

        public event ScrollEventHandler ScrollEvent;

        public event EventHandler ImageChanged;

        public SmoothScrollBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // With SupportsTransparentBackColor the box is transparent. OnPaintBackground paints
            // what lies behind it.
            BackColor = Color.Transparent;
            m_rowClick = new EventHandler(RowControl_Click);
            m_upButton.Size = m_downButton.Size = new Size(DefaultButtonSide, DefaultButtonSide);
            m_upButton.Click += new EventHandler(UpButton_Click);
            m_downButton.Click += new EventHandler(DownButton_Click);
            Controls.Add(m_upButton);
            Controls.Add(m_downButton);
        }

        #region Images by key

        public string ImageKeyBackground
        {
            get { return GetKey("Background"); }
            set { SetImage("Background", value); }
        }

        public string BackgroundImageKey
        {
            get { return ImageKeyBackground; }
            set { ImageKeyBackground = value; }
        }

        /// <summary>The image between two rows (with UseDividers).</summary>
        public string ImageKeyDivider
        {
            get { return GetKey("Divider"); }
            set { SetImage("Divider", value); }
        }

        /// <summary>The image between two columns (with UseVerticalDivider).</summary>
        public string VerticalDividerImageKey
        {
            get { return GetKey("VerticalDivider"); }
            set { SetImage("VerticalDivider", value); }
        }

        public string ImageKeySelectionBox
        {
            get { return GetKey("SelectionBox"); }
            set { SetImage("SelectionBox", value); }
        }

        public string SetSelectionBoxImg
        {
            set { ImageKeySelectionBox = value; }
        }

        public string ImageKeyScrollBar
        {
            get { return GetKey("ScrollBar"); }
            set { SetImage("ScrollBar", value); }
        }

        public string ScrollBarImageKey
        {
            get { return ImageKeyScrollBar; }
            set { ImageKeyScrollBar = value; }
        }

        public string ImageKeyScrollKnob
        {
            get { return GetKey("ScrollKnob"); }
            set { SetImage("ScrollKnob", value); }
        }

        public string ScrollKnobImageKey
        {
            get { return ImageKeyScrollKnob; }
            set { ImageKeyScrollKnob = value; }
        }

        public string ImageKeyUpButton
        {
            get { return m_upButton.DatabaseKey; }
            set { SetButtonKey(m_upButton, value); }
        }

        public string UpButtonImageKey
        {
            get { return ImageKeyUpButton; }
            set { ImageKeyUpButton = value; }
        }

        public string ImageKeyDownButton
        {
            get { return m_downButton.DatabaseKey; }
            set { SetButtonKey(m_downButton, value); }
        }

        public string DownButtonImageKey
        {
            get { return ImageKeyDownButton; }
            set { ImageKeyDownButton = value; }
        }

        #endregion

        #region Layout

        /// <summary>Space in pixels around the list.</summary>
        public int BorderAroundScrollList
        {
            get { return m_borderAroundScrollList; }
            // This setter and the layout setters that follow lay the rows out again at once,
            // unless layout is paused.
            set { m_borderAroundScrollList = value; LayoutRows(); }
        }

        /// <summary>Space in pixels between two controls of a row.</summary>
        public int BorderBetweenControls
        {
            get { return m_borderBetweenControls; }
            set { m_borderBetweenControls = value; LayoutRows(); }
        }

        /// <summary>Space in pixels between two rows.</summary>
        public int BorderBetweenRows
        {
            get { return m_borderBetweenRows; }
            set { m_borderBetweenRows = value; LayoutRows(); }
        }

        public int LeftMargin
        {
            get { return m_leftMargin; }
            set { m_leftMargin = value; LayoutRows(); }
        }

        public int TopMargin
        {
            get { return m_topMargin; }
            set { m_topMargin = value; LayoutRows(); }
        }

        public int BorderSize { get; set; }

        public int HorizontalBuffer { get; set; }

        public int VerticalBuffer { get; set; }

        public bool HideScrollBar
        {
            get { return m_hideScrollBar; }
            set { m_hideScrollBar = value; LayoutRows(); }
        }

        public ScrollBarType ScrollingAppearance
        {
            get { return m_scrollBarType; }
            set { m_scrollBarType = value; LayoutRows(); }
        }

        public ScrollBarType ScrollBarAppearance
        {
            get { return ScrollingAppearance; }
            set { ScrollingAppearance = value; }
        }

        public bool UseDividers
        {
            get { return m_useDividers; }
            // Dividers do not move rows, so only the picture is redrawn.
            set { m_useDividers = value; Render(); }
        }

        public bool UseVerticalDivider
        {
            get { return m_useVerticalDivider; }
            set { m_useVerticalDivider = value; Render(); }
        }

        /// <summary>While true, added and removed rows are not laid out.</summary>
        public bool PauseLayoutRedrawing
        {
            get { return m_pauseLayoutRedrawing; }
            // Setting this to false lays the rows out at once. Set it true before many AddControls
            // calls and false afterwards to lay out only once.
            set { m_pauseLayoutRedrawing = value; LayoutRows(); }
        }

        public bool PauseUpdating
        {
            get { return m_pauseUpdating; }
            set { m_pauseUpdating = value; LayoutRows(); }
        }

        #endregion

        #region Scrolling and selection

        /// <summary>The rows one scroll button press moves.</summary>
        public int ScrollingAmount
        {
            get { return m_scrollingAmount; }
            // At least 1, so a button press always moves.
            set { m_scrollingAmount = Math.Max(1, value); }
        }

        public ScrollDirection ScrollingDirection { get; set; }

        public int ScrollingSpeed { get; set; }

        public int ScrollingSteps { get; set; }

        public bool UseScrollWrap { get; set; }

        /// <summary>True lets scrolling past the last row start again at the first, and back.</summary>
        public bool AllowScrollWrap
        {
            get { return UseScrollWrap; }
            set { UseScrollWrap = value; }
        }

        public bool UseSlideScrolling { get; set; }

        public bool AllowSlideScrolling
        {
            get { return UseSlideScrolling; }
            set { UseSlideScrolling = value; }
        }

        public int EnhanceSlideScrollingControl { get; set; }

        public bool UseSnapToGrid { get; set; }

        public bool UseDeselection { get; set; }

        /// <summary>True lets a click on the selected row clear the selection.</summary>
        public bool AllowDeselection
        {
            get { return UseDeselection; }
            set { UseDeselection = value; }
        }

        public bool UseSelectionAlwaysVisible { get; set; }

        public bool SelectionAlwaysVisible
        {
            get { return UseSelectionAlwaysVisible; }
            set { UseSelectionAlwaysVisible = value; }
        }

        public bool UseTopRowAlwaysSelected { get; set; }

        /// <summary>True makes the top row the selected row after each scroll.</summary>
        public bool TopRowAlwaysSelected
        {
            get { return UseTopRowAlwaysSelected; }
            set { UseTopRowAlwaysSelected = value; }
        }

        /// <summary>True shows the selected row with the selection box image.</summary>
        public bool ShowSelectedRow
        {
            get { return m_showSelectedRow; }
            set { m_showSelectedRow = value; Render(); }
        }

        public bool UseSelectedRow
        {
            get { return ShowSelectedRow; }
            set { ShowSelectedRow = value; }
        }

        /// <summary>The selected row; -1 for none.</summary>
        public int SelectedRow
        {
            get { return m_selectedRow; }
            // The value is not range-checked; only a row that is in range and shown gets the
            // selection box. No ClickEvent is raised.
            set { m_selectedRow = value; Render(); }
        }

        public int NumberOfSelectedRow
        {
            get { return SelectedRow; }
            set { SelectedRow = value; }
        }

        #endregion

        /// <summary>The list as the box shows it (background, selection, dividers, bar), the size of the box.</summary>
        public Image Image
        {
            // Null while the box has zero size, or when layout was paused before the first render.
            get { return m_rendered; }
        }

        /// <summary>Adds a row of controls at the end of the list.</summary>
        public void AddControls(IList controls)
        {
            AddControls(controls, m_rows.Count);
        }

        /// <summary>Adds a row of controls at the given row index (0 puts it first).</summary>
        public void AddControls(IList controls, int index)
        {
            List<Control> row = new List<Control>();
            // Items that are not controls are skipped. A row left with no controls still takes a
            // height of 1.
            foreach (object item in controls)
            {
                Control control = item as Control;
                if (control == null)
                    continue;
                row.Add(control);
                // A control that is already a child is not added again.
                if (control.Parent != this)
                    Controls.Add(control);
                control.Click += m_rowClick;
            }
            // The index is clamped: -5 puts the row first, and a value past the end appends it.
            index = Math.Max(0, Math.Min(index, m_rows.Count));
            m_rows.Insert(index, row.ToArray());
            // The selection stays on its row: if row 2 is selected and a row is inserted at 1, row
            // 3 is selected.
            if (m_selectedRow >= index)
                m_selectedRow++;
            LayoutRows();
        }

        /// <summary>Removes all rows and disposes their controls.</summary>
        public void ResetControlList()
        {
            ResetControlList(true);
        }

        /// <summary>Removes all rows, disposing their controls when disposeControls is true.</summary>
        public void ResetControlList(bool disposeControls)
        {
            // Handlers are detached and controls removed before disposal. With false, the caller
            // keeps the controls and can use them again.
            foreach (Control[] row in m_rows)
            {
                foreach (Control control in row)
                {
                    control.Click -= m_rowClick;
                    Controls.Remove(control);
                    if (disposeControls)
                        control.Dispose();
                }
            }
            m_rows.Clear();
            // With no rows left, the scroll position and the selection start over.
            m_topRow = 0;
            m_selectedRow = -1;
            LayoutRows();
        }

        /// <summary>Removes all rows and disposes their controls.</summary>
        public void RemoveAllRows()
        {
            ResetControlList(true);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayoutRows();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Bounds span the full list width, so a click between a row's controls selects that
            // row. A hidden row's empty bounds contain no point.
            for (int i = 0; i < m_rowBounds.Count; i++)
            {
                if (m_rowBounds[i].Contains(e.Location))
                {
                    SelectRow(i);
                    return;
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The box is transparent, so whatever lies behind it is painted first.
            GuiUtils.PaintBehind(this, e.Graphics, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Child controls paint themselves on top of this picture.
            if (m_rendered != null)
                e.Graphics.DrawImage(m_rendered, 0, 0, m_rendered.Width, m_rendered.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Image image in m_images.Values)
                {
                    if (image != null)
                        image.Dispose();
                }
                m_images.Clear();
                if (m_rendered != null)
                    m_rendered.Dispose();
                m_rendered = null;
            }
            base.Dispose(disposing);
        }

        private string GetKey(string part)
        {
            string key;
            return m_keys.TryGetValue(part, out key) ? key : null;
        }

        private Image GetImage(string part)
        {
            Image image;
            return m_images.TryGetValue(part, out image) ? image : null;
        }

        private void SetImage(string part, string key)
        {
            // The old image is disposed before the new one is loaded.
            Image old = GetImage(part);
            if (old != null)
                old.Dispose();
            m_keys[part] = key;
            m_images[part] = GuiUtils.LoadBitmap(key);
            Render();
        }

        /// <summary>Gives a scroll button its image and the image's size.</summary>
        private void SetButtonKey(ImageButton button, string key)
        {
            button.DatabaseKey = key;
            // Only the image's size is used here; the image is disposed at once.
            using (Image image = GuiUtils.LoadBitmap(key))
            {
                button.Size = image != null && image.Width > 1 ? image.Size : new Size(DefaultButtonSide, DefaultButtonSide);
            }
            LayoutRows();
        }

        /// <summary>The area the rows are laid out in.</summary>
        private Rectangle ListArea
        {
            get
            {
                // With the bar hidden, the rows take the full width.
                int buttons = m_hideScrollBar ? 0 : Math.Max(m_upButton.Width, m_downButton.Width);
                int left = m_borderAroundScrollList + m_leftMargin;
                int top = m_borderAroundScrollList + m_topMargin;
                // Math.Max keeps the width and height at zero or more when the box is smaller than
                // its borders.
                return Rectangle.FromLTRB(left, top, Math.Max(left, Width - m_borderAroundScrollList - buttons),
                    Math.Max(top, Height - m_borderAroundScrollList));
            }
        }

        private static int RowHeight(Control[] row)
        {
            // At least 1, so a row with no controls still counts in scrolling.
            int height = 1;
            foreach (Control control in row)
                height = Math.Max(height, control.Height);
            return height;
        }

        /// <summary>The highest top row that still fills the list area.</summary>
        private int MaxTopRow()
        {
            // Walks up from the last row, adding heights and gaps until the next row would not
            // fit. With an area 100 high and rows 40 high with a gap of 10: 40, then 90, then 140
            // is too much, so the last two rows show. The last row always counts, even if it is
            // taller than the area. With no rows, the result is 0.
            int available = ListArea.Height;
            int used = 0;
            int top = m_rows.Count;
            while (top > 0)
            {
                // A gap is counted only below a row that has another row after it.
                int needed = RowHeight(m_rows[top - 1]) + (top < m_rows.Count ? m_borderBetweenRows : 0);
                if (used + needed > available && top < m_rows.Count)
                    break;
                used += needed;
                top--;
            }
            return top;
        }

        private void LayoutRows()
        {
            // While paused nothing moves; the bounds and the picture keep their last state.
            if (m_pauseLayoutRedrawing || m_pauseUpdating)
                return;
            Rectangle area = ListArea;
            m_rowBounds.Clear();
            int y = area.Top;
            bool full = false;
            for (int r = 0; r < m_rows.Count; r++)
            {
                Control[] row = m_rows[r];
                int height = RowHeight(row);
                // The top row always shows, even if it is too tall for the area. Once a row does
                // not fit, every row below it is hidden too, even shorter ones.
                bool shown = r >= m_topRow && !full && (r == m_topRow || y + height <= area.Bottom);
                if (r >= m_topRow && !shown)
                    full = true;
                int x = area.Left;
                foreach (Control control in row)
                {
                    // Rows above the top row are hidden as well.
                    control.Visible = shown;
                    if (shown)
                    {
                        control.Location = new Point(x, y);
                        x += control.Width + m_borderBetweenControls;
                    }
                }
                m_rowBounds.Add(shown ? new Rectangle(area.Left, y, area.Width, height) : Rectangle.Empty);
                if (shown)
                    y += height + m_borderBetweenRows;
            }
            // The buttons are placed before Render because RenderBar takes the track from their
            // positions.
            PlaceButtons();
            Render();
        }

        private void PlaceButtons()
        {
            m_upButton.Visible = m_downButton.Visible = !m_hideScrollBar;
            m_downButton.Location = new Point(Width - m_downButton.Width, Height - m_downButton.Height);
            // LowerRight stacks both buttons at the bottom right with the track above them;
            // otherwise up sits at the top, down at the bottom, and the track lies between them.
            if (m_scrollBarType == ScrollBarType.LowerRight)
                m_upButton.Location = new Point(Width - m_upButton.Width, m_downButton.Top - m_upButton.Height);
            else
                m_upButton.Location = new Point(Width - m_upButton.Width, 0);
            // With wrapping, both buttons stay enabled whenever there are rows.
            bool wrap = UseScrollWrap && m_rows.Count > 0;
            m_upButton.Enabled = m_topRow > 0 || wrap;
            m_downButton.Enabled = m_topRow < MaxTopRow() || wrap;
        }

        /// <summary>Draws background, selection box, dividers, bar and knob into the box's picture.</summary>
        private void Render()
        {
            if (m_pauseLayoutRedrawing || m_pauseUpdating)
                return;
            // The old bitmap is kept until the new one is made, then disposed.
            Bitmap old = m_rendered;
            m_rendered = null;
            if (Width > 0 && Height > 0)
            {
                m_rendered = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(m_rendered))
                {
                    RenderList(g);
                    if (!m_hideScrollBar)
                        RenderBar(g);
                }
            }
            if (old != null)
                old.Dispose();
            // Children are repainted too, since they show this picture through.
            Invalidate(true);
            EventHandler handler = ImageChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void RenderList(Graphics g)
        {
            Image background = GetImage("Background");
            if (background != null)
                g.DrawImage(background, 0, 0, Width, Height);
            if (m_showSelectedRow && m_selectedRow >= 0 && m_selectedRow < m_rowBounds.Count && !m_rowBounds[m_selectedRow].IsEmpty)
            {
                Image box = GetImage("SelectionBox");
                // Without a usable box image, the row gets the highlight colour at alpha 96.
                if (box != null && box.Width > 1)
                {
                    g.DrawImage(box, m_rowBounds[m_selectedRow]);
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(96, SystemColors.Highlight)))
                    {
                        g.FillRectangle(brush, m_rowBounds[m_selectedRow]);
                    }
                }
            }
            Image divider = GetImage("Divider");
            Image verticalDivider = GetImage("VerticalDivider");
            Rectangle area = ListArea;
            for (int r = 0; r < m_rowBounds.Count; r++)
            {
                Rectangle bounds = m_rowBounds[r];
                if (bounds.IsEmpty)
                    continue;
                // Dividers go only between two shown rows, centred in the gap: with a gap of 10
                // and a divider 4 high, it starts 3 pixels below the row.
                if (m_useDividers && divider != null && r + 1 < m_rowBounds.Count && !m_rowBounds[r + 1].IsEmpty)
                    g.DrawImage(divider, bounds.Left, bounds.Bottom + (m_borderBetweenRows - divider.Height) / 2, area.Width, divider.Height);
                if (m_useVerticalDivider && verticalDivider != null)
                {
                    Control[] row = m_rows[r];
                    for (int c = 0; c + 1 < row.Length; c++)
                    {
                        // Centred in the gap after each control except the last, using the
                        // control's actual right edge.
                        int x = row[c].Right + (m_borderBetweenControls - verticalDivider.Width) / 2;
                        g.DrawImage(verticalDivider, x, bounds.Top, verticalDivider.Width, bounds.Height);
                    }
                }
            }
        }

        private void RenderBar(Graphics g)
        {
            Image bar = GetImage("ScrollBar");
            Image knob = GetImage("ScrollKnob");
            int left = Width - Math.Max(m_upButton.Width, m_downButton.Width);
            Rectangle track = m_scrollBarType == ScrollBarType.LowerRight
                ? Rectangle.FromLTRB(left, 0, Width, m_upButton.Top)
                : Rectangle.FromLTRB(left, m_upButton.Bottom, Width, m_downButton.Top);
            // With no room for a track, neither the bar nor the knob is drawn.
            if (track.Height <= 0)
                return;
            if (bar != null)
                g.DrawImage(bar, track);
            int maxTop = MaxTopRow();
            if (knob != null && knob.Width > 1 && maxTop > 0)
            {
                // The knob moves in proportion to the scroll position: a track 200 high, a knob 20
                // high, maxTop 4 and top row 1 give 45 pixels down. The long keeps the product
                // from overflowing, and Math.Min stops the knob past the end if rows were removed.
                int y = track.Top + (int)((long)(track.Height - knob.Height) * Math.Min(m_topRow, maxTop) / maxTop);
                g.DrawImage(knob, track.Left + (track.Width - knob.Width) / 2, y, knob.Width, knob.Height);
            }
        }

        private void ScrollRows(int direction)
        {
            if (m_rows.Count == 0)
                return;
            int maxTop = MaxTopRow();
            int top = m_topRow + direction * m_scrollingAmount;
            // A step past either end stops at that end; it wraps only when the box is already
            // there. So one press reaches the last row and the next press goes back to the first.
            if (top > maxTop)
                top = UseScrollWrap && m_topRow == maxTop ? 0 : maxTop;
            else if (top < 0)
                top = UseScrollWrap && m_topRow == 0 ? maxTop : 0;
            if (top == m_topRow)
                return;
            m_topRow = top;
            // The top row becomes selected without a ClickEvent.
            if (UseTopRowAlwaysSelected)
                m_selectedRow = m_topRow;
            LayoutRows();
            ScrollEventHandler handler = ScrollEvent;
            if (handler != null)
                handler(m_topRow);
        }

        private void SelectRow(int row)
        {
            // With deselection, a click on the selected row clears it, and ClickEvent receives -1.
            m_selectedRow = UseDeselection && row == m_selectedRow ? -1 : row;
            Render();
            ClickEventHandler handler = ClickEvent;
            if (handler != null)
                handler(m_selectedRow);
        }

        private void UpButton_Click(object sender, EventArgs e)
        {
            ScrollRows(-1);
        }

        private void DownButton_Click(object sender, EventArgs e)
        {
            ScrollRows(1);
        }

        private void RowControl_Click(object sender, EventArgs e)
        {
            // The first row that holds the clicked control is the one selected.
            for (int r = 0; r < m_rows.Count; r++)
            {
                if (Array.IndexOf(m_rows[r], sender) >= 0)
                {
                    SelectRow(r);
                    return;
                }
            }
        }
    }
}
