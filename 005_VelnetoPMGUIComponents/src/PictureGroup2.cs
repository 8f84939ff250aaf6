/*
 * Shows one group of media items as an 800×147 bar. The bar holds six thumbnail viewers with video
 * glyphs over them, a group title, a counts line, a select toggle, and an open toggle that can be
 * swapped for a view button. The host pushes item counts through NumberOfItemsInGroup and the
 * selection count through NumberOfSelectedPicturesInGroup, and the control derives the label texts
 * and the select toggle's checked state from them. Clicks on the thumbnails, glyphs, background or
 * info labels flip the select toggle and raise SelectGroupToggleClicked. Clicks on the open
 * controls swap the background and label keys and raise OpenGroupToggleClicked or
 * ViewGroupButtonClicked. The flags _backgroundOnly and _isSelectGroupEnabled gate both visibility
 * and click handling.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.DeviceManager;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.PM.AppObjects;

#endregion

namespace Velneto.PM.GUIComponents
{
	/// <summary>
	/// Implements the automated-testing interface through IdentifierForControl and
	/// StaticContentControl at the end of the class.
	/// </summary>
	public class PictureGroup2 : KioskUserControlBase, IAutomatedTestingSupport
	{
        private ImageBox groupBackground;
        private ImaViewer imaViewer1;
        private ImaViewer imaViewer2;
        private ImaViewer imaViewer3;
        private ImaViewer imaViewer4;
        private ImaViewer imaViewer5;
        private ImaViewer imaViewer6;
        private ImageToggleButton selectGroupToggle;
        private ImageToggleButton openGroupToggle;
        private TransparentLabel selectGroupLabel;
        private TransparentLabel openGroupLabel;
        private TransparentLabel picturesSelectedLabel;
        private TransparentLabel groupLabel;
        private TransparentPanel transparentPanel1;
        private TransparentLabel numPicturesLabel;
        private ImageButton viewGroupButton;
		private ImageBox imageBoxVideoGlyph1;
		private ImageBox imageBoxVideoGlyph2;
		private ImageBox imageBoxVideoGlyph3;
		private ImageBox imageBoxVideoGlyph4;
		private ImageBox imageBoxVideoGlyph5;
		private ImageBox imageBoxVideoGlyph6;

        /// <summary>
        /// Ordered left to right as laid out in InitializeComponent; index i here lines up with
        /// index i of _videoGlyphArray, whose glyph sits over this viewer.
        /// </summary>
        protected ImaViewer[] _imaViewerArray;

        // these stay current even as images are removed/dropped, etc.
        protected int  _numPictures                 = 0;
        /// <summary>
        /// Together with the picture count, these form the group total that
        /// NumberOfSelectedPicturesInGroup compares against.
        /// </summary>
        protected int  _numVideos                   = 0;
		protected int  _numAudio					= 0;
		protected int  _numOther					= 0;

        /// <summary>
        /// Count of selected items across all four kinds, not pictures alone, because it is
        /// compared with the sum of all four counts.
        /// </summary>
        protected int  _selectedPictures            = 0;
        /// <summary>
        /// True means button mode: viewGroupButton replaces openGroupToggle, and openGroupLabel
        /// clicks raise ViewGroupButtonClicked.
        /// </summary>
        protected bool _switchOpenGroupToggleToButton = false;
        protected bool _backgroundOnly              = false;
		/// <summary>
		/// -1 marks "not yet computed"; SetSelectGroupEnabled fills it on first use and reuses it
		/// afterwards.
		/// </summary>
		private int    _openGroupXOffset            = -1;
		/// <summary>
		/// Starts true to match the designer layout, where the select toggle and label are visible
		/// and the open controls sit at their unshifted positions.
		/// </summary>
		private bool   _isSelectGroupEnabled        = true;

        /// <summary>
        /// Glyphs start hidden; only SetBackgroundOnly or callers through VideoGlyphs change their
        /// visibility.
        /// </summary>
        protected ImageBox[] _videoGlyphArray;
        
        private System.ComponentModel.IContainer components;

		public PictureGroup2()
		{
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
		    
            // this has to happen after the initializecomponent
            _imaViewerArray = new ImaViewer [] {imaViewer1,imaViewer2,imaViewer3,imaViewer4,imaViewer5,imaViewer6};
			_videoGlyphArray = new ImageBox [] {imageBoxVideoGlyph1, imageBoxVideoGlyph2, imageBoxVideoGlyph3, imageBoxVideoGlyph4, imageBoxVideoGlyph5, imageBoxVideoGlyph6};
		}

        /// <summary>
        /// Unhooks the click handlers wired in InitializeComponent before disposing the designer
        /// container, then lets the base class dispose.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                this.groupBackground.Click    -= new System.EventHandler(this.imaViewer1_Click);
                this.imaViewer1.Click         -= new System.EventHandler(this.imaViewer1_Click);
				this.imaViewer2.Click         -= new System.EventHandler(this.imaViewer1_Click);
				this.imaViewer3.Click         -= new System.EventHandler(this.imaViewer1_Click);
                this.selectGroupToggle.Click  -= new System.EventHandler(this.selectGroupToggle_Click);
                this.openGroupToggle.Click    -= new System.EventHandler(this.openGroupToggle_Click);
                this.groupLabel.Click         -= new System.EventHandler(this.imaViewer1_Click);
                this.selectGroupLabel.Click   -= new System.EventHandler(this.imaViewer1_Click);
                this.picturesSelectedLabel.Click -= new System.EventHandler(this.imaViewer1_Click);
				this.imaViewer4.Click         -= new System.EventHandler(this.imaViewer1_Click);
				this.imaViewer5.Click         -= new System.EventHandler(this.imaViewer1_Click);
				this.imaViewer6.Click         -= new System.EventHandler(this.imaViewer1_Click);
				this.viewGroupButton.Click    -= new System.EventHandler(this.viewGroupButton_Click);
                this.imageBoxVideoGlyph1.Click -= new System.EventHandler(this.imaViewer1_Click);
                this.imageBoxVideoGlyph2.Click -= new System.EventHandler(this.imaViewer1_Click);
                this.imageBoxVideoGlyph3.Click -= new System.EventHandler(this.imaViewer1_Click);
                this.imageBoxVideoGlyph4.Click -= new System.EventHandler(this.imaViewer1_Click);
                this.imageBoxVideoGlyph5.Click -= new System.EventHandler(this.imaViewer1_Click);
                this.imageBoxVideoGlyph6.Click -= new System.EventHandler(this.imaViewer1_Click);

      			if (components != null)
                {
                    components.Dispose();
                }

            }
			base.Dispose( disposing );
		}


        /// <summary>
        /// This key is also overwritten by SetBackgroundOnly and by every UpdateOpenGroupLabel
        /// call, so a value set here lasts only until the next open/close change.
        /// </summary>
        public string BackgroundImageKey
        {
            get
            {
                return groupBackground.DatabaseKey;
            }
            set
            {
                groupBackground.DatabaseKey = value;
            }
        }

        /// <summary>
        /// Returns the internal array itself, so callers set thumbnails and visibility directly on
        /// these viewers.
        /// </summary>
        public ImaViewer[] ImageViewers
        {
            get
            {
                return _imaViewerArray;
            }
        }
        public ImageBox[] VideoGlyphs
        {
            get
            {
                return _videoGlyphArray;
            }
        }
        /// <summary>
        /// Sets the label's text through a database key; GroupLabelText below sets the literal text
        /// instead.
        /// </summary>
        public string GroupLabelKey
        {
            get
            {
                return groupLabel.TextDatabaseKey;
            }
            set
            {
                groupLabel.TextDatabaseKey = value;
            }
        }

		public string GroupLabelText
		{
			get
			{
				return groupLabel.Text;
			}
			set
			{
				groupLabel.Text = value;
			}
		}

        /// <summary>
        /// Setting this only changes the toggle's Checked state; no SelectGroupToggleClicked event
        /// is raised.
        /// </summary>
        public bool GroupSelected
        {
            get
            {
                return selectGroupToggle.Checked;
            }
            set
            {
                selectGroupToggle.Checked = value;
            }
        }

        /// <summary>
        /// The setter also swaps the background and open label keys to match, but raises no
        /// OpenGroupToggleClicked event.
        /// </summary>
        public bool GroupOpened
        {
            get
            {
                return openGroupToggle.Checked;
            }
            set
            {
                openGroupToggle.Checked = value;
                UpdateOpenGroupLabel(openGroupToggle.Checked);
            }
        }

        /// <summary>
        /// Replaces all four counts and rebuilds the counts label. GroupSelected is not recomputed
        /// here; that happens only when NumberOfSelectedPicturesInGroup is set.
        /// </summary>
        public void NumberOfItemsInGroup(int numPictures, int numVideos, int numAudio, int numOther)
        {
            _numPictures = numPictures;
			_numVideos   = numVideos;
			_numAudio = numAudio;
			_numOther = numOther;

			numPicturesLabel.Text = GenerateGrouplLabel();
        }

        public int NumberOfSelectedPicturesInGroup
        {
            get
            {
                return _selectedPictures;
            }
            set
            {
                _selectedPictures = value;
                picturesSelectedLabel.Text = MediaSupport.Instance.GetTextStringSubst("PictureGroup.SelectedPictures", _selectedPictures.ToString());

                // Example: with 3 pictures and 1 video the total is 4. Setting 4 checks the
                // toggle; setting 3 clears it. An empty group never checks it because of the
                // numInGroup > 0 guard.
                int numInGroup = _numPictures + _numVideos + _numAudio + _numOther;
                if (_selectedPictures == (numInGroup) && numInGroup > 0)
                {
                    GroupSelected = true;
                }
                else
                {
                    GroupSelected = false;
                }
            }
        }
        /// <summary>
        /// Toggle and button share the location 473,57, so exactly one of them is made visible
        /// here.
        /// </summary>
        public bool SwitchOpenGroupToggleToButton
        {
            get
            {
                return _switchOpenGroupToggleToButton;
            }
            set
            {
                _switchOpenGroupToggleToButton = value;
                if (_switchOpenGroupToggleToButton)
                {
                    openGroupToggle.Visible        = false;
                    viewGroupButton.Visible        = true;
                    picturesSelectedLabel.Visible  = false;
			        // In button mode the selected-count label is hidden and only the item counts
			        // show.
			        numPicturesLabel.Text = GenerateGrouplLabel();
                    numPicturesLabel.Visible        = true;
                }
                else
                {
                    openGroupToggle.Visible        = true;
                    viewGroupButton.Visible        = false;
                    // Re-applies the open/closed background and label keys, since the toggle's
                    // state may have changed while it was hidden.
                    UpdateOpenGroupLabel(openGroupToggle.Checked);
			        numPicturesLabel.Text = GenerateGrouplLabel();
                    numPicturesLabel.Visible        = true;
                    picturesSelectedLabel.Text = MediaSupport.Instance.GetTextStringSubst("PictureGroup.SelectedPictures", _selectedPictures.ToString());
                    picturesSelectedLabel.Visible  = true;
                }
            }
        }

        /// <summary>
        /// isBottom chooses between the bottom and middle background images. The background key is
        /// replaced regardless of isBackgroundOnly, and every other visible part is shown or hidden
        /// to match.
        /// </summary>
        public void SetBackgroundOnly(bool isBackgroundOnly, bool isBottom)
        {
            _backgroundOnly = isBackgroundOnly;
            if ( isBottom )
            {
                groupBackground.DatabaseKey = "FormSelectInputsByGroup.GroupBackgroundBottom";
            }
            else
            {
                groupBackground.DatabaseKey = "FormSelectInputsByGroup.GroupBackgroundMiddle";
            }
            bool visibility = !isBackgroundOnly;
            groupLabel.Visible = visibility;
            picturesSelectedLabel.Visible = visibility;
            numPicturesLabel.Visible = visibility;
            for (int i = 0; i < _imaViewerArray.Length; i++)
            {
                _imaViewerArray[i].Visible = visibility;
            }
            // The select controls stay hidden while select is disabled, even when the rest of the
            // bar is shown.
            selectGroupLabel.Visible = visibility & _isSelectGroupEnabled;
            selectGroupToggle.Visible = visibility & _isSelectGroupEnabled;
            // Only the control active in the current mode is touched; the other keeps the
            // visibility SwitchOpenGroupToggleToButton gave it.
            if (SwitchOpenGroupToggleToButton)
            {
                viewGroupButton.Visible = visibility;
            }
            else
            {
                openGroupToggle.Visible = visibility;
            }
            openGroupLabel.Visible = visibility;

            for (int i = 0; i < _videoGlyphArray.Length; i++)
            {
                _videoGlyphArray[i].Visible = visibility;
            }
        }

        public bool IsBackgroundOnly
        {
            get
            {
                return _backgroundOnly;
            }
        }

		public void SetSelectGroupEnabled(bool isSelectEnabled)
		{
			// The early return matters: repeating the same value would shift the open controls a
			// second time.
			if (_isSelectGroupEnabled == isSelectEnabled)
			{
				return;
			}
			_isSelectGroupEnabled = isSelectEnabled;

			// Compute the amount to move the groupOpenLabel and groupOpenToggle
			// in the X direction (either left or right). Compute it once and use
			// the previously computed value after that. Assume the selectGroupLabel
			// does not move in the X direction when select group hide/unhide.
			if (-1 == _openGroupXOffset)
			{
				// With the designer layout this is 687 + 95 - 626 = 156, halved below to 78.
				// Disabling select moves the open toggle from 473 to 551; re-enabling moves it
				// back by the same 78.
				_openGroupXOffset = selectGroupLabel.Location.X + selectGroupLabel.Size.Width - selectGroupToggle.Location.X;
				// The cast truncates, so an odd width loses half a pixel; the same stored value is
				// used in both directions, so moves still cancel exactly.
				_openGroupXOffset = (int) (_openGroupXOffset / 2.0f);
			}
			
			selectGroupToggle.Enabled = _isSelectGroupEnabled;
			selectGroupLabel.Enabled = _isSelectGroupEnabled;
			selectGroupToggle.Visible = _isSelectGroupEnabled;
			selectGroupLabel.Visible = _isSelectGroupEnabled;

			int deltaOffset = _openGroupXOffset;
			if (_isSelectGroupEnabled)
			{
				deltaOffset = -1 * deltaOffset;
			}
			openGroupToggle.Location = new Point(openGroupToggle.Location.X + deltaOffset, openGroupToggle.Location.Y);
			openGroupLabel.Location = new Point(openGroupLabel.Location.X + deltaOffset, openGroupLabel.Location.Y);
		}

        public event EventHandler SelectGroupToggleClicked;
        /// <summary>
        /// Raised with null EventArgs, so handlers must not read the args.
        /// </summary>
        private void RaiseSelectGroupToggleClicked()
        {
            if ( SelectGroupToggleClicked != null )
            {
                SelectGroupToggleClicked(this,null);
            }
        }

        /// <summary>
        /// Unlike the shared handler below, this does not check _isSelectGroupEnabled; the toggle
        /// is disabled and hidden while select is off.
        /// </summary>
        private void selectGroupToggle_Click(object sender, System.EventArgs e)
        {
            if ( _backgroundOnly )
            {
                return;
            }
            RaiseSelectGroupToggleClicked();
        }

        /// <summary>
        /// Shared click handler for the viewers, glyphs, background, group label, select label and
        /// selected-count label. It flips the select toggle itself, since those controls have no
        /// checked state, then raises the same event as the toggle.
        /// </summary>
        private void imaViewer1_Click(object sender, System.EventArgs e)
        {
            if ( _backgroundOnly || !_isSelectGroupEnabled)
            {
                return;
            }
            if (selectGroupToggle.Checked)
            {
                selectGroupToggle.Checked = false;
            }
            else
            {
                selectGroupToggle.Checked = true;
            }
            RaiseSelectGroupToggleClicked();
        }

        public event EventHandler OpenGroupToggleClicked;
        public event EventHandler ViewGroupButtonClicked;

        private void RaiseOpenGroupToggleClicked()
        {
            if ( OpenGroupToggleClicked != null )
            {
                OpenGroupToggleClicked(this,null);
            }
        }

        private void RaiseViewGroupButtonClicked()
        {
            if ( ViewGroupButtonClicked != null )
            {
                ViewGroupButtonClicked(this,null);
            }
        }

        /// <summary>
        /// Uses the toggle's Checked value as it stands when the click arrives to pick the
        /// background and label keys.
        /// </summary>
        private void openGroupToggle_Click(object sender, System.EventArgs e)
        {
            UpdateOpenGroupLabel(openGroupToggle.Checked);
            RaiseOpenGroupToggleClicked();
        }

        /// <summary>
        /// In button mode the label acts as the view button. Otherwise it flips the open toggle
        /// itself and follows the same path as a toggle click.
        /// </summary>
        private void openGroupLabel_Click(object sender, System.EventArgs e)
        {
            if ( _switchOpenGroupToggleToButton )
            {
                RaiseViewGroupButtonClicked();
                return;
            }

            if (openGroupToggle.Checked)
            {
                openGroupToggle.Checked = false;
            }
            else
            {
                openGroupToggle.Checked = true;
            }
            UpdateOpenGroupLabel(openGroupToggle.Checked);
            RaiseOpenGroupToggleClicked();
        }

        private void viewGroupButton_Click(object sender, System.EventArgs e)
        {
            RaiseViewGroupButtonClicked();
        }
        /// <summary>
        /// Designer layout for the 800×147 bar. Thumbnails are 64 px wide, 73 px apart, starting at
        /// x 27. Because earlier-added controls sit on top in WinForms z-order, the glyphs are
        /// added first and the background and panel last.
        /// </summary>
        private void InitializeComponent()
        {
			groupBackground = new ImageBox();
        	imaViewer1 = new ImaViewer();
			imaViewer2 = new ImaViewer();
			imaViewer3 = new ImaViewer();
			selectGroupToggle = new ImageToggleButton();
			openGroupToggle = new ImageToggleButton();
			groupLabel = new TransparentLabel();
			selectGroupLabel = new TransparentLabel();
			openGroupLabel = new TransparentLabel();
			picturesSelectedLabel = new TransparentLabel();
			imaViewer4 = new ImaViewer();
			imaViewer5 = new ImaViewer();
			transparentPanel1 = new TransparentPanel();
			viewGroupButton = new ImageButton();
			imaViewer6 = new ImaViewer();
			numPicturesLabel = new TransparentLabel();
			imageBoxVideoGlyph1 = new ImageBox();
			imageBoxVideoGlyph2 = new ImageBox();
			imageBoxVideoGlyph3 = new ImageBox();
			imageBoxVideoGlyph4 = new ImageBox();
			imageBoxVideoGlyph5 = new ImageBox();
			imageBoxVideoGlyph6 = new ImageBox();
			this.SuspendLayout();
			// 
			// groupBackgorund
			// 
			groupBackground.DatabaseKey = "FormSelectInputsByGroup.GroupBarBackground";
			groupBackground.Location = new Point(0, 0);
			groupBackground.Name = "groupBackground";
			groupBackground.Size = new Size(800, 147);
			groupBackground.TabIndex = 0;
			groupBackground.Click += new EventHandler(imaViewer1_Click);
			// 
			// imaViewer1
			// 
			imaViewer1.BackColor = Color.SteelBlue;
			imaViewer1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			imaViewer1.ForeColor = Color.White;
			imaViewer1.Location = new Point(27, 52);
			imaViewer1.Name = "imaViewer1";
			imaViewer1.Size = new Size(64, 64);
			imaViewer1.TabIndex = 1;
			imaViewer1.Click += new EventHandler(imaViewer1_Click);
			// 
			// imaViewer2
			// 
			imaViewer2.BackColor = Color.SteelBlue;
			imaViewer2.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			imaViewer2.ForeColor = Color.White;
			imaViewer2.Location = new Point(100, 52);
			imaViewer2.Name = "imaViewer2";
			imaViewer2.Size = new Size(64, 64);
			imaViewer2.TabIndex = 2;
			imaViewer2.Click += new EventHandler(imaViewer1_Click);
			// 
			// imaViewer3
			// 
			imaViewer3.BackColor = Color.SteelBlue;
			imaViewer3.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			imaViewer3.ForeColor = Color.White;
			imaViewer3.Location = new Point(173, 52);
			imaViewer3.Name = "imaViewer3";
			imaViewer3.Size = new Size(64, 64);
			imaViewer3.TabIndex = 3;
			imaViewer3.Click += new EventHandler(imaViewer1_Click);
			// 
			// selectGroupToggle
			// 
			selectGroupToggle.Checked = false;
			selectGroupToggle.DatabaseKey = "Setup.CheckboxSmall";
			selectGroupToggle.FontCategory = TextCategory.PM_MMGGroupTitle;
			selectGroupToggle.Hilighted = false;
			selectGroupToggle.IdentifierForControl = null;
			selectGroupToggle.Location = new Point(626, 57);
			selectGroupToggle.Name = "selectGroupToggle";
			selectGroupToggle.Size = new Size(55, 55);
			selectGroupToggle.StaticContentControl = true;
			selectGroupToggle.TabIndex = 4;
			selectGroupToggle.Text = null;
			selectGroupToggle.TextAlignLocked = false;
			selectGroupToggle.TextColorKey = null;
			selectGroupToggle.TextDatabaseKey = null;
			selectGroupToggle.TextFontCategory = TextCategory.PM_MMGGroupTitle;
			selectGroupToggle.TextMargin = 0;
			selectGroupToggle.TextOpacity = 255;
			selectGroupToggle.TextTrimming = StringTrimming.Word;
			selectGroupToggle.TextUseParentText = false;
			selectGroupToggle.Trimming = StringTrimming.Word;
			selectGroupToggle.Click += new EventHandler(selectGroupToggle_Click);
			// 
			// openGroupToggle
			// 
			openGroupToggle.Checked = false;
			openGroupToggle.DatabaseKey = "FormSelectInputsByGroup.GroupTwistee";
			openGroupToggle.FontCategory = TextCategory.PM_MMGGroupTitle;
			openGroupToggle.Hilighted = false;
			openGroupToggle.IdentifierForControl = null;
			openGroupToggle.Location = new Point(473, 57);
			openGroupToggle.Name = "openGroupToggle";
			openGroupToggle.Size = new Size(55, 55);
			openGroupToggle.StaticContentControl = true;
			openGroupToggle.TabIndex = 5;
			openGroupToggle.Text = null;
			openGroupToggle.TextAlignLocked = false;
			openGroupToggle.TextColorKey = null;
			openGroupToggle.TextDatabaseKey = null;
			openGroupToggle.TextFontCategory = TextCategory.PM_MMGGroupTitle;
			openGroupToggle.TextMargin = 0;
			openGroupToggle.TextOpacity = 255;
			openGroupToggle.TextTrimming = StringTrimming.Word;
			openGroupToggle.TextUseParentText = false;
			openGroupToggle.Trimming = StringTrimming.Word;
			openGroupToggle.Click += new EventHandler(openGroupToggle_Click);
			// 
			// groupLabel
			// 
			groupLabel.DatabaseKey = null;
			groupLabel.Font = new Font("Arial", 10F);
			groupLabel.FontCategory = TextCategory.PM_MMGGroupName;
			groupLabel.ForeColor = Color.White;
			groupLabel.IdentifierForControl = null;
			groupLabel.Location = new Point(27, 8);
			groupLabel.Name = "groupLabel";
			groupLabel.Size = new Size(356, 42);
			groupLabel.StaticContentControl = true;
			groupLabel.TabIndex = 6;
			groupLabel.Text = "groupLabel";
			groupLabel.TextAlign = ContentAlignment.MiddleLeft;
			groupLabel.TextAlignLocked = false;
			groupLabel.TextColorKey = null;
			groupLabel.TextDatabaseKey = null;
			groupLabel.TextFontCategory = TextCategory.PM_MMGGroupName;
			groupLabel.TextMargin = 0;
			groupLabel.TextOpacity = 255;
			groupLabel.TextTrimming = StringTrimming.Word;
			groupLabel.TextUseParentText = true;
			groupLabel.Trimming = StringTrimming.Word;
			groupLabel.Click += new EventHandler(imaViewer1_Click);
			// 
			// selectGroupLabel
			// 
			selectGroupLabel.DatabaseKey = "PictureGroup.SelectGroup";
			selectGroupLabel.Font = new Font("Arial", 10F);
			selectGroupLabel.FontCategory = TextCategory.PM_MMGGroupInfo;
			selectGroupLabel.ForeColor = Color.White;
			selectGroupLabel.IdentifierForControl = null;
			selectGroupLabel.Location = new Point(687, 52);
			selectGroupLabel.Name = "selectGroupLabel";
			selectGroupLabel.Size = new Size(95, 65);
			selectGroupLabel.StaticContentControl = true;
			selectGroupLabel.TabIndex = 7;
			selectGroupLabel.Text = "selectGroupLabel";
			selectGroupLabel.TextAlign = ContentAlignment.MiddleLeft;
			selectGroupLabel.TextAlignLocked = false;
			selectGroupLabel.TextColorKey = null;
			selectGroupLabel.TextDatabaseKey = "PictureGroup.SelectGroup";
			selectGroupLabel.TextFontCategory = TextCategory.PM_MMGGroupInfo;
			selectGroupLabel.TextMargin = 0;
			selectGroupLabel.TextOpacity = 255;
			selectGroupLabel.TextTrimming = StringTrimming.Word;
			selectGroupLabel.TextUseParentText = true;
			selectGroupLabel.Trimming = StringTrimming.Word;
			selectGroupLabel.Click += new EventHandler(imaViewer1_Click);
			// 
			// openGroupLabel
			// 
			openGroupLabel.DatabaseKey = "PictureGroup.ShowGroup";
			openGroupLabel.Font = new Font("Arial", 10F);
			openGroupLabel.FontCategory = TextCategory.PM_MMGGroupInfo;
			openGroupLabel.ForeColor = Color.White;
			openGroupLabel.IdentifierForControl = null;
			openGroupLabel.Location = new Point(534, 52);
			openGroupLabel.Name = "openGroupLabel";
			openGroupLabel.Size = new Size(89, 65);
			openGroupLabel.StaticContentControl = true;
			openGroupLabel.TabIndex = 8;
			openGroupLabel.Text = "openGroupLabel";
			openGroupLabel.TextAlign = ContentAlignment.MiddleLeft;
			openGroupLabel.TextAlignLocked = false;
			openGroupLabel.TextColorKey = null;
			openGroupLabel.TextDatabaseKey = "PictureGroup.ShowGroup";
			openGroupLabel.TextFontCategory = TextCategory.PM_MMGGroupInfo;
			openGroupLabel.TextMargin = 0;
			openGroupLabel.TextOpacity = 255;
			openGroupLabel.TextTrimming = StringTrimming.Word;
			openGroupLabel.TextUseParentText = true;
			openGroupLabel.Trimming = StringTrimming.Word;
			openGroupLabel.Click += new EventHandler(openGroupLabel_Click);
			// 
			// picturesSelectedLabel
			// 
			picturesSelectedLabel.DatabaseKey = null;
			picturesSelectedLabel.Font = new Font("Arial", 10F);
			picturesSelectedLabel.FontCategory = TextCategory.PM_MMGGroupInfo;
			picturesSelectedLabel.ForeColor = Color.White;
			picturesSelectedLabel.IdentifierForControl = null;
			picturesSelectedLabel.Location = new Point(626, 8);
			picturesSelectedLabel.Name = "picturesSelectedLabel";
			picturesSelectedLabel.Size = new Size(156, 37);
			picturesSelectedLabel.StaticContentControl = true;
			picturesSelectedLabel.TabIndex = 9;
			picturesSelectedLabel.Text = "picturesSelectedLabel";
			picturesSelectedLabel.TextAlign = ContentAlignment.MiddleLeft;
			picturesSelectedLabel.TextAlignLocked = false;
			picturesSelectedLabel.TextColorKey = null;
			picturesSelectedLabel.TextDatabaseKey = null;
			picturesSelectedLabel.TextFontCategory = TextCategory.PM_MMGGroupInfo;
			picturesSelectedLabel.TextMargin = 0;
			picturesSelectedLabel.TextOpacity = 255;
			picturesSelectedLabel.TextTrimming = StringTrimming.Word;
			picturesSelectedLabel.TextUseParentText = true;
			picturesSelectedLabel.Trimming = StringTrimming.Word;
			picturesSelectedLabel.Click += new EventHandler(imaViewer1_Click);
			// 
			// imaViewer4
			// 
			imaViewer4.BackColor = Color.SteelBlue;
			imaViewer4.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			imaViewer4.ForeColor = Color.White;
			imaViewer4.Location = new Point(246, 52);
			imaViewer4.Name = "imaViewer4";
			imaViewer4.Size = new Size(64, 64);
			imaViewer4.TabIndex = 10;
			imaViewer4.Click += new EventHandler(imaViewer1_Click);
			// 
			// imaViewer5
			// 
			imaViewer5.BackColor = Color.SteelBlue;
			imaViewer5.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			imaViewer5.ForeColor = Color.White;
			imaViewer5.Location = new Point(319, 52);
			imaViewer5.Name = "imaViewer5";
			imaViewer5.Size = new Size(64, 64);
			imaViewer5.TabIndex = 11;
			imaViewer5.Click += new EventHandler(imaViewer1_Click);
			// 
			// transparentPanel1
			// 
			transparentPanel1.BorderColor = Color.Yellow;
			transparentPanel1.BorderRoundedPercent = 0;
			transparentPanel1.BorderVisible = false;
			transparentPanel1.BorderWidth = 3F;
			transparentPanel1.LocalizedCoordsLanguage = "";
			transparentPanel1.Location = new Point(0, 0);
			transparentPanel1.Name = "transparentPanel1";
			transparentPanel1.Size = new Size(671, 145);
			transparentPanel1.TabIndex = 12;
			// 
			// viewGroupButton
			// 
			viewGroupButton.DatabaseKey = "FormSelectInputsByGroup.ViewGroupButton";
			viewGroupButton.FontCategory = TextCategory.PM_MMGGroupTitle;
			viewGroupButton.Hilighted = false;
			viewGroupButton.IdentifierForControl = null;
			viewGroupButton.Location = new Point(473, 57);
			viewGroupButton.Name = "viewGroupButton";
			viewGroupButton.Size = new Size(55, 55);
			viewGroupButton.StaticContentControl = true;
			viewGroupButton.TabIndex = 13;
			viewGroupButton.Text = null;
			viewGroupButton.TextAlignLocked = false;
			viewGroupButton.TextColorKey = null;
			viewGroupButton.TextDatabaseKey = null;
			viewGroupButton.TextFontCategory = TextCategory.PM_MMGGroupTitle;
			viewGroupButton.TextMargin = 0;
			viewGroupButton.TextOpacity = 255;
			viewGroupButton.TextTrimming = StringTrimming.Word;
			viewGroupButton.TextUseParentText = false;
			viewGroupButton.Trimming = StringTrimming.Word;
			viewGroupButton.Click += new EventHandler(viewGroupButton_Click);
			// 
			// imaViewer6
			// 
			imaViewer6.BackColor = Color.SteelBlue;
			imaViewer6.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			imaViewer6.ForeColor = Color.White;
			imaViewer6.Location = new Point(392, 52);
			imaViewer6.Name = "imaViewer6";
			imaViewer6.Size = new Size(64, 64);
			imaViewer6.TabIndex = 14;
			imaViewer6.Click += new EventHandler(imaViewer1_Click);
			// 
			// numPicturesLabel
			// 
			numPicturesLabel.DatabaseKey = null;
			numPicturesLabel.Font = new Font("Arial", 10F);
			numPicturesLabel.FontCategory = TextCategory.PM_MMGGroupInfo;
			numPicturesLabel.ForeColor = Color.White;
			numPicturesLabel.IdentifierForControl = null;
			numPicturesLabel.Location = new Point(389, 8);
			numPicturesLabel.Name = "numPicturesLabel";
			numPicturesLabel.Size = new Size(220, 37);
			numPicturesLabel.StaticContentControl = true;
			numPicturesLabel.TabIndex = 15;
			numPicturesLabel.Text = "numPicturesLabel";
			numPicturesLabel.TextAlign = ContentAlignment.MiddleRight;
			numPicturesLabel.TextAlignLocked = false;
			numPicturesLabel.TextColorKey = null;
			numPicturesLabel.TextDatabaseKey = null;
			numPicturesLabel.TextFontCategory = TextCategory.PM_MMGGroupInfo;
			numPicturesLabel.TextMargin = 0;
			numPicturesLabel.TextOpacity = 255;
			numPicturesLabel.TextTrimming = StringTrimming.Word;
			numPicturesLabel.TextUseParentText = true;
			numPicturesLabel.Trimming = StringTrimming.Word;
			// 
			// imageBoxVideoGlyph1
			// 
			imageBoxVideoGlyph1.DatabaseKey = "TN6ImageCell.VideoGlyphSmaller";
			imageBoxVideoGlyph1.Location = new Point(46, 73);
			imageBoxVideoGlyph1.Name = "imageBoxVideoGlyph1";
			imageBoxVideoGlyph1.Size = new Size(27, 22);
			imageBoxVideoGlyph1.TabIndex = 20;
			imageBoxVideoGlyph1.Visible = false;
			imageBoxVideoGlyph1.Click += new EventHandler(imaViewer1_Click);
			// 
			// imageBoxVideoGlyph2
			// 
			imageBoxVideoGlyph2.DatabaseKey = "TN6ImageCell.VideoGlyphSmaller";
			imageBoxVideoGlyph2.Location = new Point(119, 73);
			imageBoxVideoGlyph2.Name = "imageBoxVideoGlyph2";
			imageBoxVideoGlyph2.Size = new Size(27, 22);
			imageBoxVideoGlyph2.TabIndex = 21;
			imageBoxVideoGlyph2.Visible = false;
			imageBoxVideoGlyph2.Click += new EventHandler(imaViewer1_Click);
			// 
			// imageBoxVideoGlyph3
			// 
			imageBoxVideoGlyph3.DatabaseKey = "TN6ImageCell.VideoGlyphSmaller";
			imageBoxVideoGlyph3.Location = new Point(190, 73);
			imageBoxVideoGlyph3.Name = "imageBoxVideoGlyph3";
			imageBoxVideoGlyph3.Size = new Size(27, 22);
			imageBoxVideoGlyph3.TabIndex = 22;
			imageBoxVideoGlyph3.Visible = false;
			imageBoxVideoGlyph3.Click += new EventHandler(imaViewer1_Click);
			// 
			// imageBoxVideoGlyph4
			// 
			imageBoxVideoGlyph4.DatabaseKey = "TN6ImageCell.VideoGlyphSmaller";
			imageBoxVideoGlyph4.Location = new Point(265, 73);
			imageBoxVideoGlyph4.Name = "imageBoxVideoGlyph4";
			imageBoxVideoGlyph4.Size = new Size(27, 22);
			imageBoxVideoGlyph4.TabIndex = 23;
			imageBoxVideoGlyph4.Visible = false;
			imageBoxVideoGlyph4.Click += new EventHandler(imaViewer1_Click);
			// 
			// imageBoxVideoGlyph5
			// 
			imageBoxVideoGlyph5.DatabaseKey = "TN6ImageCell.VideoGlyphSmaller";
			imageBoxVideoGlyph5.Location = new Point(337, 73);
			imageBoxVideoGlyph5.Name = "imageBoxVideoGlyph5";
			imageBoxVideoGlyph5.Size = new Size(27, 22);
			imageBoxVideoGlyph5.TabIndex = 24;
			imageBoxVideoGlyph5.Visible = false;
			imageBoxVideoGlyph5.Click += new EventHandler(imaViewer1_Click);
			// 
			// imageBoxVideoGlyph6
			// 
			imageBoxVideoGlyph6.DatabaseKey = "TN6ImageCell.VideoGlyphSmaller";
			imageBoxVideoGlyph6.Location = new Point(409, 73);
			imageBoxVideoGlyph6.Name = "imageBoxVideoGlyph6";
			imageBoxVideoGlyph6.Size = new Size(27, 22);
			imageBoxVideoGlyph6.TabIndex = 25;
			imageBoxVideoGlyph6.Visible = false;
			imageBoxVideoGlyph6.Click += new EventHandler(imaViewer1_Click);
			// 
			// PictureGroup2
			// 
			Controls.Add(imageBoxVideoGlyph6);
			Controls.Add(imageBoxVideoGlyph5);
			Controls.Add(imageBoxVideoGlyph4);
			Controls.Add(imageBoxVideoGlyph3);
			Controls.Add(imageBoxVideoGlyph2);
			Controls.Add(imageBoxVideoGlyph1);
			Controls.Add(numPicturesLabel);
			Controls.Add(openGroupLabel);
			Controls.Add(selectGroupLabel);
			Controls.Add(imaViewer6);
			Controls.Add(viewGroupButton);
			Controls.Add(picturesSelectedLabel);
			Controls.Add(openGroupToggle);
			Controls.Add(selectGroupToggle);
			Controls.Add(groupLabel);
			Controls.Add(imaViewer5);
			Controls.Add(imaViewer4);
			Controls.Add(imaViewer3);
			Controls.Add(imaViewer2);
			Controls.Add(imaViewer1);
			Controls.Add(groupBackground);
			Controls.Add(transparentPanel1);
			Name = "PictureGroup2";
			Size = new Size(800, 147);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Picks the first matching format by priority: all three kinds, then picture+video,
		/// picture+audio, video+audio, then single kinds. Example: 2 pictures, 0 videos, 1 audio
		/// gives NumPictureAudio. _numOther is never shown; if only other items exist, or all
		/// counts are zero, the result is empty.
		/// </summary>
		private string GenerateGrouplLabel()
		{
			string outputString = "";

			if ((_numPictures > 0) &&
				(_numVideos > 0) &&
				(_numAudio > 0))
			{
				outputString = MediaSupport.Instance.GetTextStringSubst("PictureGroup.NumPictureVideoAudio",_numPictures.ToString(), _numVideos.ToString(), _numAudio.ToString());
			}
			else if ((_numPictures > 0) &&
					(_numVideos > 0))
			{
				outputString = MediaSupport.Instance.GetTextStringSubst("PictureGroup.NumPictureVideo",_numPictures.ToString(), _numVideos.ToString());
			}
			else if ((_numPictures > 0) &&
					 (_numAudio > 0)) 
			{
				outputString = MediaSupport.Instance.GetTextStringSubst("PictureGroup.NumPictureAudio",_numPictures.ToString(), _numAudio.ToString());
			}
			else if ((_numVideos > 0) &&
					 (_numAudio > 0)) 
			{
				outputString = MediaSupport.Instance.GetTextStringSubst("PictureGroup.NumVideoAudio",_numVideos.ToString(), _numAudio.ToString());
			}
			else if (_numPictures > 0)
			{
				outputString = MediaSupport.Instance.GetTextStringSubst("PictureGroup.NumPicture",_numPictures.ToString());
			}
			else if (_numVideos > 0)
			{
				outputString = MediaSupport.Instance.GetTextStringSubst("PictureGroup.NumVideo",_numVideos.ToString());
			}
			else if (_numAudio > 0)
			{
                outputString = MediaSupport.Instance.GetTextStringSubst("PictureGroup.NumAudio", _numAudio.ToString());
			}
			return outputString;
		}

		/// <summary>
		/// Overwrites the background key, including one set by SetBackgroundOnly or
		/// BackgroundImageKey. The transparent controls over the background are then refreshed so
		/// they redraw against the new image; select controls are refreshed only while enabled.
		/// </summary>
		private void UpdateOpenGroupLabel(bool groupOpen)
        {
            if (groupOpen)
            {
                groupBackground.DatabaseKey = "FormSelectInputsByGroup.GroupBarBackgroundOpen";
                openGroupLabel.TextDatabaseKey    = "PictureGroup.HideGroup";
            }
            else
            {
                groupBackground.DatabaseKey = "FormSelectInputsByGroup.GroupBarBackground";
                openGroupLabel.TextDatabaseKey    = "PictureGroup.ShowGroup";
            }
            openGroupLabel.RefreshBackground();
            openGroupToggle.RefreshBackground();
            if (_isSelectGroupEnabled)
            {
                selectGroupLabel.RefreshBackground();
                selectGroupToggle.RefreshBackground();
            }
        }

        #region IAutomatedTestingSupport Members

        /// <summary>
        /// Hides the base member with new and stores the value in Text. Children get derived
        /// identifiers with zero-based indices; for example, "G1" gives "G1.imaViewer0" through
        /// "G1.imaViewer5" and "G1.imageBox0" through "G1.imageBox5". The toggles and button get
        /// derived Names instead of Text.
        /// </summary>
        public new string IdentifierForControl
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
                
                for (int i = 0; i < _imaViewerArray.Length; i++)
                {
                    _imaViewerArray[i].Text = value + ".imaViewer" + i;
                }

                for (int i = 0; i < _videoGlyphArray.Length; i++)
                {
                    _videoGlyphArray[i].Text = value + ".imageBox" + i;
                }

                this.selectGroupToggle.Name = value + ".selectGroupToggle";
                this.openGroupToggle.Name = value + ".openGroupToggle";
                this.viewGroupButton.Name = value + ".viewGroupButton";
            }
        }

        /// <summary>
        /// Always reports true; assignments are ignored.
        /// </summary>
        public new bool StaticContentControl
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        #endregion
    }
}
