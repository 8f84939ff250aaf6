namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Wide button used by TN6NScrollingMenu, this component provides
    /// the border image, the background image
    /// </summary>
    public class TNButtonScrollCheck : Velneto.RetailPlatform.Gui.WinForm.KioskUserControlBase, Velneto.RetailPlatform.Gui.WinForm.ITopLevelKioskWindow
    {
        /// <summary>Defines selected state</summary>
        private const string _prodSelIconKey = "TN6ImageCell.SelectedIcon";

        /// <summary>Defines unselected state</summary>
        private const string _prodUnSelIconKey = "TN6ImageCell.UnselectedIcon";


        // Required designer variable.
        /// <summary>Holds background image</summary>
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox backgroundImageBox;

        /// <summary>CellChecked is image box within which check mark is placed</summary>
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox CellChecked;

        /// <summary>_checked initialized to false.</summary>
        private bool _checked = false;

        /// <summary>coverName of type TransparentLabel.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel coverName;

        /// <summary>cellNumber of type TransparentLabel.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.TransparentLabel cellNumber;

        /// <summary>_coverName of type string.</summary>
        private string _coverName;

        /// <summary>_cellNumber of type string.</summary>
        private string _cellNumber;

        /// <summary>imaViewer for image viewer.</summary>
        private Velneto.RetailPlatform.Gui.WinForm.ImaViewer imaViewer;

        /// <summary>
        /// Public constructor
        /// </summary>
        public TNButtonScrollCheck()
        {
            this.Size = new System.Drawing.Size(214, 342);
            this.Name = "TNButtonScrollCheck";
            InitializeComponent();
        }

        /// <summary>Checked.</summary>
        public bool Checked
        {
            get
            {
                return _checked;
            }

            set
            {
                _checked = value;
                if (_checked == true)
                {
                    CellChecked.DatabaseKey = _prodSelIconKey;
                }
                else
                {
                    CellChecked.DatabaseKey = _prodUnSelIconKey;
                }
            }
        }

        /// <summary>CoverName.</summary>
        public string CoverName
        {
            get
            {
                    return _coverName;
            }

            set
            {
                _coverName = value;
                coverName.Text = _coverName;
            }
        }

        /// <summary>CellNumber.</summary>
        public string CellNumber
        {
            get
            {
                return _cellNumber;
            }

            set
            {
                _cellNumber = value;
                cellNumber.Text = _cellNumber;
            }
        }

        /// <summary>Picture.</summary>
        public System.Drawing.Image Picture
        {
            get
            {
                return imaViewer.Image;
            }

            set
            {
                imaViewer.PreRenderedImageSource = value;
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.backgroundImageBox = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.CellChecked = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.coverName = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.cellNumber = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imaViewer = new Velneto.RetailPlatform.Gui.WinForm.ImaViewer();
            this.SuspendLayout();
            this.backgroundImageBox.Size = new System.Drawing.Size(200, 300);
            // 
            // CellChecked
            // 
            this.CellChecked.AutoSize = true;
            this.CellChecked.DatabaseKey = _prodUnSelIconKey;
            // 
            // CellChecked
            // 
            this.CellChecked.Location = new System.Drawing.Point(9, 9);
            this.CellChecked.Name = "CellChecked";
            this.CellChecked.Size = new System.Drawing.Size(25, 25);
            this.CellChecked.TabIndex = 20;
            this.CellChecked.Text = "";
            this.CellChecked.Click += new System.EventHandler(this.TNScrollButton_Click);
            // 
            // imaViewer
            // 
            this.imaViewer.Location = new System.Drawing.Point(14, 60);
            this.imaViewer.Size = new System.Drawing.Size(190, 190);
            this.imaViewer.BackColor = System.Drawing.Color.LightGray;
            this.imaViewer.ForeColor = System.Drawing.Color.LightGray;
            this.imaViewer.Click += new System.EventHandler(this.TNScrollButton_Click);
            // 
            // coverName
            // 
            this.coverName.DatabaseKey = "";
            this.coverName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.coverName.FontCategory = Velneto.RetailPlatform.Media.TextCategory.PrinterItemFont;
            this.coverName.ForeColor = System.Drawing.Color.Black;
            this.coverName.Location = new System.Drawing.Point(15, 250);
            this.coverName.Name = "coverName";
            this.coverName.Size = new System.Drawing.Size(177, 80);
            this.coverName.TabIndex = 5;
            this.coverName.Text = "Name";
            this.coverName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.coverName.TextAlignLocked = false;
            this.coverName.TextColorKey = null;
            this.coverName.TextDatabaseKey = "";
            this.coverName.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.PrinterItemFont;
            this.coverName.TextMargin = 0;
            this.coverName.TextOpacity = 255;
            this.coverName.TextTrimming = System.Drawing.StringTrimming.Word;
            this.coverName.TextUseParentText = true;
            this.coverName.Trimming = System.Drawing.StringTrimming.Word;
            this.coverName.Click += new System.EventHandler(this.TNScrollButton_Click);

            // 
            // cellNumber
            // 
            this.cellNumber.DatabaseKey = "";
            this.cellNumber.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cellNumber.FontCategory = Velneto.RetailPlatform.Media.TextCategory.PrinterItemFont;
            this.cellNumber.ForeColor = System.Drawing.Color.Black;
            this.cellNumber.Location = new System.Drawing.Point(175, 12);
            this.cellNumber.Name = "cellNumber";
            this.cellNumber.Size = new System.Drawing.Size(20, 20);
            this.cellNumber.TabIndex = 5;
            this.cellNumber.Text = "Name";
            this.cellNumber.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cellNumber.TextAlignLocked = false;
            this.cellNumber.TextColorKey = null;
            this.cellNumber.TextDatabaseKey = "";
            this.cellNumber.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.PrinterItemFont;
            this.cellNumber.TextMargin = 0;
            this.cellNumber.TextOpacity = 255;
            this.cellNumber.TextTrimming = System.Drawing.StringTrimming.Word;
            this.cellNumber.TextUseParentText = true;
            this.cellNumber.Trimming = System.Drawing.StringTrimming.Word;
            this.cellNumber.Click += new System.EventHandler(this.TNScrollButton_Click);

            // 
            // backgroundImageBox
            // 
            this.backgroundImageBox.DatabaseKey = "BorderCell.BackGroundImage";
            this.backgroundImageBox.Location = new System.Drawing.Point(0, 0);
            this.backgroundImageBox.Name = "backgroundImageBox";
            this.backgroundImageBox.Size = new System.Drawing.Size(214, 342);
            this.backgroundImageBox.TabIndex = 0;
            this.backgroundImageBox.Click += new System.EventHandler(this.TNScrollButton_Click);
            // 
            // TNButtonScrollCheck
            // 
            this.Controls.Add(CellChecked);
            this.Controls.Add(this.backgroundImageBox);
            this.Controls.Add(this.imaViewer);
            this.Controls.Add(this.coverName);
            this.Controls.Add(this.cellNumber);
            this.Controls.SetChildIndex(this.coverName, 5);
            this.Controls.SetChildIndex(this.cellNumber, 5);
            this.Controls.SetChildIndex(this.imaViewer, 5);
            this.Controls.SetChildIndex(CellChecked, 0);
            this.Controls.SetChildIndex(this.backgroundImageBox, 10);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>Event handling TNScrollButton_Click.</summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e</param>
        private void TNScrollButton_Click(object sender, System.EventArgs e)
        {
            this.OnClick(e);
        }
    }
}
