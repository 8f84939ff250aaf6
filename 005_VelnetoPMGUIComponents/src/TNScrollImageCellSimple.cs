/*
 * A thumbnail cell for a kiosk scroller that stacks a background image box, an image viewer, a
 * blinking "please wait" label, a video glyph and a video time label. Whether the glyph shows
 * depends on video mode, the glyph flag and picture visibility, so several setters recompute it
 * and refresh backgrounds. A mouse press on any child goes to one handler: in video mode it raises
 * ExtractVideoButtonClicked, otherwise it is raised as this control's own MouseDown. The
 * please-wait label is driven by a timer that waits INITIAL_DELAY and then toggles every
 * BLINK_DELAY; hiding it, or disposing the cell, stops and releases that timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.GUIComponents
{
	public class TNScrollImageCellSimple : KioskUserControlBase, ITopLevelKioskWindow, IBatchSelectionImageCell3, IBatchSelectionImageCell2, IBatchSelectionImageCell
	{
		/// <summary>
		/// Milliseconds before the please-wait label first appears. The tick handler compares the
		/// timer's Interval with this value to spot the first tick, for example showing the label
		/// at 1000 ms and then toggling it every 250 ms.
		/// </summary>
		protected int INITIAL_DELAY = 1000;

		protected int BLINK_DELAY = 250;

		private int _quantity = 0;

		/// <summary>
		/// A value of -1 means no limit. Any other value clamps Quantity in both the Quantity and
		/// MaximumQuantity setters.
		/// </summary>
		private int _maximumQuantity = -1;

		private int _cellIndex = 0;

		private bool _toggleMode = false;

		private System.Windows.Forms.Timer _pleaseWaitTimer;

		protected string _regularBackgroundDatabaseKey = "TN20ImageCell.RegularBackground";

		protected string _selectionIconSelectedDatabaseKey = "TN6ImageCell.SelectedIcon";

		protected string _selectionIconNotSelectedDatabaseKey = "TN6ImageCell.UnSelectedIcon";

		private bool _minimizedSelection = false;

		/// <summary>
		/// Starts true. The Expanded setter reruns ExpandedStateChanged only when the value
		/// actually changes.
		/// </summary>
		private bool _expanded = true;

		protected ImageBox imageBoxBackground;

		private bool _pictureVisible = true;

		private bool _selectable = true;

		private string _filename = "";

		protected ImaViewer imaViewer;

		private bool _videoMode = false;

		private bool _videoSelectable = true;

		protected ImageBox imageBoxVideoGlyph;

		protected TransparentLabel transparentLabelVideoTime;

		private bool _showProductLabel = true;

		protected TransparentLabel transparentLabelPleaseWait;

		private bool _showVideoTimeLabel = true;

		private bool _showVideoGlyph = true;

		private Container components = null;

		public string setImageBoxBackground
		{
			set
			{
				this.imageBoxBackground.DatabaseKey = value;
			}
		}

		public string RegularBackgroundDatabaseKey
		{
			get
			{
				return this._regularBackgroundDatabaseKey;
			}
			set
			{
				this._regularBackgroundDatabaseKey = value;
				// The key is always stored, but the visibility refresh only runs while the cell is
				// collapsed.
				if (!this._expanded)
				{
					this.ExpandedStateChanged();
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool PleaseWaitVisible
		{
			set
			{
				if (value)
				{
					this.ShowPleaseWaitNotification();
				}
				else
				{
					this.HidePleaseWaitNotification();
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool ToggleMode
		{
			get
			{
				return this._toggleMode;
			}
			set
			{
				this._toggleMode = value;
				this.ExpandedStateChanged();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool QuantityControlsVisible
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public int CellIndex
		{
			get
			{
				return this._cellIndex;
			}
			set
			{
				this._cellIndex = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool PictureVisible
		{
			get
			{
				return this._pictureVisible;
			}
			set
			{
				this._pictureVisible = value;
				this.imaViewer.Visible = this._pictureVisible;
				// The glyph shows only when video mode, the glyph flag and picture visibility are
				// all true. The VideoMode setter uses the same rule.
				this.imageBoxVideoGlyph.Visible = (this._videoMode && this._showVideoGlyph && this._pictureVisible);
				this.imageBoxVideoGlyph.RefreshBackground();
				this.imageBoxBackground.RefreshBackground();
				this.imageBoxVideoGlyph.RefreshBackground();
				this.transparentLabelVideoTime.RefreshBackground();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Filename
		{
			get
			{
				return this._filename;
			}
			set
			{
				this._filename = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ImageID
		{
			get
			{
				// Always returns a single space, and the setter discards its value.
				return " ";
			}
			set
			{
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Picture
		{
			get
			{
				return this.imaViewer.Image;
			}
			set
			{
				this.imaViewer.PreRenderedImageSource = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImaViewer Viewer
		{
			get
			{
				return this.imaViewer;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selectable
		{
			get
			{
				return this._selectable;
			}
			set
			{
				this._selectable = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool MinimizedSelection
		{
			get
			{
				return this._minimizedSelection;
			}
			set
			{
				this._minimizedSelection = value;
				this.ExpandedStateChanged();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				// Outside design mode the name is also copied into Text.
				if (!base.DesignMode)
				{
					this.Text = value;
				}
				base.Name = value;
			}
		}

		public event EventHandler QuantityChanged;

		public event EventHandler EditsButtonClicked;

		public event EventHandler RotateButtonClicked;

		public event EventHandler ImageCellTouched;

		public event EventHandler MouseIsDown;

		public event EventHandler ExtractVideoButtonClicked;

		public TNScrollImageCellSimple()
		{
			this.InitializeComponent();
			// Setting VideoTime to an empty string also runs the ShowVideoTimeLabel setter with
			// false. The glyph stays hidden because VideoMode is false before ShowVideoGlyph is
			// cleared.
			this.ShowVideoTimeLabel = false;
			this.VideoMode = false;
			this.VideoSelectable = false;
			this.VideoTime = "";
			this.ShowVideoGlyph = false;
		}

		private void ShowPleaseWaitNotification()
		{
			// The label is hidden first so the blink cycle starts from hidden. An existing timer
			// is stopped and reused, so calling this again restarts the full initial delay instead
			// of continuing the blink.
			this.transparentLabelPleaseWait.Visible = false;
			if (this._pleaseWaitTimer != null)
			{
				this._pleaseWaitTimer.Stop();
			}
			if (this._pleaseWaitTimer == null)
			{
				this._pleaseWaitTimer = new System.Windows.Forms.Timer();
				this._pleaseWaitTimer.Tick += new EventHandler(this._pleaseWaitTimer_Tick);
			}
			this._pleaseWaitTimer.Interval = this.INITIAL_DELAY;
			this._pleaseWaitTimer.Start();
		}

		private void HidePleaseWaitNotification()
		{
			// The timer is stopped, detached, disposed and set to null, so a later show creates a
			// new one. A tick already queued sees the null field and returns.
			this.transparentLabelPleaseWait.Visible = false;
			if (this._pleaseWaitTimer != null)
			{
				try
				{
					this._pleaseWaitTimer.Stop();
					this._pleaseWaitTimer.Tick -= new EventHandler(this._pleaseWaitTimer_Tick);
					this._pleaseWaitTimer.Dispose();
					this._pleaseWaitTimer = null;
				}
				catch (NullReferenceException)
				{
				}
			}
		}

		private void RaiseQuantityChanged()
		{
			// Events in this class are raised with null EventArgs, so handlers must not read their
			// argument.
			if (this.QuantityChanged != null)
			{
				this.QuantityChanged(this, null);
			}
		}

		private void RaiseEditsButtonClicked()
		{
			// Edits and touch events are dropped while Selectable is false. QuantityChanged,
			// MouseIsDown and ExtractVideoButtonClicked are not gated this way.
			if (!this.Selectable)
			{
				return;
			}
			if (this.EditsButtonClicked != null)
			{
				this.EditsButtonClicked(this, null);
			}
		}

		private void RaiseImageCellTouched()
		{
			if (!this.Selectable)
			{
				return;
			}
			if (this.ImageCellTouched != null)
			{
				this.ImageCellTouched(this, null);
			}
		}

		private void RaiseMouseIsDown(Control ctrl)
		{
			// The control's Location is passed as the coordinates, with no button and zero clicks,
			// so handlers get where the control sits and not where the press happened.
			MouseEventArgs mouseArgs = new MouseEventArgs(MouseButtons.None, 0, ctrl.Location.X, ctrl.Location.Y, 0);
			if (this.MouseIsDown != null)
			{
				this.MouseIsDown(this, mouseArgs);
			}
		}

		private void ExpandedStateChanged()
		{
			// Both branches set viewer visibility from _pictureVisible. Only the collapsed branch
			// sets the glyph, and it uses _videoMode alone, ignoring the glyph flag and picture
			// visibility.
			if (this._expanded)
			{
				this.imaViewer.Visible = this._pictureVisible;
			}
			else
			{
				this.imaViewer.Visible = this._pictureVisible;
				this.imageBoxVideoGlyph.Visible = this._videoMode;
			}
			this.imageBoxVideoGlyph.RefreshBackground();
			this.transparentLabelVideoTime.RefreshBackground();
		}

		private void imageButtonEdits_Click(object sender, EventArgs e)
		{
			this.RaiseEditsButtonClicked();
		}

		private void imaViewer_Click(object sender, EventArgs e)
		{
			this.RaiseImageCellTouched();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The timer is released before components so no tick fires on a disposed label.
				this.HidePleaseWaitNotification();
			}
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// In WinForms the first control added is drawn on top. The time label therefore lies above
		/// the glyph, the please-wait label and the viewer, and the docked background lies at the
		/// back. Every child's MouseDown is wired to imaViewer_MouseDown.
		/// </summary>
		private void InitializeComponent()
		{
			this.imageBoxBackground = new ImageBox();
			this.imaViewer = new ImaViewer();
			this.transparentLabelPleaseWait = new TransparentLabel();
			this.imageBoxVideoGlyph = new ImageBox();
			this.transparentLabelVideoTime = new TransparentLabel();
			base.SuspendLayout();
			this.imageBoxBackground.DatabaseKey = "PhotoBook.ScrollerThumbnailBackground";
			this.imageBoxBackground.Dock = DockStyle.Top;
			this.imageBoxBackground.Location = new Point(0, 0);
			this.imageBoxBackground.Name = "imageBoxBackground";
			this.imageBoxBackground.Size = new Size(110, 110);
			this.imageBoxBackground.TabIndex = 0;
			this.imageBoxBackground.MouseDown += new MouseEventHandler(this.imaViewer_MouseDown);
			this.imaViewer.BackColor = SystemColors.Control;
			this.imaViewer.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.imaViewer.ForeColor = Color.White;
			this.imaViewer.Location = new Point(2, 2);
			this.imaViewer.Name = "imaViewer";
			this.imaViewer.Size = new Size(106, 106);
			this.imaViewer.TabIndex = 11;
			this.imaViewer.MouseDown += new MouseEventHandler(this.imaViewer_MouseDown);
			this.transparentLabelPleaseWait.DatabaseKey = "TN6ImageCell.PleaseWait";
			this.transparentLabelPleaseWait.Font = new Font("Arial", 10f);
			this.transparentLabelPleaseWait.FontCategory = TextCategory.DefaultControlText;
			this.transparentLabelPleaseWait.ForeColor = Color.White;
			this.transparentLabelPleaseWait.IdentifierForControl = null;
			this.transparentLabelPleaseWait.Location = new Point(11, 20);
			this.transparentLabelPleaseWait.Name = "transparentLabelPleaseWait";
			this.transparentLabelPleaseWait.Size = new Size(106, 106);
			this.transparentLabelPleaseWait.StaticContentControl = true;
			this.transparentLabelPleaseWait.TabIndex = 12;
			this.transparentLabelPleaseWait.Text = "label";
			this.transparentLabelPleaseWait.TextAlign = ContentAlignment.MiddleCenter;
			this.transparentLabelPleaseWait.TextAlignLocked = false;
			this.transparentLabelPleaseWait.TextColorKey = "ImageCell.PleaseWait";
			this.transparentLabelPleaseWait.TextDatabaseKey = "TN6ImageCell.PleaseWait";
			this.transparentLabelPleaseWait.TextFontCategory = TextCategory.DefaultControlText;
			this.transparentLabelPleaseWait.TextMargin = 0;
			this.transparentLabelPleaseWait.TextOpacity = 255;
			this.transparentLabelPleaseWait.TextTrimming = StringTrimming.EllipsisCharacter;
			this.transparentLabelPleaseWait.TextUseParentText = true;
			this.transparentLabelPleaseWait.Trimming = StringTrimming.EllipsisCharacter;
			this.transparentLabelPleaseWait.Visible = false;
			this.transparentLabelPleaseWait.MouseDown += new MouseEventHandler(this.imaViewer_MouseDown);
			this.imageBoxVideoGlyph.DatabaseKey = "TN6ImageCell.VideoGlyphSmall";
			this.imageBoxVideoGlyph.Location = new Point(32, 35);
			this.imageBoxVideoGlyph.Name = "imageBoxVideoGlyph";
			this.imageBoxVideoGlyph.Size = new Size(47, 40);
			this.imageBoxVideoGlyph.TabIndex = 20;
			this.imageBoxVideoGlyph.Visible = false;
			this.imageBoxVideoGlyph.MouseDown += new MouseEventHandler(this.imaViewer_MouseDown);
			this.transparentLabelVideoTime.BackColor = Color.Transparent;
			this.transparentLabelVideoTime.DatabaseKey = null;
			this.transparentLabelVideoTime.Font = new Font("Arial", 10f);
			this.transparentLabelVideoTime.FontCategory = TextCategory.DefaultControlText;
			this.transparentLabelVideoTime.ForeColor = Color.White;
			this.transparentLabelVideoTime.IdentifierForControl = null;
			this.transparentLabelVideoTime.Location = new Point(0, 90);
			this.transparentLabelVideoTime.Name = "transparentLabelVideoTime";
			this.transparentLabelVideoTime.Size = new Size(106, 19);
			this.transparentLabelVideoTime.StaticContentControl = true;
			this.transparentLabelVideoTime.TabIndex = 21;
			this.transparentLabelVideoTime.Text = "label";
			this.transparentLabelVideoTime.TextAlign = ContentAlignment.BottomCenter;
			this.transparentLabelVideoTime.TextAlignLocked = true;
			this.transparentLabelVideoTime.TextColorKey = "";
			this.transparentLabelVideoTime.TextDatabaseKey = null;
			this.transparentLabelVideoTime.TextFontCategory = TextCategory.DefaultControlText;
			this.transparentLabelVideoTime.TextMargin = 0;
			this.transparentLabelVideoTime.TextOpacity = 255;
			this.transparentLabelVideoTime.TextTrimming = StringTrimming.Word;
			this.transparentLabelVideoTime.TextUseParentText = true;
			this.transparentLabelVideoTime.Trimming = StringTrimming.Word;
			this.transparentLabelVideoTime.MouseDown += new MouseEventHandler(this.imaViewer_MouseDown);
			base.Controls.Add(this.transparentLabelVideoTime);
			base.Controls.Add(this.imageBoxVideoGlyph);
			base.Controls.Add(this.transparentLabelPleaseWait);
			base.Controls.Add(this.imaViewer);
			base.Controls.Add(this.imageBoxBackground);
			base.Name = "TNScrollImageCellSimple";
			base.Size = new Size(110, 110);
			base.ResumeLayout(false);
		}

		public bool Expanded
		{
			get
			{
				return this._expanded;
			}
			set
			{
				if (this._expanded == value)
				{
					return;
				}
				this._expanded = value;
				this.ExpandedStateChanged();
			}
		}

		/// <summary>
		/// These setters and the similar ones below take a value and discard it.
		/// </summary>
		public string EditsButtonDatabaseKey
		{
			set
			{
			}
		}

		public string EditsButtonLabelDatabaseKey
		{
			set
			{
			}
		}

		public bool UseAlternateProductText
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public int Quantity
		{
			get
			{
				return this._quantity;
			}
			set
			{
				this._quantity = value;
				// Clamping raises QuantityChanged, but an in-range value does not. With a maximum
				// of 5, setting 8 stores 5 and fires the event, while setting 3 stores 3 silently.
				if (this._maximumQuantity != -1 && this._quantity > this._maximumQuantity)
				{
					this._quantity = this._maximumQuantity;
					this.RaiseQuantityChanged();
				}
				this.SetQuantityControls();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public int MaximumQuantity
		{
			get
			{
				return this._maximumQuantity;
			}
			set
			{
				this._maximumQuantity = value;
				// Lowering the limit below the current quantity clamps it. A quantity of 8 with a
				// new maximum of 5 becomes 5 and fires QuantityChanged. Setting -1 lifts the limit
				// and leaves the quantity unchanged.
				if (this._maximumQuantity != -1 && this._quantity > this._maximumQuantity)
				{
					this._quantity = this._maximumQuantity;
					this.RaiseQuantityChanged();
				}
				this.SetQuantityControls();
			}
		}

		private void SetQuantityControls()
		{
		}

		public string AlternateProductText
		{
			get
			{
				return "";
			}
			set
			{
			}
		}

		public string ProductInfo
		{
			set
			{
			}
		}

		public bool WarningVisible
		{
			set
			{
			}
		}

		public bool EditsButtonVisible
		{
			set
			{
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool ShowFrame
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool ShowProductLabel
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool ShowVideoGlyph
		{
			get
			{
				return this._showVideoGlyph;
			}
			set
			{
				this._showVideoGlyph = value;
				// The glyph is shown straight from this value without checking video mode or
				// picture visibility. A later VideoMode or PictureVisible change recomputes it
				// with the full rule.
				this.imageBoxVideoGlyph.Visible = value;
				this.imageBoxVideoGlyph.RefreshBackground();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowVideoTimeLabel
		{
			get
			{
				return this._showVideoTimeLabel;
			}
			set
			{
				this._showVideoTimeLabel = value;
				this.transparentLabelVideoTime.Visible = value;
				this.transparentLabelVideoTime.RefreshBackground();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool VideoMode
		{
			get
			{
				return this._videoMode;
			}
			set
			{
				this._videoMode = value;
				this.imageBoxVideoGlyph.Visible = (this._videoMode && this._showVideoGlyph && this._pictureVisible);
				this.imageBoxBackground.RefreshBackground();
				this.imageBoxVideoGlyph.RefreshBackground();
				this.transparentLabelVideoTime.RefreshBackground();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool VideoSelectable
		{
			get
			{
				return this._videoSelectable;
			}
			set
			{
				this._videoSelectable = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string VideoTime
		{
			get
			{
				return this.transparentLabelVideoTime.Text;
			}
			set
			{
				this.transparentLabelVideoTime.Text = value;
				// The label's text is checked after assignment: empty text hides the time label
				// and any other text shows it.
				if (this.transparentLabelVideoTime.Text.Equals(""))
				{
					this.ShowVideoTimeLabel = false;
				}
				else
				{
					this.ShowVideoTimeLabel = true;
				}
			}
		}

		/// <summary>
		/// Explicit interface members pass straight through to the base control's Visible and
		/// Update.
		/// </summary>
		bool IBatchSelectionImageCell.Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
			}
		}

		void IBatchSelectionImageCell.Update()
		{
			base.Update();
		}

		private void imaViewer_MouseDown(object sender, MouseEventArgs e)
		{
			// In video mode a press raises ExtractVideoButtonClicked and not MouseDown. Otherwise
			// the child's MouseEventArgs are forwarded unchanged, so their coordinates are
			// relative to the child that was pressed.
			if (this.VideoMode)
			{
				if (this.ExtractVideoButtonClicked != null)
				{
					this.ExtractVideoButtonClicked(this, null);
				}
			}
			else
			{
				this.OnMouseDown(e);
			}
		}

		private void _pleaseWaitTimer_Tick(object sender, EventArgs e)
		{
			// A tick can arrive after HidePleaseWaitNotification has cleared the field.
			if (this._pleaseWaitTimer == null)
			{
				return;
			}
			try
			{
				// Only the first tick still carries the initial interval. It switches the timer to
				// the blink interval, and every tick, the first included, flips the label.
				if (this._pleaseWaitTimer.Interval == this.INITIAL_DELAY)
				{
					this._pleaseWaitTimer.Interval = this.BLINK_DELAY;
				}
				this.transparentLabelPleaseWait.Visible = !this.transparentLabelPleaseWait.Visible;
			}
			catch (NullReferenceException ex)
			{
				// The exception is rethrown only while the timer still exists. If the timer was
				// cleared during the tick, the exception is swallowed.
				if (this._pleaseWaitTimer != null)
				{
					throw ex;
				}
			}
		}
	}
}
