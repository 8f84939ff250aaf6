/*
 * Shows a tab as a background image with a text label on top. It switches between a selected and a
 * regular image key and resizes the control to match the image. SelectedMode and the two key
 * setters call StateChanged, which applies the key for the current state, fetches that bitmap from
 * MediaSupport and resizes the control and label when the size differs. Clicks and double clicks
 * on either child go through tab_Click to RaiseTabTouched, which raises TabClicked only while the
 * tab is not selected. IdentifierForControl maps to the control's Text for automated testing.
 */
using System;
using System.Drawing;
using Velneto.RetailPlatform.Gui.WinForm;
using System.ComponentModel;

namespace Velneto.PM.GUIComponents
{
    public class GenericTab : KioskUserControlBase, IAutomatedTestingSupport
    {
        private ImageBox tabBackground;
        private TransparentLabel tabLabel;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// InitializeComponent also gives the background the selected key, so that image shows
        /// until StateChanged first runs.
        /// </summary>
        protected string _selectedBackgroundDatabaseKey = "FormSelectInputsByGroup.LeftSideTabSelected";
        protected string _regularBackgroundDatabaseKey = "FormSelectInputsByGroup.LeftSideTabUnSelected";
        protected string _tabLabelDatabaseKey;
        protected bool _selected;

        /// <summary>
        /// Raised with null EventArgs, so handlers must not read e.
        /// </summary>
        public event EventHandler TabClicked;

