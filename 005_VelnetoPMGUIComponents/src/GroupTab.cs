using System;
using System.ComponentModel;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using System.Drawing.Text;
using Velneto.PM.GUIComponents.Properties;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Group tab with a regular and a selected background.
    /// </summary>
    public partial class GroupTab : KioskUserControlBase, IAutomatedTestingSupport
    {
        #region Constructor
        /// <summary>
        /// Default Constructor
        /// </summary>
        public GroupTab() : base()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
        }
        #endregion

        #region TabClicked Event 

        /// <summary>
        /// When the TabClicked event fires, invoke all the clients.
        /// </summary>
        private void _label_Click(object sender, System.EventArgs e)
        {
            // Both Click and DoubleClick of the label land here, and each one raises TabClicked.
            OnTabClicked();
        }

        /// <summary>
        /// When the TabClicked event fires, invoke all the clients.
        /// </summary>
        private void _button_Click(object sender, System.EventArgs e)
        {
            // Both Click and DoubleClick of the background land here, and each one raises
            // TabClicked.
            OnTabClicked();
        }

        /// <summary>
        /// Raises the TabClicked event.
        /// </summary>
        private void OnTabClicked()
        {
            // With no subscribers nothing is raised.
            if (TabClicked == null)
            {
                return;
            }
            
            // All listeners receive this same EventArgs instance.
            EventArgs e = new EventArgs();

            // Notifies the listeners of the TabClicked event.
            foreach (EventHandler myDelegate
                in TabClicked.GetInvocationList())
            {
                // Each listener runs in its own try, so an exception from one is swallowed and the
                // remaining listeners are still called.
                try
                {
                    myDelegate(this, e);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Add or Remove a listener to the TabClicked event.
        /// </summary>
        public event EventHandler TabClicked;

        #endregion

        #region Properties

        /// <summary>
        /// Gets/Sets the key for the background image.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]        
        [Browsable(false)]
        public string RegularBackgroundDatabaseKey { get; set; }

        /// <summary>
        /// Gets/Sets the key for the selected background image.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]   
        public string SelectedBackgroundDatabaseKey { get; set; }

        /// <summary>
        /// Gets/Sets the key for the tab text.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string CreativeTabDatabaseKey { get; set; }

        /// <summary>
        /// Determines whether the image box uses its selected database key as its
        /// database key.
        /// </summary>
        /// <remarks>This has been added to set the selected version of the image box without
        /// firing any of the image box events. One example of why this was added was to 
        /// fix a problem that was seen with the animations of the tabs. The images would not
        /// switch correctly because the Database key that was being used was the regular Database key.</remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]        
        public bool SelectedMode
        {
            get
            {
                // This compares the current key to the selected key, so it reads true in both
                // modes when the regular and selected keys are equal.
                return (this._background.DatabaseKey == this.SelectedBackgroundDatabaseKey);
            }
            set
            {
                // A request for a mode whose key is null or empty is ignored and the current
                // background stays.
                if (
                    (value && string.IsNullOrEmpty(this.SelectedBackgroundDatabaseKey)) ||
                    (!value && string.IsNullOrEmpty(this.RegularBackgroundDatabaseKey)))
                {
                    return;
                }
                // If the background already shows the target key, nothing happens, so the label
                // text is not reset and no refresh is done.
                if (
                    (value && this._background.DatabaseKey == this.SelectedBackgroundDatabaseKey) ||
                    (!value && this._background.DatabaseKey == this.RegularBackgroundDatabaseKey))
                {
                    return;
                }
                // The key must change before the label refresh below, so that the refresh picks up
                // the new background.
                this._background.DatabaseKey = value ? this.SelectedBackgroundDatabaseKey : this.RegularBackgroundDatabaseKey;
                // Set the text for the tab. The animation of the tabs on the selctive telemetry creative uses this functionality.
                this._label.TextDatabaseKey = this.CreativeTabDatabaseKey;
                
                // Since the image box is never being redrawn we need to refresh the background of the tab
                this._label.RefreshBackground();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  
        public string IdentifierForControl
        {
            get
            {
                // The identifier is stored in the control's Text.
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  
        public bool StaticContentControl
        {
            get
            {
                // This always reports false, and the setter discards the value.
                return false;
            }
            set
            {}
        }

        #endregion
    }
}
