/*
 * Defines a row control that shows one package's name and status on two labels over a background
 * image. Callers pass the text to Update, which stores it and copies it to the labels through
 * ShowMe; until then the labels keep their designer text "name" and "status". Each row can carry
 * its list index, and that index is what the shared ViewDetails event passes to its handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Config;


namespace Velneto.PM.Views.RBMPackageInfo {
	/// <summary>
	/// Row control showing the name and status of one package.
	/// </summary>
	public class packageInfoCtrl : KioskUserControlBase {
        private ImageBox _background;
        private TransparentLabel PackageName;
        private TransparentLabel PackageStatus;


        //properties for FormViewPackageInfo
        private string _name;

        private string _status;

        /// <summary>
        /// This field and the ones below back the Loaded, Activate, Expire, Delete and SeqNum
        /// properties; ShowMe displays only the name and status.
        /// </summary>
        private string _loaded;

        private string _activate;

        private string _expire;

        private string _delete;

        private string _seqNum;

        //holds the array index for this control
        private int _myIndex;
        private Velneto.RetailPlatform.Logging.LoggingHelper mLog;

		/// <summary>
		/// Static, so a handler subscribed once receives events from every row and tells the rows
		/// apart by the index argument.
		/// </summary>
		public static event FormViewPackageInfo.ViewDetailsEventHandler ViewDetails;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// index is the row's position in the package list; the parameterless constructor leaves it
		/// at 0 until SetMyIndex is called.
		/// </summary>
		public packageInfoCtrl(int index) {
            mLog = new LoggingHelper("PackageInfoCtrl");
			_myIndex = index;

			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

        public packageInfoCtrl()
		{
            mLog = new LoggingHelper("PackageInfoCtrl");
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

        /// <summary>
        /// Changes the index that is later passed to ViewDetails handlers.
        /// </summary>
        public void SetMyIndex(int index)
        {
            _myIndex = index;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// The components container is released only on managed disposal; the base call runs in
			// both cases.
			if ( disposing ) {
				if ( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this._background = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.PackageName = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.PackageStatus = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.SuspendLayout();
            // 
            // _background
            // 
            this._background.BackColor = System.Drawing.SystemColors.Control;
            this._background.DatabaseKey = "FormInstallModules.formRow";
            this._background.IdentifierForControl = "FormInstallModules.formRow";
            this._background.Location = new System.Drawing.Point(0, -1);
            this._background.Name = "_background";
            this._background.Size = new System.Drawing.Size(797, 62);
            this._background.StaticContentControl = false;
            this._background.TabIndex = 17;
            // 
            // PackageName
            // 
            this.PackageName.DatabaseKey = null;
            this.PackageName.Font = new System.Drawing.Font("Arial", 10F);
            this.PackageName.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Primary;
            this.PackageName.ForeColor = System.Drawing.Color.White;
            this.PackageName.IdentifierForControl = null;
            this.PackageName.Location = new System.Drawing.Point(26, 18);
            this.PackageName.Name = "PackageName";
            this.PackageName.Size = new System.Drawing.Size(629, 28);
            this.PackageName.StaticContentControl = true;
            this.PackageName.TabIndex = 21;
            this.PackageName.Text = "name";
            this.PackageName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.PackageName.TextAlignLocked = false;
            this.PackageName.TextColorKey = null;
            this.PackageName.TextDatabaseKey = null;
            this.PackageName.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Primary;
            this.PackageName.TextMargin = 0;
            this.PackageName.TextOpacity = ((byte)(255));
            this.PackageName.TextTrimming = System.Drawing.StringTrimming.Word;
            this.PackageName.TextUseParentText = true;
            this.PackageName.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // PackageStatus
            // 
            this.PackageStatus.DatabaseKey = null;
            this.PackageStatus.Font = new System.Drawing.Font("Arial", 10F);
            this.PackageStatus.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Primary;
            this.PackageStatus.ForeColor = System.Drawing.Color.White;
            this.PackageStatus.IdentifierForControl = null;
            this.PackageStatus.Location = new System.Drawing.Point(661, 3);
            this.PackageStatus.Name = "PackageStatus";
            this.PackageStatus.Size = new System.Drawing.Size(117, 58);
            this.PackageStatus.StaticContentControl = true;
            this.PackageStatus.TabIndex = 22;
            this.PackageStatus.Text = "status";
            this.PackageStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.PackageStatus.TextAlignLocked = false;
            this.PackageStatus.TextColorKey = null;
            this.PackageStatus.TextDatabaseKey = null;
            this.PackageStatus.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Primary;
            this.PackageStatus.TextMargin = 0;
            this.PackageStatus.TextOpacity = ((byte)(255));
            this.PackageStatus.TextTrimming = System.Drawing.StringTrimming.Word;
            this.PackageStatus.TextUseParentText = true;
            this.PackageStatus.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // packageInfoCtrl
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.PackageStatus);
            this.Controls.Add(this.PackageName);
            this.Controls.Add(this._background);
            this.Name = "packageInfoCtrl";
            this.Size = new System.Drawing.Size(781, 62);
            this.ResumeLayout(false);

		}

		#endregion
        //--Properties begin
        public string Name
        {
            // This Name hides the control's inherited Name, so the designer's this.Name assignment
            // in InitializeComponent stores "packageInfoCtrl" in _name. Code holding the row as
            // its base type still sees the inherited property.
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Status
        {
            get
            {
                return _status;
            }
            // Setting Name or Status does not touch the labels; call ShowMe or Update afterwards.
            set
            {
                _status = value;
            }
        }

        public string Loaded
        {
            get
            {
                return _loaded;
            }
            set
            {
                _loaded = value;
            }
        }

        public string Activate
        {
            get
            {
                return _activate;
            }
            set
            {
                _activate = value;
            }
        }

        public string Expire
        {
            get
            {
                return _expire;
            }
            set
            {
                _expire = value;
            }
        }

        public string Delete
        {
            get
            {
                return _delete;
            }
            set
            {
                _delete = value;
            }
        }

        public string SeqNum
        {
            get
            {
                return _seqNum;
            }
            set
            {
                _seqNum = value;
            }
        }
        //--Properties end

        //--methods begin
        //update this control's child control contents, Name.Text, Status.Text..etc. 
        public void Update(string data, string status)
        {
            // Name goes through its property and status straight to its field, with the same
            // effect, and then the labels are refreshed.
            Name = data;
            _status = status;
            ShowMe();
        }

        //call to make this control to show
        public void ShowMe()
        {
            // Copies the stored text into the two labels; the other stored properties are not
            // shown.
            PackageName.Text = _name;
            PackageStatus.Text = _status;
        }

        private void DetailsButton_Click(object sender, System.EventArgs e)
        {
        }

        private void RaiseViewDetails()
        {
            if (ViewDetails != null)
            {
                ViewDetails(_myIndex);
            }
        }

        //--methods end
    }
}
