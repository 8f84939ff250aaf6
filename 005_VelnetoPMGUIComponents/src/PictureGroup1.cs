/*
 * A kiosk panel that treats three thumbnail cells as one group, chosen or dropped as a whole
 * through a check toggle, and shows a group caption and a picture-count caption. A touch on any
 * cell, the background or either caption flips the toggle, while a click on the toggle itself goes
 * straight to the raise method. Either way, all three cells then get quantity 1 or 0 to match the
 * toggle, and UseGroupToggleClicked fires. The count caption is rebuilt from a localized template
 * whenever NumberOfPicturesInGroup is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.GUIComponents
{
	/// <summary>
	/// Summary description for PictureGroup1.
	/// </summary>
	public class PictureGroup1 : KioskUserControlBase, ITopLevelKioskWindow
	{
		private TN20ImageCell tN20ImageCell1;
		private TN20ImageCell tN20ImageCell2;
		private TN20ImageCell tN20ImageCell3;
		private ImageBox background;
		private TransparentLabel groupLabel;
		private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel numPicturesLabel;
		private ImageToggleButton useGroupToggle;
		private TransparentLabel useGroupLabel;
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// The three cells in left-to-right screen order (x = 144, 278, 412). ImageCells hands out
        /// this same array, so a caller that replaces an element changes what the quantity loop
        /// updates.
        /// </summary>
        protected IBatchSelectionImageCell[] _imageCellArray;
        protected int _numPictures;
        
		public PictureGroup1()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Must come after InitializeComponent, which creates the cells; before it, the array
            // would hold nulls.
            this._imageCellArray = new IBatchSelectionImageCell[] {this.tN20ImageCell1, this.tN20ImageCell2, this.tN20ImageCell3};
            for (int lp = 0; lp < _imageCellArray.Length; lp++)
            {
                // A cap of one matches the quantities of 0 or 1 that RaiseUseGroupToggleClicked
                // writes.
                _imageCellArray[lp].MaximumQuantity = 1;
                _imageCellArray[lp].WarningVisible = false;
                _imageCellArray[lp].Selectable = true;
                _imageCellArray[lp].EditsButtonVisible = false;
                _imageCellArray[lp].ToggleMode = false;
                _imageCellArray[lp].Expanded = false;
                _imageCellArray[lp].UseAlternateProductText = true;
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // A new delegate still removes the one added in InitializeComponent, because
                // removal matches on target and method, not on instance.
                this.tN20ImageCell1.ImageCellTouched      -= new EventHandler(tN20ImageCell1_ImageCellTouched);
                this.tN20ImageCell2.ImageCellTouched      -= new EventHandler(tN20ImageCell1_ImageCellTouched);
                this.tN20ImageCell3.ImageCellTouched      -= new EventHandler(tN20ImageCell1_ImageCellTouched);
                
                this.background.Click                     -= new EventHandler(tN20ImageCell1_ImageCellTouched);
                this.groupLabel.Click                     -= new EventHandler(tN20ImageCell1_ImageCellTouched);
                this.numPicturesLabel.Click               -= new EventHandler(tN20ImageCell1_ImageCellTouched);
                this.useGroupToggle.Click                 -= new EventHandler(useGroupToggle_Click);
                this.useGroupLabel.Click                  -= new EventHandler(tN20ImageCell1_ImageCellTouched);

                if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Properties
        public string BackgroundImageKey
        {
            get { return this.background.DatabaseKey; }
            set { this.background.DatabaseKey = value; }
        }
        public  IBatchSelectionImageCell[] ImageCells
        {
            get { return this._imageCellArray; }
        }
        public string GroupLabelKey
        {
            get { return this.groupLabel.TextDatabaseKey; }
            set { this.groupLabel.TextDatabaseKey = value; }
        }
        public string GroupLabelText
        {
            get { return this.groupLabel.Text; }
            set { this.groupLabel.Text = value; }
        }
        public bool GroupSelected
        {
            get { return this.useGroupToggle.Checked; }
            set { this.useGroupToggle.Checked = value; }
        }
        public int NumberOfPicturesInGroup
        {
            get { return _numPictures; }
            set 
            {
                this._numPictures = value;
                // Setting 12, for example, passes {"12"} as the substitution for the
                // "PictureGroup.NumPictures" template. The value is not range-checked, so a
                // negative count is shown as given.
                numPicturesLabel.Text = MediaSupport.Instance.GetTextStringSubst("PictureGroup.NumPictures", new string[] {_numPictures.ToString()});
            }
        }
        #endregion

        #region Events 
        private event EventHandler useGroupToggleClicked; 
 
        /// <summary>
        /// Subscribers are kept in the private delegate through Combine and Remove, which accept a
        /// null starting list when there are no subscribers yet.
        /// </summary>
        public event EventHandler UseGroupToggleClicked 
        { 
            add     { useGroupToggleClicked = (EventHandler)System.Delegate.Combine(useGroupToggleClicked, value); } 
            remove  { useGroupToggleClicked = (EventHandler)System.Delegate.Remove(useGroupToggleClicked, value); } 
        } 

        private void RaiseUseGroupToggleClicked() 
        {
            //   set all the quantities on the tn20's to 1 since in this layout 
            //   you can't select individual images, only the group        
            foreach (IBatchSelectionImageCell imageCell in _imageCellArray)
            {
                // Quantities follow Checked as it is at the time of the call, so a handler must
                // update the toggle before this runs.
                if (this.useGroupToggle.Checked)
                    imageCell.Quantity = 1;
                else
                    imageCell.Quantity = 0;
            }
           
            // With no subscribers the delegate is null. Subscribers receive null EventArgs and
            // must not use e.
            if (useGroupToggleClicked != null) 
            { 
                useGroupToggleClicked(this, null); 
            } 
        }
        #endregion

        #region Events Handlers
        private void useGroupToggle_Click(object sender, EventArgs e)
        {
            RaiseUseGroupToggleClicked();
        }

        /// <summary>
        /// One handler serves the three cells, the background and both captions, so a touch
        /// anywhere but the toggle acts like a toggle press. Example: unchecked, touch cell 2,
        /// Checked becomes true, all three quantities become 1, and the event fires.
        /// </summary>
        private void tN20ImageCell1_ImageCellTouched(object sender, EventArgs e)
        {
            if (useGroupToggle.Checked)
            {
                useGroupToggle.Checked = false;
            }
            else
            {
                useGroupToggle.Checked = true;
            }
            RaiseUseGroupToggleClicked();
        }
        #endregion
        
        #region Component Designer generated code
        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tN20ImageCell1 = new Velneto.PM.GUIComponents.TN20ImageCell();
            this.tN20ImageCell2 = new TN20ImageCell();
            this.tN20ImageCell3 = new TN20ImageCell();
            this.background = new ImageBox();
            this.groupLabel = new TransparentLabel();
            this.numPicturesLabel = new TransparentLabel();
            this.useGroupToggle = new ImageToggleButton();
            this.useGroupLabel = new TransparentLabel();
            this.SuspendLayout();
            // 
            // tN20ImageCell1
            // 
            this.tN20ImageCell1.EditsButtonDatabaseKey = "TN20ImageCell.EditsEnlargements";
            this.tN20ImageCell1.EditsButtonLabelDatabaseKey = null;
            this.tN20ImageCell1.LocalizedCoordsLanguage = "";
            this.tN20ImageCell1.Location = new System.Drawing.Point(144, 10);
            this.tN20ImageCell1.RegularBackgroundDatabaseKey = "PictureGroup1.ThumbnailBackground";
            this.tN20ImageCell1.SelectionIconNotSelectedDatabaseKey = "TN6ImageCell.UnselectedIcon";
            this.tN20ImageCell1.SelectionIconSelectedDatabaseKey = "TN6ImageCell.SelectedIcon";
            this.tN20ImageCell1.Size = new System.Drawing.Size(127, 145);
            this.tN20ImageCell1.TabIndex = 0;
            this.tN20ImageCell1.Text = "tN20ImageCell1";
            this.tN20ImageCell1.WarningGlyphDatabaseKey = "TN20ImageCell.WarningGlyph";
            this.tN20ImageCell1.ImageCellTouched += new System.EventHandler(this.tN20ImageCell1_ImageCellTouched);
            // 
            // tN20ImageCell2
            // 
            this.tN20ImageCell2.EditsButtonDatabaseKey = "TN20ImageCell.EditsEnlargements";
            this.tN20ImageCell2.EditsButtonLabelDatabaseKey = null;
            this.tN20ImageCell2.LocalizedCoordsLanguage = "";
            this.tN20ImageCell2.Location = new System.Drawing.Point(278, 10);
            this.tN20ImageCell2.RegularBackgroundDatabaseKey = "PictureGroup1.ThumbnailBackground";
            this.tN20ImageCell2.SelectionIconNotSelectedDatabaseKey = "TN6ImageCell.UnselectedIcon";
            this.tN20ImageCell2.SelectionIconSelectedDatabaseKey = "TN6ImageCell.SelectedIcon";
            this.tN20ImageCell2.Size = new System.Drawing.Size(127, 145);
            this.tN20ImageCell2.TabIndex = 1;
            this.tN20ImageCell2.Text = "tN20ImageCell2";
            this.tN20ImageCell2.WarningGlyphDatabaseKey = "TN20ImageCell.WarningGlyph";
            this.tN20ImageCell2.ImageCellTouched += new System.EventHandler(this.tN20ImageCell1_ImageCellTouched);
            // 
            // tN20ImageCell3
            // 
            this.tN20ImageCell3.EditsButtonDatabaseKey = "TN20ImageCell.EditsEnlargements";
            this.tN20ImageCell3.EditsButtonLabelDatabaseKey = null;
            this.tN20ImageCell3.LocalizedCoordsLanguage = "";
            this.tN20ImageCell3.Location = new System.Drawing.Point(412, 10);
            this.tN20ImageCell3.RegularBackgroundDatabaseKey = "PictureGroup1.ThumbnailBackground";
            this.tN20ImageCell3.SelectionIconNotSelectedDatabaseKey = "TN6ImageCell.UnselectedIcon";
            this.tN20ImageCell3.SelectionIconSelectedDatabaseKey = "TN6ImageCell.SelectedIcon";
            this.tN20ImageCell3.Size = new System.Drawing.Size(127, 145);
            this.tN20ImageCell3.TabIndex = 2;
            this.tN20ImageCell3.Text = "tN20ImageCell3";
            this.tN20ImageCell3.WarningGlyphDatabaseKey = "TN20ImageCell.WarningGlyph";
            this.tN20ImageCell3.ImageCellTouched += new System.EventHandler(this.tN20ImageCell1_ImageCellTouched);
            // 
            // background
            // 
            this.background.DatabaseKey = "PictureGroup1.Background1";
            this.background.Location = new System.Drawing.Point(0, 0);
            this.background.Name = "background";
            this.background.Size = new System.Drawing.Size(668, 180);
            this.background.TabIndex = 3;
            this.background.Click += new System.EventHandler(this.tN20ImageCell1_ImageCellTouched);
            // 
            // groupLabel
            // 
            this.groupLabel.DatabaseKey = null;
            this.groupLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.groupLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.GeneralText;
            this.groupLabel.ForeColor = System.Drawing.Color.White;
            this.groupLabel.Location = new System.Drawing.Point(5, 5);
            this.groupLabel.Name = "groupLabel";
            this.groupLabel.Size = new System.Drawing.Size(123, 112);
            this.groupLabel.TabIndex = 4;
            this.groupLabel.Text = "groupLabel";
            this.groupLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.groupLabel.TextAlignLocked = false;
            this.groupLabel.TextColorKey = null;
            this.groupLabel.TextDatabaseKey = null;
            this.groupLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.GeneralText;
            this.groupLabel.TextMargin = 0;
            this.groupLabel.TextOpacity = ((byte)(255));
            this.groupLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.groupLabel.TextUseParentText = true;
            this.groupLabel.Trimming = System.Drawing.StringTrimming.Word;
            this.groupLabel.Click += new System.EventHandler(this.tN20ImageCell1_ImageCellTouched);
            // 
            // numPicturesLabel
            // 
            this.numPicturesLabel.DatabaseKey = null;
            this.numPicturesLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.numPicturesLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.InstructionalText;
            this.numPicturesLabel.ForeColor = System.Drawing.Color.White;
            this.numPicturesLabel.Location = new System.Drawing.Point(5, 128);
            this.numPicturesLabel.Name = "numPicturesLabel";
            this.numPicturesLabel.Size = new System.Drawing.Size(123, 36);
            this.numPicturesLabel.TabIndex = 5;
            this.numPicturesLabel.Text = "numPicturesLabel";
            this.numPicturesLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.numPicturesLabel.TextAlignLocked = false;
            this.numPicturesLabel.TextColorKey = null;
            this.numPicturesLabel.TextDatabaseKey = null;
            this.numPicturesLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.InstructionalText;
            this.numPicturesLabel.TextMargin = 0;
            this.numPicturesLabel.TextOpacity = ((byte)(255));
            this.numPicturesLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.numPicturesLabel.TextUseParentText = true;
            this.numPicturesLabel.Trimming = System.Drawing.StringTrimming.Word;
            this.numPicturesLabel.Click += new EventHandler(this.tN20ImageCell1_ImageCellTouched);
            // 
            // useGroupToggle
            // 
            this.useGroupToggle.Checked = false;
            this.useGroupToggle.DatabaseKey = "Setup.CheckboxSmall";
            this.useGroupToggle.FontCategory = Velneto.RetailPlatform.Media.TextCategory.InstructionalText;
            this.useGroupToggle.Hilighted = false;
            this.useGroupToggle.IdentifierForControl = null;
            this.useGroupToggle.Location = new System.Drawing.Point(568, 48);
            this.useGroupToggle.Name = "useGroupToggle";
            this.useGroupToggle.Size = new System.Drawing.Size(55, 55);
            this.useGroupToggle.StaticContentControl = true;
            this.useGroupToggle.TabIndex = 16;
            this.useGroupToggle.Text = null;
            this.useGroupToggle.TextAlignLocked = false;
            this.useGroupToggle.TextColorKey = null;
            this.useGroupToggle.TextDatabaseKey = null;
            this.useGroupToggle.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.InstructionalText;
            this.useGroupToggle.TextMargin = 0;
            this.useGroupToggle.TextOpacity = ((byte)(255));
            this.useGroupToggle.TextTrimming = System.Drawing.StringTrimming.Word;
            this.useGroupToggle.TextUseParentText = false;
            this.useGroupToggle.Trimming = System.Drawing.StringTrimming.Word;
            this.useGroupToggle.Click += new System.EventHandler(this.useGroupToggle_Click);
            // 
            // useGroupLabel
            // 
            this.useGroupLabel.DatabaseKey = "PictureGroup.UseThisGroup";
            this.useGroupLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.useGroupLabel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.GeneralText;
            this.useGroupLabel.ForeColor = System.Drawing.Color.White;
            this.useGroupLabel.Location = new System.Drawing.Point(544, 112);
            this.useGroupLabel.Name = "useGroupLabel";
            this.useGroupLabel.Size = new System.Drawing.Size(104, 48);
            this.useGroupLabel.TabIndex = 17;
            this.useGroupLabel.Text = "Use This Group";
            this.useGroupLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.useGroupLabel.TextAlignLocked = false;
            this.useGroupLabel.TextColorKey = null;
            this.useGroupLabel.TextDatabaseKey = "PictureGroup.UseThisGroup";
            this.useGroupLabel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.GeneralText;
            this.useGroupLabel.TextMargin = 0;
            this.useGroupLabel.TextOpacity = ((byte)(255));
            this.useGroupLabel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.useGroupLabel.TextUseParentText = true;
            this.useGroupLabel.Trimming = System.Drawing.StringTrimming.Word;
            this.useGroupLabel.Click += new System.EventHandler(this.tN20ImageCell1_ImageCellTouched);
            // 
            // PictureGroup1
            // 
            this.Controls.Add(this.useGroupLabel);
            this.Controls.Add(this.useGroupToggle);
            this.Controls.Add(this.numPicturesLabel);
            this.Controls.Add(this.groupLabel);
            this.Controls.Add(this.tN20ImageCell3);
            this.Controls.Add(this.tN20ImageCell2);
            this.Controls.Add(this.tN20ImageCell1);
            this.Controls.Add(this.background);
            this.Name = "PictureGroup1";
            this.Size = new System.Drawing.Size(649, 165);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
