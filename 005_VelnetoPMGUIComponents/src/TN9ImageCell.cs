/*
 * Implements a kiosk thumbnail cell that shows one picture with filename and ID labels and
 * switches between two layouts: an expanded one with a small viewer and an optional extract-video
 * button, and a collapsed one with a large viewer, a video glyph and a video-time label. Clicks on
 * most child controls go through imaViewer_Click to raise ImageCellTouched, and the extract button
 * raises ExtractVideoButtonClicked; both are suppressed while Selectable is false. Child
 * visibility is computed from shared flags such as _expanded, _pictureVisible, _videoMode and
 * _showVideoGlyph. Each setter recomputes only the controls it touches, so the final layout
 * depends on the order in which properties are set. A please-wait label starts blinking on a
 * WinForms timer after an initial delay, and several interface members are fixed-value stubs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;
using System.IO;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Implements four versions of the batch-selection cell interface at once, so each member here
    /// serves whichever version a caller holds.
    /// </summary>
    public class TN9ImageCell : KioskUserControlBase, IBatchSelectionImageCell3, IBatchSelectionImageCell2, IBatchSelectionImageCell, IBatchSelectionImageCell4
    {
        /// <summary>
        /// Fills the whole cell and sits at the back of the z-order; clicks on it also count as
        /// touching the cell.
        /// </summary>
        private ImageBox imageBoxBackground;
        private ImageBox imageBoxWarning;
        private TransparentLabel transparentLabelFilename;
        private TransparentLabel transparentLabelID;
        /// <summary>
        /// Large viewer, shown in the collapsed layout; its ImageChanged event drives the filename
        /// and ID labels.
        /// </summary>
        private ImaViewer imaViewer;
        /// <summary>
        /// Smaller viewer, shown in the expanded layout; it receives the same Picture as imaViewer.
        /// </summary>
        private ImaViewer imaViewerSmall;
        private TransparentLabel transparentLabelMakePictures;
        private TransparentLabel transparentLabelExtractVideo;
        private ImageButton imageButtonExtractVideo;
        private ImageBox imageBoxVideoGlyph;
        private TransparentLabel transparentLabelVideoTime;
        /// <summary>
        /// Blinking notification label, driven only by the please-wait timer; it has no click
        /// handler, so clicks on it do not touch the cell.
        /// </summary>
        private TransparentLabel transparentLabelPleaseWait;
        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public TN9ImageCell()
        {
            InitializeComponent();

            // Only the large viewer is subscribed, so image changes on imaViewerSmall do not reach
            // the labels; Dispose removes both subscriptions.
            this.imaViewer.ImageChanged += this.transparentLabelFilename.UnderlyingImageChangedHandler;
            this.imaViewer.ImageChanged += this.transparentLabelID.UnderlyingImageChangedHandler;
        }

        /// <summary>
        /// In WinForms the control added first is drawn on top, so the Controls.Add order at the
        /// end puts transparentLabelVideoTime in front and imageBoxBackground behind everything.
        /// Every visual child except the please-wait label routes Click and DoubleClick to
        /// imaViewer_Click, while the extract button handles only Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.imageBoxBackground = new ImageBox();
            this.imageBoxWarning = new ImageBox();
            this.transparentLabelFilename = new TransparentLabel();
            this.transparentLabelID = new TransparentLabel();
            this.imaViewer = new ImaViewer();
            this.transparentLabelPleaseWait = new TransparentLabel();
            this.imaViewerSmall = new ImaViewer();
            this.transparentLabelMakePictures = new TransparentLabel();
            this.transparentLabelExtractVideo = new TransparentLabel();
            this.imageButtonExtractVideo = new ImageButton();
            this.imageBoxVideoGlyph = new ImageBox();
            this.transparentLabelVideoTime = new TransparentLabel();
            this.SuspendLayout();
            // 
            // imageBoxBackground
            // 
            this.imageBoxBackground.DatabaseKey = "TN9ImageCell.Background";
            this.imageBoxBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageBoxBackground.Location = new System.Drawing.Point(0, 0);
            this.imageBoxBackground.Name = "imageBoxBackground";
            this.imageBoxBackground.Size = new System.Drawing.Size(214, 202);
            this.imageBoxBackground.TabIndex = 0;
            this.imageBoxBackground.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxBackground.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imageBoxWarning
            // 
            this.imageBoxWarning.DatabaseKey = "TN6ImageCell.WarningGlyph";
            this.imageBoxWarning.Location = new System.Drawing.Point(182, 178);
            this.imageBoxWarning.Name = "imageBoxWarning";
            this.imageBoxWarning.Size = new System.Drawing.Size(22, 21);
            this.imageBoxWarning.TabIndex = 2;
            this.imageBoxWarning.Visible = false;
            this.imageBoxWarning.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxWarning.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelFilename
            // 
            this.transparentLabelFilename.DatabaseKey = null;
            this.transparentLabelFilename.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelFilename.FontCategory = ((TextCategory)(4));
            this.transparentLabelFilename.ForeColor = System.Drawing.Color.White;
            this.transparentLabelFilename.IdentifierForControl = null;
            this.transparentLabelFilename.Location = new System.Drawing.Point(32, 8);
            this.transparentLabelFilename.Name = "transparentLabelFilename";
            this.transparentLabelFilename.Size = new System.Drawing.Size(136, 16);
            this.transparentLabelFilename.StaticContentControl = true;
            this.transparentLabelFilename.TabIndex = 9;
            this.transparentLabelFilename.Text = "transparentLabel1isjusttoolong!";
            this.transparentLabelFilename.TextAlignLocked = true;
            this.transparentLabelFilename.TextColorKey = "ImageCell.Filename";
            this.transparentLabelFilename.TextDatabaseKey = null;
            this.transparentLabelFilename.TextFontCategory = ((TextCategory)(4));
            this.transparentLabelFilename.TextMargin = 0;
            this.transparentLabelFilename.TextOpacity = 255;
            this.transparentLabelFilename.TextTrimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelFilename.TextUseParentText = true;
            this.transparentLabelFilename.Trimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelFilename.UseMnemonic = false;
            this.transparentLabelFilename.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelFilename.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelID
            // 
            this.transparentLabelID.DatabaseKey = null;
            this.transparentLabelID.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelID.FontCategory = ((TextCategory)(4));
            this.transparentLabelID.ForeColor = System.Drawing.Color.White;
            this.transparentLabelID.IdentifierForControl = null;
            this.transparentLabelID.Location = new System.Drawing.Point(168, 8);
            this.transparentLabelID.Name = "transparentLabelID";
            this.transparentLabelID.Size = new System.Drawing.Size(40, 16);
            this.transparentLabelID.StaticContentControl = true;
            this.transparentLabelID.TabIndex = 10;
            this.transparentLabelID.Text = "9999A";
            this.transparentLabelID.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.transparentLabelID.TextAlignLocked = true;
            this.transparentLabelID.TextColorKey = "ImageCell.ID";
            this.transparentLabelID.TextDatabaseKey = null;
            this.transparentLabelID.TextFontCategory = ((TextCategory)(4));
            this.transparentLabelID.TextMargin = 0;
            this.transparentLabelID.TextOpacity = 255;
            this.transparentLabelID.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelID.TextUseParentText = true;
            this.transparentLabelID.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelID.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelID.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imaViewer
            // 
            this.imaViewer.BackColor = System.Drawing.Color.SteelBlue;
            this.imaViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.imaViewer.ForeColor = System.Drawing.Color.White;
            this.imaViewer.Location = new System.Drawing.Point(12, 11);
            this.imaViewer.Name = "imaViewer";
            this.imaViewer.Size = new System.Drawing.Size(190, 180);
            this.imaViewer.TabIndex = 11;
            this.imaViewer.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imaViewer.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelPleaseWait
            // 
            this.transparentLabelPleaseWait.DatabaseKey = "TN6ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelPleaseWait.FontCategory = ((TextCategory)(6));
            this.transparentLabelPleaseWait.ForeColor = System.Drawing.Color.White;
            this.transparentLabelPleaseWait.IdentifierForControl = null;
            this.transparentLabelPleaseWait.Location = new System.Drawing.Point(13, 27);
            this.transparentLabelPleaseWait.Name = "transparentLabelPleaseWait";
            this.transparentLabelPleaseWait.Size = new System.Drawing.Size(190, 172);
            this.transparentLabelPleaseWait.StaticContentControl = true;
            this.transparentLabelPleaseWait.TabIndex = 12;
            this.transparentLabelPleaseWait.Text = "label";
            this.transparentLabelPleaseWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.transparentLabelPleaseWait.TextAlignLocked = false;
            this.transparentLabelPleaseWait.TextColorKey = "ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.TextDatabaseKey = "TN6ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.TextFontCategory = ((TextCategory)(6));
            this.transparentLabelPleaseWait.TextMargin = 0;
            this.transparentLabelPleaseWait.TextOpacity = 255;
            this.transparentLabelPleaseWait.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelPleaseWait.TextUseParentText = true;
            this.transparentLabelPleaseWait.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelPleaseWait.Visible = false;
            // 
            // imaViewerSmall
            // 
            this.imaViewerSmall.BackColor = System.Drawing.Color.SteelBlue;
            this.imaViewerSmall.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.imaViewerSmall.ForeColor = System.Drawing.Color.White;
            this.imaViewerSmall.Location = new System.Drawing.Point(81, 24);
            this.imaViewerSmall.Name = "imaViewerSmall";
            this.imaViewerSmall.Size = new System.Drawing.Size(120, 115);
            this.imaViewerSmall.TabIndex = 14;
            this.imaViewerSmall.Visible = false;
            this.imaViewerSmall.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imaViewerSmall.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelMakePictures
            // 
            this.transparentLabelMakePictures.DatabaseKey = "TN6ImageCell.MakePictures";
            this.transparentLabelMakePictures.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelMakePictures.FontCategory = ((TextCategory)(3));
            this.transparentLabelMakePictures.ForeColor = System.Drawing.Color.White;
            this.transparentLabelMakePictures.IdentifierForControl = null;
            this.transparentLabelMakePictures.Location = new System.Drawing.Point(230, 578);
            this.transparentLabelMakePictures.Name = "transparentLabelMakePictures";
            this.transparentLabelMakePictures.Size = new System.Drawing.Size(190, 16);
            this.transparentLabelMakePictures.StaticContentControl = true;
            this.transparentLabelMakePictures.TabIndex = 14;
            this.transparentLabelMakePictures.Text = "TN6ImageCell.MakePictures";
            this.transparentLabelMakePictures.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.transparentLabelMakePictures.TextAlignLocked = true;
            this.transparentLabelMakePictures.TextColorKey = "ImageCell1.EditsLabel";
            this.transparentLabelMakePictures.TextDatabaseKey = "TN6ImageCell.MakePictures";
            this.transparentLabelMakePictures.TextFontCategory = ((TextCategory)(3));
            this.transparentLabelMakePictures.TextMargin = 0;
            this.transparentLabelMakePictures.TextOpacity = 255;
            this.transparentLabelMakePictures.TextTrimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelMakePictures.TextUseParentText = true;
            this.transparentLabelMakePictures.Trimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelMakePictures.UseMnemonic = false;
            // 
            // transparentLabelExtractVideo
            // 
            this.transparentLabelExtractVideo.DatabaseKey = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelExtractVideo.FontCategory = ((TextCategory)(4));
            this.transparentLabelExtractVideo.ForeColor = System.Drawing.Color.White;
            this.transparentLabelExtractVideo.IdentifierForControl = null;
            this.transparentLabelExtractVideo.Location = new System.Drawing.Point(520, 573);
            this.transparentLabelExtractVideo.Name = "transparentLabelExtractVideo";
            this.transparentLabelExtractVideo.Size = new System.Drawing.Size(113, 22);
            this.transparentLabelExtractVideo.StaticContentControl = true;
            this.transparentLabelExtractVideo.TabIndex = 14;
            this.transparentLabelExtractVideo.Text = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.transparentLabelExtractVideo.TextAlignLocked = true;
            this.transparentLabelExtractVideo.TextColorKey = "ImageCell1.EditsLabel";
            this.transparentLabelExtractVideo.TextDatabaseKey = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.TextFontCategory = ((TextCategory)(4));
            this.transparentLabelExtractVideo.TextMargin = 0;
            this.transparentLabelExtractVideo.TextOpacity = 255;
            this.transparentLabelExtractVideo.TextTrimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelExtractVideo.TextUseParentText = true;
            this.transparentLabelExtractVideo.Trimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelExtractVideo.UseMnemonic = false;
            // 
            // imageButtonExtractVideo
            // 
            this.imageButtonExtractVideo.AudioCategory = ((AudioCategory)(3));
            this.imageButtonExtractVideo.DatabaseKey = "TN6ImageCell.ExtractVideo";
            this.imageButtonExtractVideo.FontCategory = ((TextCategory)(12));
            this.imageButtonExtractVideo.Hilighted = false;
            this.imageButtonExtractVideo.IdentifierForControl = null;
            this.imageButtonExtractVideo.Location = new System.Drawing.Point(8, 112);
            this.imageButtonExtractVideo.Name = "imageButtonExtractVideo";
            this.imageButtonExtractVideo.Size = new System.Drawing.Size(79, 79);
            this.imageButtonExtractVideo.StaticContentControl = true;
            this.imageButtonExtractVideo.TabIndex = 15;
            this.imageButtonExtractVideo.Text = "imageButtonExtractVideo";
            this.imageButtonExtractVideo.TextAlignLocked = false;
            this.imageButtonExtractVideo.TextColorKey = null;
            this.imageButtonExtractVideo.TextDatabaseKey = null;
            this.imageButtonExtractVideo.TextFontCategory = ((TextCategory)(12));
            this.imageButtonExtractVideo.TextMargin = 0;
            this.imageButtonExtractVideo.TextOpacity = 255;
            this.imageButtonExtractVideo.TextTrimming = System.Drawing.StringTrimming.Word;
            this.imageButtonExtractVideo.TextUseParentText = false;
            this.imageButtonExtractVideo.Trimming = System.Drawing.StringTrimming.Word;
            this.imageButtonExtractVideo.Visible = false;
            this.imageButtonExtractVideo.Click += new System.EventHandler(this.imageButtonExtractVideo_Click);
            // 
            // imageBoxVideoGlyph
            // 
            this.imageBoxVideoGlyph.DatabaseKey = "TN6ImageCell.VideoGlyphMedium";
            this.imageBoxVideoGlyph.Location = new System.Drawing.Point(76, 70);
            this.imageBoxVideoGlyph.Name = "imageBoxVideoGlyph";
            this.imageBoxVideoGlyph.Size = new System.Drawing.Size(62, 53);
            this.imageBoxVideoGlyph.TabIndex = 18;
            this.imageBoxVideoGlyph.Visible = false;
            this.imageBoxVideoGlyph.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxVideoGlyph.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelVideoTime
            // 
            this.transparentLabelVideoTime.DatabaseKey = null;
            this.transparentLabelVideoTime.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelVideoTime.FontCategory = ((TextCategory)(4));
            this.transparentLabelVideoTime.ForeColor = System.Drawing.Color.White;
            this.transparentLabelVideoTime.IdentifierForControl = null;
            this.transparentLabelVideoTime.Location = new System.Drawing.Point(41, 182);
            this.transparentLabelVideoTime.Name = "transparentLabelVideoTime";
            this.transparentLabelVideoTime.Size = new System.Drawing.Size(127, 15);
            this.transparentLabelVideoTime.StaticContentControl = true;
            this.transparentLabelVideoTime.TabIndex = 19;
            this.transparentLabelVideoTime.Text = "";
            this.transparentLabelVideoTime.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.transparentLabelVideoTime.TextAlignLocked = true;
            this.transparentLabelVideoTime.TextColorKey = "";
            this.transparentLabelVideoTime.TextDatabaseKey = null;
            this.transparentLabelVideoTime.TextFontCategory = ((TextCategory)(4));
            this.transparentLabelVideoTime.TextMargin = 0;
            this.transparentLabelVideoTime.TextOpacity = 255;
            this.transparentLabelVideoTime.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelVideoTime.TextUseParentText = true;
            this.transparentLabelVideoTime.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelVideoTime.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelVideoTime.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // TN9ImageCell
            // 
            this.Controls.Add(this.transparentLabelVideoTime);
            this.Controls.Add(this.imageBoxVideoGlyph);
            this.Controls.Add(this.imageButtonExtractVideo);
            this.Controls.Add(this.transparentLabelExtractVideo);
            this.Controls.Add(this.transparentLabelMakePictures);
            this.Controls.Add(this.transparentLabelID);
            this.Controls.Add(this.transparentLabelFilename);
            this.Controls.Add(this.imageBoxWarning);
            this.Controls.Add(this.imaViewerSmall);
            this.Controls.Add(this.imaViewer);
            this.Controls.Add(this.transparentLabelPleaseWait);
            this.Controls.Add(this.imageBoxBackground);
            this.Name = "TN9ImageCell";
            this.Size = new System.Drawing.Size(214, 202);
            this.ResumeLayout(false);
        }

        #region BatchSelectionImageCell implementation

        private string _warningGlyphDatabaseKey = "TN6ImageCell.WarningGlyph";

        private bool _pictureVisible = true;

        private bool _selectable = true;

        private bool _warningVisible = false;

        private string _regularBackgroundDatabaseKey = "TN9ImageCell.background";
        
        /// <summary>
        /// Timer intervals are in milliseconds, so the please-wait label first appears 1000 ms
        /// after it is requested.
        /// </summary>
        protected int INITIAL_DELAY = 1000;

        /// <summary>
        /// After the first tick, the label toggles every 250 ms, giving a 500 ms on/off cycle.
        /// </summary>
        protected int BLINK_DELAY = 250;

        private int _cellIndex;

        private int _quantity;

        /// <summary>
        /// A value of -1 means no cap; any other value, including another negative one, clamps
        /// Quantity.
        /// </summary>
        private int _maximumQuantity=-1;

        /// <summary>
        /// Starts true, but _layoutApplied being false makes the first Expanded assignment apply
        /// the layout even when the value is unchanged.
        /// </summary>
        protected bool _expanded = true;

        /// <summary>
        /// Set by ExpandedStateChanged so that later assignments of an unchanged Expanded value are
        /// skipped.
        /// </summary>
        private bool _layoutApplied = false;

        protected bool _toggleMode = false;

        private bool _videoMode = false;

        private bool _hideProductLabel = false;

        /// <summary>
        /// Read only by the VideoMode setter; the collapsed branch of ExpandedStateChanged uses
        /// _showVideoTimeLabel instead.
        /// </summary>
        private bool _hideVideoTimeLabel = false;

        /// <summary>
        /// Stored and returned only; neither event raiser checks it.
        /// </summary>
        private bool _videoSelectable = true;

        private bool _showProductLabel = true;

        private bool _showVideoTimeLabel = true;

        private bool _showVideoGlyph = true;

        private bool _minimizedSelection = false;

        #region Nominal BatchSelectionImageCell properties

        /// <summary>
        /// Returns null and discards any value; the cell has no edits button.
        /// </summary>
        public string EditsButtonDatabaseKey
        {
            // no-op
            get { return null; }
            set { }
        }

        public string EditsButtonLabelDatabaseKey
        {
            // no-op
            get { return null; }
            set { }
        }

        /// <summary>
        /// Inert: the expanded layout uses _regularBackgroundDatabaseKey like the collapsed one.
        /// </summary>
        public string ExpandedBackgroundDatabaseKey
        {
            // no-op
            get { return null; }
            set { }
        }

        /// <summary>
        /// The new key is not applied immediately; imageBoxBackground picks it up on the next
        /// ExpandedStateChanged.
        /// </summary>
        public string RegularBackgroundDatabaseKey
        {
            get { return _regularBackgroundDatabaseKey; }
            set {
                _regularBackgroundDatabaseKey = value; 
            }
        }

        public string WarningGlyphDatabaseKey
        {
            get { return _warningGlyphDatabaseKey; }
            set {
                // The key is always stored, but it is pushed to imageBoxWarning only while the
                // warning is hidden, so a change made while it is shown does not reach the box
                // here.
                _warningGlyphDatabaseKey = value;
                if(!WarningVisible)
                {
                    imageBoxWarning.DatabaseKey = _warningGlyphDatabaseKey;
                }
            }
        }

        /// <summary>
        /// Write-only: true restarts the delayed blink, and false stops it and releases the timer.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool PleaseWaitVisible
        {
            set {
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

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int CellIndex
        {
            get{return this._cellIndex;}
            set{this._cellIndex = value;}
        }

        /// <summary>
        /// Virtual and only stored; nothing in this class reads it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual bool ToggleMode 
        {
            get{return _toggleMode;}
            set {_toggleMode = value;}
        }

        #region Product Label / ProductInfo

        /// <summary>
        /// Fixed-value stubs: getters return constants and setters discard the value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool UseAlternateProductText // n/a
        {
            get { return false; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string AlternateProductText // n/a
        {
            get { return ""; }
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool QuantityControlsVisible // n/a
        {
            get { return false; }
            set { }
        }

        #endregion

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool PictureVisible
        {
            get { return _pictureVisible; }
            // The viewers follow _expanded directly: expanded gives only the small viewer,
            // collapsed only the large one. For example, with _expanded true and value true,
            // imaViewerSmall is shown and imaViewer and the glyph are hidden. Unlike
            // ExpandedStateChanged, this setter does not check _minimizedSelection.
            set {
                _pictureVisible = value;

                    imaViewerSmall.Visible = _pictureVisible && _expanded;
                    imaViewer.Visible = _pictureVisible && !_expanded;
                    imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible && (!_expanded);
                    imageBoxVideoGlyph.RefreshBackground();

                // The extract button is disabled while no picture is shown; its visibility is
                // decided elsewhere.
                if (_pictureVisible)
                {
                    imageButtonExtractVideo.Enabled = true;
                    imageButtonExtractVideo.RefreshBackground();
                }
                else
                {
                    imageButtonExtractVideo.Enabled = false;
                    imageButtonExtractVideo.RefreshBackground();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool WarningVisible
        {
            get 
            {
                return _warningVisible; 
            }
            set
            {
                _warningVisible = value;
                // The warning glyph appears only when the cell is also selectable; the Selectable
                // setter recomputes the same expression.
                imageBoxWarning.Visible = _warningVisible && _selectable;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Filename
        {
            get { return transparentLabelFilename.Text; }

            set
            {
                // Drops the directory and the extension, so "C:\\img\\IMG_0012.jpg" displays as
                // "IMG_0012"; the getter then returns that shortened text, not the path.
                string txt = Path.GetFileNameWithoutExtension(value);
                transparentLabelFilename.Text = txt;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string ImageID
        {
            get { return transparentLabelID.Text; }
            set { transparentLabelID.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public System.Drawing.Image Picture
        {
            // Write-only; both viewers get the same image, so switching layouts needs no reload.
            set 
            {
                imaViewer.PreRenderedImageSource = value;
                imaViewerSmall.PreRenderedImageSource = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Selectable
        {
            get { return _selectable; }
            set
            {
                // Also gates both event raisers, so a non-selectable cell ignores touches and
                // extract clicks.
                _selectable = value;
                imageBoxWarning.Visible = (_warningVisible && _selectable);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool MinimizedSelection
        {
            get { return _minimizedSelection; }
            set 
            { 
                // Reapplies the layout at once; while expanded and minimized, ExpandedStateChanged
                // leaves every child control as it is.
                _minimizedSelection = value;
                ExpandedStateChanged();
            }
        }

        public bool Expanded
        {
            get {return _expanded;}
            set 
            {
                // Once a layout has been applied, setting the same value again does nothing, so
                // the layout is not rebuilt.
                if (_expanded != value || !_layoutApplied)
                {
                    _expanded = value;
                    ExpandedStateChanged();
                }
            }
        }

        /// <summary>
        /// Recomputes the layout from the current flags. The expanded branch runs only when
        /// _minimizedSelection is false and shows the small viewer plus the extract button in video
        /// mode. The collapsed branch always runs and shows the large viewer, with the glyph and
        /// time label depending on video mode. Controls whose visibility changed are told to
        /// RefreshBackground, which matters for the transparent children.
        /// </summary>
        private void ExpandedStateChanged()
        {
            _layoutApplied = true;
            if (_expanded)
            {
                if (!_minimizedSelection)
                {
                    imageBoxBackground.DatabaseKey = _regularBackgroundDatabaseKey;

                    imaViewerSmall.Visible = _pictureVisible;

                    imaViewer.Visible = false;
                    transparentLabelExtractVideo.Visible = false;
                    // The button is shown in video mode but stays disabled if PictureVisible was
                    // set to false.
                    imageButtonExtractVideo.Visible = _videoMode;
                    imageBoxVideoGlyph.Visible = false;
                    transparentLabelMakePictures.Visible = false;
                    transparentLabelVideoTime.Visible = false;

                    transparentLabelMakePictures.RefreshBackground();
                    transparentLabelExtractVideo.RefreshBackground();
                    imageBoxVideoGlyph.RefreshBackground();
                    transparentLabelVideoTime.RefreshBackground();
                }
            }
            else
            {
                imageBoxBackground.DatabaseKey = _regularBackgroundDatabaseKey;

                imaViewerSmall.Visible = false;

                imaViewer.Visible = _pictureVisible;

                imageButtonExtractVideo.Visible = false;
                transparentLabelExtractVideo.Visible = false;
                transparentLabelMakePictures.Visible = false;
                // For example, with video mode on, the glyph enabled and the picture shown, the
                // glyph appears centred over the large viewer.
                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible;
                transparentLabelVideoTime.Visible = _videoMode && _showVideoTimeLabel;
                
                transparentLabelMakePictures.RefreshBackground();
                imageBoxVideoGlyph.RefreshBackground();
                transparentLabelVideoTime.RefreshBackground();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int Quantity
        {
            get { return _quantity; }
            // For example, with MaximumQuantity 5, setting 8 stores 5; with -1, 8 is kept.
            // Negative values are stored as given, and QuantityChanged is not raised.
            set {
                _quantity=value;
                if(_maximumQuantity!=-1 && _quantity > _maximumQuantity)
                {
                    _quantity = _maximumQuantity;
                }
            }
        }

        /// <summary>
        /// Stub: always returns null and ignores assignments.
        /// </summary>
        public string ProductInfo // n/a
        {
            get
            {
                return null;
            }
            set
            {

            }

        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int MaximumQuantity
        {
            get { return _maximumQuantity; }
            set 
            {
                // Lowering the cap clamps the current quantity, so 8 becomes 3 when the cap is set
                // to 3. Raising the cap again does not restore the old value.
                _maximumQuantity = value;
                if(_maximumQuantity!=-1 && _quantity > _maximumQuantity)
                {
                    _quantity = _maximumQuantity;
                }
            }
        }

        public bool EditsButtonVisible
        {
            // no-op
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Empty, so nothing in this class raises EditsButtonClicked; the same holds for
        /// QuantityChanged and RotateButtonClicked.
        /// </summary>
        private void RaiseEditsButtonClicked()
        {
            // no-op
        }

        /// <summary>
        /// Hides the inherited Name. At run time it also copies the value into Text, while in the
        /// designer only Name is set.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Name
        {
            get { return base.Name; }
            set { if(!DesignMode) {this.Text = value; } base.Name = value; }
        }

        /// <summary>
        /// Used to determin whether the cell is in a VideoMode or not
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool VideoMode
        {
            get
            {
                return _videoMode;
            }
            set
            {
                // The visibility computed here ignores _expanded. Setting VideoMode true after
                // Expanded true with a picture shown makes the glyph and time label visible in the
                // expanded layout. The extract button's visibility changes only on the next
                // ExpandedStateChanged.
                _videoMode = value;

                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible;
                imageBoxVideoGlyph.RefreshBackground();

                transparentLabelVideoTime.Visible = _videoMode && (!_hideVideoTimeLabel);
                transparentLabelVideoTime.RefreshBackground();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool VideoSelectable
        {
            get
            {
                return _videoSelectable;
            }
            set
            {
                _videoSelectable = value;
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string VideoTime
        {
            get
            {
                return transparentLabelVideoTime.Text;
            }
            set
            {
                // An empty string hides the time label and any other text shows it, through
                // ShowVideoTimeLabel, regardless of VideoMode or the layout.
                transparentLabelVideoTime.Text = value;

                if (String.Equals(transparentLabelVideoTime.Text, ""))
                {
                    this.ShowVideoTimeLabel = false;
                }
                else
                {
                    this.ShowVideoTimeLabel = true;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ShowProductLabel
        {
            get
            {
                return _showProductLabel;
            }
            set
            {
                _showProductLabel = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ShowVideoGlyph
        {
            get
            {
                return _showVideoGlyph;
            }
            set
            {
                // Sets visibility directly without checking video mode or the picture, so true
                // shows the glyph even for a still image until another setter recomputes it.
                _showVideoGlyph = value;
                imageBoxVideoGlyph.Visible = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ShowVideoTimeLabel
        {
            get
            {
                return _showVideoTimeLabel;
            }
            set
            {
                // Like ShowVideoGlyph, this forces the label's visibility directly; VideoTime
                // calls it whenever the text changes.
                _showVideoTimeLabel = value;
                transparentLabelVideoTime.Visible = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ShowFrame
        {
            get
            {
                return imageBoxBackground.Visible;
            }
            set
            {
                // Without the frame, the ID label switches to the "default" colour key and
                // refreshes so that it repaints with the new colour.
                if(value)
                {
                    imageBoxBackground.Visible = true;
                    transparentLabelID.TextColorKey = "ImageCell.ID";
                    transparentLabelID.RefreshBackground();
                }
                else
                {
                    imageBoxBackground.Visible = false;
                    transparentLabelID.TextColorKey = "default";
                    transparentLabelID.RefreshBackground();
                }
            }
        }

        public string Title
        {
            get { return transparentLabelFilename.Text; }
            // Writes the raw value into the label used by Filename, with no path or extension
            // stripping.
            set { transparentLabelFilename.Text = value; }
        }

        /// <summary>
        /// Explicit implementations that forward Visible and Update to the base control for callers
        /// using the interface.
        /// </summary>
        bool IBatchSelectionImageCell.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        void IBatchSelectionImageCell.Update()
        {
            base.Update();
        }

        #region Batch Selection Events

        /// <summary>
        /// Each raiser passes null as EventArgs, so handlers must not dereference it.
        /// </summary>
        public event EventHandler ImageCellTouched;

        public event EventHandler QuantityChanged;

        public event EventHandler EditsButtonClicked;

        public event EventHandler RotateButtonClicked;

        public event EventHandler ExtractVideoButtonClicked;

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Created lazily by ShowPleaseWaitNotification and set back to null when hidden or
        /// disposed; null means no blink is pending.
        /// </summary>
        private System.Windows.Forms.Timer _pleaseWaitTimer;
        #region please wait

        /// <summary>
        /// Hides the label first so that each request starts from hidden. Stopping and reusing an
        /// existing timer and resetting the interval makes repeated calls restart the full 1000 ms
        /// delay instead of stacking timers.
        /// </summary>
        private void ShowPleaseWaitNotification()
        {
            transparentLabelPleaseWait.Visible = false;

            if (_pleaseWaitTimer != null)
            {
                _pleaseWaitTimer.Stop();
            }

            if (_pleaseWaitTimer == null)
            {
                _pleaseWaitTimer = new Timer();
                _pleaseWaitTimer.Tick += new EventHandler(_pleaseWaitTimer_Tick);
            }

            _pleaseWaitTimer.Interval = INITIAL_DELAY;
            _pleaseWaitTimer.Start();
        }

        /// <summary>
        /// Unsubscribes with a new delegate instance, which works because delegates with the same
        /// target and method compare equal. The timer is then disposed and nulled, so the next Show
        /// creates a fresh one.
        /// </summary>
        private void HidePleaseWaitNotification()
        {
            transparentLabelPleaseWait.Visible = false;

            if (_pleaseWaitTimer != null)
            {
                try
                {
                    _pleaseWaitTimer.Stop();
                    _pleaseWaitTimer.Tick -= new EventHandler(_pleaseWaitTimer_Tick);
                    _pleaseWaitTimer.Dispose();
                    _pleaseWaitTimer = null;
                }
                catch (NullReferenceException e){}
            }
        }

        private void _pleaseWaitTimer_Tick(object sender, EventArgs e)
        {
            if (_pleaseWaitTimer == null)
            {
                return;
            }

            try
            {
                // The interval equals INITIAL_DELAY only on the first tick, which switches to
                // blinking. The trace is: shown at 1000 ms, hidden at 1250 ms, shown at 1500 ms,
                // and so on.
                if (_pleaseWaitTimer.Interval == INITIAL_DELAY)
                {
                    _pleaseWaitTimer.Interval = BLINK_DELAY;
                }
                transparentLabelPleaseWait.Visible = !transparentLabelPleaseWait.Visible;
            }
            catch (NullReferenceException)
            {
                // A NullReferenceException is swallowed only when the timer was released
                // meanwhile; otherwise it is rethrown.
                if (_pleaseWaitTimer != null)
                {
                    throw;
                }
            }
        }

        #endregion
        #region event dispatchers

        private void RaiseImageCellTouched()
        {
            // Touches on a non-selectable cell are dropped before any subscriber sees them.
            if (!this.Selectable)
            {
                return;
            }
            if (ImageCellTouched != null)
            {
                ImageCellTouched(this, null);
            }
        }

        private void RaiseExtractVideoButtonClicked()
        {
            // Gated by Selectable only; VideoSelectable is not consulted.
            if (!this.Selectable)
            {
                return;
            }
            if (ExtractVideoButtonClicked != null)
            {
                ExtractVideoButtonClicked(this, null);
            }
        }

        /// <summary>
        /// Shared handler for both Click and DoubleClick, so a double-click raises ImageCellTouched
        /// for each Click plus once more for the DoubleClick.
        /// </summary>
        private void imaViewer_Click(object sender, EventArgs e)
        {
            RaiseImageCellTouched();
        }

        private void imageButtonExtractVideo_Click(object sender, EventArgs e)
        {
            RaiseExtractVideoButtonClicked();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Releases the timer and detaches every handler wired in the constructor and in
            // InitializeComponent before the base class disposes the child controls.
            if (disposing)
            {
                // dispose any server timers
                try
                {
                    if (_pleaseWaitTimer != null)
                    {
                        _pleaseWaitTimer.Tick -= new EventHandler(_pleaseWaitTimer_Tick);
                        _pleaseWaitTimer.Stop();
                        _pleaseWaitTimer.Dispose();
                        _pleaseWaitTimer = null;
                    }
                }
                catch (NullReferenceException e) {}

                //=========================
                // remove events

                this.imaViewer.ImageChanged -= this.transparentLabelFilename.UnderlyingImageChangedHandler;
                this.imaViewer.ImageChanged -= this.transparentLabelID.UnderlyingImageChangedHandler;

                this.imageBoxBackground.DoubleClick -= new EventHandler(imaViewer_Click);
                this.imageBoxBackground.Click -= new EventHandler(imaViewer_Click);

                this.imageBoxWarning.DoubleClick -= new EventHandler(imaViewer_Click);
                this.imageBoxWarning.Click -= new EventHandler(imaViewer_Click);

                this.transparentLabelFilename.DoubleClick -= new EventHandler(imaViewer_Click);
                this.transparentLabelFilename.Click -= new EventHandler(imaViewer_Click);
                this.transparentLabelID.DoubleClick -= new EventHandler(imaViewer_Click);
                this.transparentLabelID.Click -= new EventHandler(imaViewer_Click);

                this.imaViewer.DoubleClick -= new EventHandler(imaViewer_Click);
                this.imaViewer.Click -= new EventHandler(imaViewer_Click);
                this.imaViewerSmall.DoubleClick -= new EventHandler(imaViewer_Click);
                this.imaViewerSmall.Click -= new EventHandler(imaViewer_Click);

                this.imageButtonExtractVideo.Click -= new EventHandler(imageButtonExtractVideo_Click);

                this.imageBoxVideoGlyph.DoubleClick -= new EventHandler(imaViewer_Click);
                this.imageBoxVideoGlyph.Click -= new EventHandler(imaViewer_Click);

                this.transparentLabelVideoTime.DoubleClick -= new EventHandler(imaViewer_Click);
                this.transparentLabelVideoTime.Click -= new EventHandler(imaViewer_Click);

                //=========================

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
}
}