        public GenericTab()
        {
            InitializeComponent(); 
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.tabBackground.Click -= new EventHandler(tab_Click);
                this.tabBackground.DoubleClick -= new EventHandler(tab_Click);

                this.tabLabel.Click -= new EventHandler(tab_Click);
                this.tabLabel.DoubleClick -= new EventHandler(tab_Click);

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tabBackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.tabLabel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.SuspendLayout();
            // 
            // tabBackground
            // 
            this.tabBackground.DatabaseKey = "FormSelectInputsByGroup.LeftSideTabSelected";
            this.tabBackground.Location = new System.Drawing.Point(0, 0);
            this.tabBackground.Name = "tabBackground";
            this.tabBackground.Size = new System.Drawing.Size(114, 46);
            this.tabBackground.TabIndex = 0;
            this.tabBackground.Click += new EventHandler(this.tab_Click);
            this.tabBackground.DoubleClick += new EventHandler(this.tab_Click);
            // 
            // tabLabel
            // 
            this.tabLabel.DatabaseKey = null;
            this.tabLabel.Font = new Font("Arial", 10);
            this.tabLabel.FontCategory = RetailPlatform.Media.TextCategory.Setup;
            this.tabLabel.ForeColor = Color.White;
            this.tabLabel.Location = new System.Drawing.Point(2, 3);
            this.tabLabel.Name = "tabLabel";
            this.tabLabel.Size = new System.Drawing.Size(110, 40);
            this.tabLabel.TabIndex = 1;
            this.tabLabel.Text = "tabLabel";
            this.tabLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.tabLabel.TextAlignLocked = false;
            this.tabLabel.TextColorKey = null;
            this.tabLabel.TextDatabaseKey = null;
            this.tabLabel.TextFontCategory = RetailPlatform.Media.TextCategory.Setup;
            this.tabLabel.TextMargin = 0;
            this.tabLabel.TextOpacity = 255;
            this.tabLabel.TextTrimming = StringTrimming.Word;
            this.tabLabel.TextUseParentText = true;
            this.tabLabel.Trimming = StringTrimming.Word;
            this.tabLabel.Click += new EventHandler(this.tab_Click);
            this.tabLabel.DoubleClick += new EventHandler(this.tab_Click);
            // 
            // GenericTab
            // 
            this.Controls.Add(this.tabLabel);
            this.Controls.Add(this.tabBackground);
            this.Name = "GenericTab";
            this.Size = new System.Drawing.Size(114, 46);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Get or set the database key used to retrieve the selected background image
        /// </summary>
        public string SelectedBackgroundDatabaseKey
        {
            get { return _selectedBackgroundDatabaseKey; }
            set 
            { 
                // The new key's bitmap is fetched and the result discarded. The display is
                // refreshed only when selected, since the regular state does not use this key.
                _selectedBackgroundDatabaseKey = value;
                // Prime the pump on the selected background too. 
                RetailPlatform.Media.MediaSupport.Instance.GetBitmap(_selectedBackgroundDatabaseKey);
                if (_selected)
                    StateChanged();
            }
        }

        /// <summary>
        /// Get or set the database key used to retrieve the background image displayed normally (not in the selected state)
        /// </summary>
        public string RegularBackgroundDatabaseKey
        {
            get { return _regularBackgroundDatabaseKey; }
            set 
            { 
                _regularBackgroundDatabaseKey = value;
                // Only the unselected state shows this key, so no refresh is needed while
                // selected.
                if (_selected == false)
                    StateChanged();
            }
        }

        /// <summary>
        /// Get or set the database key used to retrieve the text for this tab
        /// </summary>
        public string CreativeTabDatabaseKey
        {
            get { return _tabLabelDatabaseKey; }
            set
            {
                _tabLabelDatabaseKey = value;
                // The key is handed straight to the label. The field only serves the getter.
                this.tabLabel.DatabaseKey = _tabLabelDatabaseKey;
            }
        }

        /// <summary>
        /// Hidden from the designer so it is not serialized. Every set, even of the same value,
        /// runs StateChanged.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool SelectedMode
        {
            get { return _selected; }
            set 
            { 
                _selected = value;
                StateChanged();
            }
        }

        [Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public string TabLabelText
        {
            get { return this.tabLabel.Text; }
            set { this.tabLabel.Text = value; }
        }

        private void RaiseTabTouched()
        {
            //Do not allow the button to fire the click event if it is already selected.
            if ( this._selected )
                return;

            if (this.TabClicked != null)
                this.TabClicked(this, null);
        }
        
        /// <summary>
        /// For example, a 120 by 50 bitmap makes the control and background 120 by 50 and the label
        /// 118 by 47. With the label at (2,3), that reaches the bitmap's right and bottom edges. A
        /// null bitmap or an equal size leaves all sizes alone.
        /// </summary>
        private void StateChanged()
        {
            if (this._selected)
                tabBackground.DatabaseKey = _selectedBackgroundDatabaseKey;
            else
                tabBackground.DatabaseKey = _regularBackgroundDatabaseKey;

            // Forcibly reset our size based on the dynamic image size
            Bitmap bitmap = RetailPlatform.Media.MediaSupport.Instance.GetBitmap(this.tabBackground.DatabaseKey);
            if (bitmap != null && this.Size != bitmap.Size)
            {
                this.Size = bitmap.Size;
                this.tabBackground.Size = bitmap.Size;
                this.tabLabel.Width = bitmap.Width - 2;
                this.tabLabel.Height = bitmap.Height - 3;
                this.Invalidate(true);
                this.Update();
            }
            
            // Runs even when the size is unchanged, since the image behind the label may have
            // changed.
            this.tabLabel.RefreshBackground();
        }

        /// <summary>
        /// Click and DoubleClick both land here, so a double click can raise TabClicked more than
        /// once unless a handler selects the tab in between.
        /// </summary>
        private void tab_Click(object sender, EventArgs e)
        {
            this.RaiseTabTouched();
        }

        #region IAutomatedTestingSupport Members

        /// <summary>
        /// Always reports false, and assigned values are ignored.
        /// </summary>
        public bool StaticContentControl
        {
            get
            {
                return false;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Reads and writes the control's Text, not the tab label's text.
        /// </summary>
        public string IdentifierForControl
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }

        #endregion
    }
}
