/*
 * Shows a kiosk password dialog and hands every decision to a controller supplied through the base
 * form's Controller property. When the view is activated, the form passes its view settings to the
 * controller first, because the controller reads its navigator attributes through them. It then
 * asks the controller whether a password is needed and which message to show. The OK click checks
 * the typed text with the controller and either moves on or shows an error box. The base
 * controller navigates onward, while ServiceAuthorizationController overrides Continue to shut the
 * application down.
 */
using System;
using System.Windows.Forms;
using Velneto.RetailPlatform.Logging;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Device;

using System.ComponentModel;



using Velneto.PM.Views.MainScreen;

using Velneto.RetailPlatform.Media;
using System.Drawing;

namespace Velneto.DPS.Admin
{
    #region FormAdminAuthorization

    public class FormAdminAuthorization : FormSetupBase, IKioskViewTransition
    {
        #region the controller interface

        /// <summary>
        /// Contract the form casts its Controller to; SetViewSettings must run before the other
        /// members, which read navigator attributes through those settings.
        /// </summary>
        public interface IController
        {
            void SetViewSettings(ViewSettings vs);
            bool IsPasswordRequired();
            void CancelBtnClicked();
            bool ConfirmPassword(string strPassword);
            void Continue();

            string GetDialogMessageKey();
        }

        #endregion //the controller interface

        #region GUI components
        private ImageBox msgBackground;
        private ImageButton btnOK;
        private ImageButton btnDlgCancel;
  
        private System.ComponentModel.IContainer components;
        private TransparentLabel lblOK;
        private TransparentLabel lblDlgCancel;
        private TransparentLabel lblDlgMessage;
        private System.Windows.Forms.TextBox txtPassword;
        private ImageBox editBox;
        
        #endregion

        private Velneto.RetailPlatform.Logging.LoggingHelper m_log;
        /// <summary>
        /// Kept from construction so that KioskViewActivated can hand the settings to the
        /// controller, which has no other way to get them.
        /// </summary>
        private ViewSettings m_viewSettings;

        public FormAdminAuthorization(ViewSettings viewSettings) : base(viewSettings)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            m_log = new LoggingHelper( "DPSFormAdminAuthorization");
            
            m_viewSettings = viewSettings;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.msgBackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.btnOK = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.btnDlgCancel = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.lblOK = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.lblDlgCancel = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.lblDlgMessage = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.editBox = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // msgBackground
            // 
            this.msgBackground.DatabaseKey = "Dialog.Background.Alert";
            this.msgBackground.Location = new System.Drawing.Point(224, 192);
            this.msgBackground.Name = "msgBackground";
            this.msgBackground.Size = new System.Drawing.Size(666, 417);
            this.msgBackground.TabIndex = 7;
            // 
            // btnOK
            // 
            this.btnOK.DatabaseKey = "Dialog.Button.OK";
            this.btnOK.FontCategory = Velneto.RetailPlatform.Media.TextCategory.TRACK_1_MSG;
            this.btnOK.Hilighted = false;
            this.btnOK.Location = new System.Drawing.Point(441, 464);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 75);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "imageButton1";
            this.btnOK.TextAlignLocked = false;
            this.btnOK.TextColorKey = null;
            this.btnOK.TextDatabaseKey = null;
            this.btnOK.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.TRACK_1_MSG;
            this.btnOK.TextMargin = 0;
            this.btnOK.TextOpacity = ((byte)(255));
            this.btnOK.TextTrimming = System.Drawing.StringTrimming.Word;
            this.btnOK.TextUseParentText = false;
            this.btnOK.Trimming = System.Drawing.StringTrimming.Word;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnDlgCancel
            // 
            this.btnDlgCancel.DatabaseKey = "Dialog.Button.Cancel";
            this.btnDlgCancel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.TRACK_1_MSG;
            this.btnDlgCancel.Hilighted = false;
            this.btnDlgCancel.Location = new System.Drawing.Point(609, 464);
            this.btnDlgCancel.Name = "btnDlgCancel";
            this.btnDlgCancel.Size = new System.Drawing.Size(75, 75);
            this.btnDlgCancel.TabIndex = 9;
            this.btnDlgCancel.Text = "imageButton1";
            this.btnDlgCancel.TextAlignLocked = false;
            this.btnDlgCancel.TextColorKey = null;
            this.btnDlgCancel.TextDatabaseKey = null;
            this.btnDlgCancel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.TRACK_1_MSG;
            this.btnDlgCancel.TextMargin = 0;
            this.btnDlgCancel.TextOpacity = ((byte)(255));
            this.btnDlgCancel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.btnDlgCancel.TextUseParentText = false;
            this.btnDlgCancel.Trimming = System.Drawing.StringTrimming.Word;
            this.btnDlgCancel.Click += new System.EventHandler(this.btnDlgCancel_Click);
            // 
            // lblOK
            // 
            this.lblOK.DatabaseKey = "Dialog.Button.OK";
            this.lblOK.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOK.FontCategory = Velneto.RetailPlatform.Media.TextCategory.NONE;
            this.lblOK.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblOK.Location = new System.Drawing.Point(441, 536);
            this.lblOK.Name = "lblOK";
            this.lblOK.Size = new System.Drawing.Size(75, 23);
            this.lblOK.TabIndex = 10;
            this.lblOK.Text = "lbl OK";
            this.lblOK.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblOK.TextAlignLocked = false;
            this.lblOK.TextColorKey = null;
            this.lblOK.TextDatabaseKey = "Dialog.Button.OK";
            this.lblOK.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.NONE;
            this.lblOK.TextMargin = 0;
            this.lblOK.TextOpacity = ((byte)(255));
            this.lblOK.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblOK.TextUseParentText = true;
            this.lblOK.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // lblDlgCancel
            // 
            this.lblDlgCancel.DatabaseKey = "CommonForm.Button.Cancel";
            this.lblDlgCancel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDlgCancel.FontCategory = Velneto.RetailPlatform.Media.TextCategory.NONE;
            this.lblDlgCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblDlgCancel.Location = new System.Drawing.Point(609, 536);
            this.lblDlgCancel.Name = "lblCancel";
            this.lblDlgCancel.Size = new System.Drawing.Size(75, 23);
            this.lblDlgCancel.TabIndex = 11;
            this.lblDlgCancel.Text = "Cancel";
            this.lblDlgCancel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblDlgCancel.TextAlignLocked = false;
            this.lblDlgCancel.TextColorKey = null;
            this.lblDlgCancel.TextDatabaseKey = "CommonForm.Button.Cancel";
            this.lblDlgCancel.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.NONE;
            this.lblDlgCancel.TextMargin = 0;
            this.lblDlgCancel.TextOpacity = ((byte)(255));
            this.lblDlgCancel.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblDlgCancel.TextUseParentText = true;
            this.lblDlgCancel.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // lblDlgMessage
            // 
            this.lblDlgMessage.DatabaseKey = null;
            this.lblDlgMessage.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDlgMessage.FontCategory = Velneto.RetailPlatform.Media.TextCategory.NONE;
            this.lblDlgMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblDlgMessage.Location = new System.Drawing.Point(361, 264);
            this.lblDlgMessage.Name = "lblDlgMessage";
            this.lblDlgMessage.Size = new System.Drawing.Size(360, 48);
            this.lblDlgMessage.TabIndex = 12;
            this.lblDlgMessage.Text = "Dlg Message";
            this.lblDlgMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDlgMessage.TextAlignLocked = false;
            this.lblDlgMessage.TextColorKey = null;
            this.lblDlgMessage.TextDatabaseKey = "FormAdminAuthorization.msgEnterPassword";
            this.lblDlgMessage.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.NONE;
            this.lblDlgMessage.TextMargin = 0;
            this.lblDlgMessage.TextOpacity = ((byte)(255));
            this.lblDlgMessage.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblDlgMessage.TextUseParentText = true;
            this.lblDlgMessage.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // editBox
            // 
            this.editBox.DatabaseKey = "CommonAdminForm.PasswordPlatform";
            this.editBox.Location = new System.Drawing.Point(361, 321);
            this.editBox.Name = "editBox";
            this.editBox.Size = new System.Drawing.Size(383, 123);
            this.editBox.TabIndex = 13;
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPassword.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPassword.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.txtPassword.Location = new System.Drawing.Point(420, 372);
            this.txtPassword.MaxLength = 16;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(265, 16);
            this.txtPassword.TabIndex = 14;
            this.txtPassword.Text = "";
            // 
            // FormAdminAuthorization
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ButtonPlatformVisible = false;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.editBox);
            this.Controls.Add(this.lblDlgMessage);
            this.Controls.Add(this.lblDlgCancel);
            this.Controls.Add(this.lblOK);
            this.Controls.Add(this.btnDlgCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.msgBackground);
            this.MessageText = "";
            this.MessageVisible = false;
            this.Name = "FormAdminAuthorization";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Controls.SetChildIndex(this.msgBackground, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.btnDlgCancel, 0);
            this.Controls.SetChildIndex(this.lblOK, 0);
            this.Controls.SetChildIndex(this.lblDlgCancel, 0);
            this.Controls.SetChildIndex(this.lblDlgMessage, 0);
            this.Controls.SetChildIndex(this.editBox, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.ResumeLayout(false);

        }
        #endregion

        public void KioskViewActivated()
        {
            // Must come first, because IsPasswordRequired and GetDialogMessageKey both read the
            // navigator from these settings.
            MyController.SetViewSettings(m_viewSettings);

            try
            {
                if (!MyController.IsPasswordRequired())
                    MyController.Continue();

                // The navigator's MessageKey attribute picks the prompt; when it is missing or
                // empty, the controller falls back to the default password prompt key.
                lblDlgMessage.DatabaseKey = MyController.GetDialogMessageKey();
                lblTitle.Name = "";
                // These controls are not declared in this class and are hidden here, so only the
                // dialog's own OK and Cancel buttons remain.
                btnSave.Hide();
                lblSave.Hide();
                btnCancel.Hide();
                lblCancel.Hide();
                rule.Hide();

                txtPassword.Focus();
                // Clears any text left from an earlier activation, since the same form instance
                // can be shown again.
                txtPassword.Text = "";
            }
            catch (System.Exception ex)
            {
                // Errors are only logged and not rethrown, so the view stays open.
                m_log.LogErr("An error occurred while determining whether or not to display the password dialog. {0}", ex.ToString());
            }
        }

        private IController MyController
        {
            get
            {
                // A direct cast, so a Controller that does not implement IController throws
                // InvalidCastException.
                return ( IController )Controller;
            }
        }

        /// <summary>
        /// On a match the controller continues; otherwise a modal alert is shown and the field is
        /// reset for another try. Any exception is logged and swallowed.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {

                if (MyController.ConfirmPassword(txtPassword.Text))
                {
                    MyController.Continue();
                }
                else
                {
                    KioskMessageBox messageBox = new KioskMessageBox();
                    messageBox.TextColor = System.Drawing.Color.FromArgb(72, 72, 72);
                    messageBox.LabelDatabaseKeys = "Dialog.Button.OK";
                    messageBox.ButtonDatabaseKeys = "Dialog.Button.OK";
                    messageBox.BackgroundDatabaseKey = "Dialog.Background.Alert";
                    messageBox.MessageDatabaseKey = "FormAdminAuthorization.errPassword";
                    // Blocks until the user dismisses the alert, so the field is cleared and
                    // refocused only afterwards.
                    messageBox.ShowDialog();

                    txtPassword.Text = "";
                    txtPassword.Focus();
                }
            }
            catch (System.Exception ex)
            {
                m_log.LogErr("An error occurred while processing the OK button click. {0}", ex.ToString());
            }
        }

        private void btnDlgCancel_Click(object sender, System.EventArgs e)
        {
            MyController.CancelBtnClicked();
        }
    }
    #endregion

    #region FormAdminAuthorizationController
    public class FormAdminAuthorizationController : KioskFormController, FormAdminAuthorization.IController 
    {
        #region Keys - used to store and retreive action info from navigator

        private const string dbMsgKey = "MessageKey";

        /// <summary>
        /// Name of the navigator attribute that picks which stored password applies; only the value
        /// "Service" selects the service password.
        /// </summary>
        private const string mode = "Mode";
        private const string serviceMode = "Service";
        private const string adminMode = "Admin";

        #endregion //Keys

        #region Data Members

        private Velneto.RetailPlatform.Logging.LoggingHelper m_log;
         /// <summary>
         /// Supplies Password, SvcPassword and PasswordEnabled.
         /// </summary>
         private Velneto.DPS.AppObjects.PasswordHelper m_ConfigHelper;

        /// <summary>
        /// Null until SetViewSettings is called; AdminPasswordType and GetDialogMessageKey
        /// dereference it.
        /// </summary>
        private ViewSettings m_vs;

        #endregion //Data Members

        public FormAdminAuthorizationController(Navigator navigator) : base (navigator)
        {
            m_log = new Velneto.RetailPlatform.Logging.LoggingHelper("DPSFormAdminAuthorization");
            m_ConfigHelper = new AppObjects.PasswordHelper();
        }
        public void SetViewSettings( ViewSettings vs )
        {
            m_vs = vs;
        }
        #region IController Implementation

        public void CancelBtnClicked()
        {
            HandlePrevious();
        }

        /// <summary>
        /// Service mode always needs a password. In admin mode the check is skipped within two
        /// minutes of task startup, or when the admin password is disabled in config.
        /// </summary>
        public bool IsPasswordRequired()
        {
                if (AdminPasswordType)
                {
                    try
                    {
                        Velneto.PM.Common.Session.ISession taskSession = Velneto.PM.Common.Session.SessionManager.Instance.GetTaskSession(this.State.TaskId);
                        Velneto.DPS.ManageOrders.DPSStartupInfo startupInfo = (Velneto.DPS.ManageOrders.DPSStartupInfo)taskSession.GetBusinessObject("startup-info");
                        DateTime startupTime = startupInfo.StartupTime;

                        // Example: a startup at 10:00 checked at 10:01:30 gives 1.5 minutes, which
                        // is under 2, so no password is asked.
                        if ((DateTime.Now - startupTime).TotalMinutes < 2)
                            return false;
                    }
                    catch ( Exception ex )
                    {
                        // A failed session lookup is logged, and the config check below still
                        // runs.
                        m_log.LogErr("An error occurred while trying to access the session objects.", ex.ToString() );
                    }

                    try
                    {
                        if (!m_ConfigHelper.PasswordEnabled)
                            return false;
                    }
                    catch ( Exception ex )
                    {
                        // A config read failure falls through to true, so the password is still
                        // required.
                        m_log.LogErr("An error occurred while retrieving Admin password config data. {0}", ex.ToString());
                    }
                    
                    return true;
                }

            return true;
        }

        /// <summary>
        /// Compares the text against the admin or service password using a case-sensitive
        /// string.Compare, where 0 means equal. Any exception yields false.
        /// </summary>
        public bool ConfirmPassword(string strPasswordEntered)
        {
            try
            {
                if ( AdminPasswordType)
                    return (0 == string.Compare(m_ConfigHelper.Password, strPasswordEntered, false));
                else
                    return (0 == string.Compare(m_ConfigHelper.SvcPassword, strPasswordEntered, false));
            }
            catch (Exception ex)
            {
                m_log.LogErr("An error occurred while confirming the password. {0}", ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Virtual so that ServiceAuthorizationController can replace navigation with an
        /// application exit.
        /// </summary>
        public virtual void Continue()
        {
            HandleAction();
        }


        public string GetDialogMessageKey()
        {
            // Example: with no MessageKey attribute, the "" default gives an empty string, so the
            // method returns FormAdminAuthorization.msgEnterPassword.
            string msgKey = m_vs.Navigator.GetAttribute(dbMsgKey, "");
            if (msgKey == null || msgKey.Length == 0 )
                msgKey = "FormAdminAuthorization.msgEnterPassword";
            return msgKey;
        }

        #endregion //IController Implementation

        #region Private/Protected Methods
        bool AdminPasswordType
        {
            get
            {
                // The local variable shadows the constant of the same name, so the class-qualified
                // name is needed to reach the attribute key.
                string mode = m_vs.Navigator.GetAttribute(FormAdminAuthorizationController.mode, "");
                // Any value other than exactly "Service", including the empty default, counts as
                // admin mode.
                if ( mode.Equals( serviceMode ))
                    return false;
                else
                    return true;
            }
        }
        #endregion
    }
    #endregion //FormAdminAuthorizationController
    #region ServiceAuthorizationController
    /// <summary>
    /// Reuses the base password logic; only Continue differs.
    /// </summary>
    public class ServiceAuthorizationController : FormAdminAuthorizationController, FormAdminAuthorization.IController
    {
        /// <summary>
        /// A separate logger under its own category, since the base class's m_log is private.
        /// </summary>
        private LoggingHelper m_log;

        public ServiceAuthorizationController(Navigator navigator)
            : base(navigator)
        {
            m_log = new LoggingHelper("DPSServiceAuthorization");
        }

        #region IController Implementation

        /// <summary>
        /// Reached after a correct password, or from KioskViewActivated when no password is
        /// required; either way the application exits instead of navigating.
        /// </summary>
        public override void Continue()
        {
            m_log.LogInfo("The user has initiated an application shutdown.");
            //call the PM AppObject shutdown helper to take care of killing the app with no questions asked
            Velneto.PM.AppObjects.ShutdownHelper.ApplicationExit();
        }
        #endregion IController Implementation

    }
    #endregion //ServiceAuthorizationController
}
