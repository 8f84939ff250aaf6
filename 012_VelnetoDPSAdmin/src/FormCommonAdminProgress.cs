/*
 * Shows a shared progress screen for admin tasks. The Mode attribute of the view settings tells
 * the controller which task to run, and the title text key comes from an explicit TitleKey
 * attribute or is derived from the mode. A Flash animation named by the Animation attribute plays
 * while the work runs. On activation the form passes itself, the mode and the view settings to its
 * IController, hides the base form's save and cancel controls, starts the animation and then calls
 * DoWork. StopFlashViewer and ShowProgressAnimation are public, so other code can stop or restart
 * the animation.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Gui;

namespace Velneto.DPS.Admin
{
    /// <summary>
    /// Progress screen with an animation shown while an admin task runs.
    /// </summary>
    public class FormCommonAdminProgress : FormSetupBase, IKioskViewTransition
    {
        #region ---------- Data ----------

        private Velneto.RetailPlatform.Logging.LoggingHelper _logger;
        private Microsoft.ApplicationBlocks.UIProcess.ViewSettings m_viewSettings;
        public Velneto.RetailPlatform.Gui.WinForm.TransparentLabel lblMessage;
        private System.ComponentModel.Container components = null;
        private AxShockwaveFlashObjects.AxShockwaveFlash flashViewer;
        private Velneto.RetailPlatform.Gui.WinForm.ImageBox backPlatform;
        private IMediaSupport _mm = MediaSupport.Instance;
        /// <summary>
        /// Mode cached by KioskViewActivated; TitleKey reads it, so it must be set before TitleKey
        /// is evaluated.
        /// </summary>
        private string modeVal = "";

        /// <summary>
        /// Names of the view attributes read from the navigator (Animation, Mode, TitleKey),
        /// followed by the mode values and the text keys that TitleKey maps them to.
        /// </summary>
        private const string animation = "Animation";
        private const string mode="Mode";
        private const string titlekey="TitleKey";
        private const string savesettings="SAVESETTINGS";
        private const string loadsettings="LOADSETTINGS";
        private const string loadkpksettings = "LOADKPKSETTINGS";
        private const string copydiagnostics = "COPYDIAGNOSTICS";
        private const string activitylog = "ACTIVITYLOG";
        private const string nomode = "NOMODE";
        private const string loadPersonality = "LOADPERSONALITY";
        private const string backupMsg = "FormBackupRestore.BackupMsg";
        private const string restoreMsg = "FormBackupRestore.RestoreMsg";
        private const string activitylogMsg = "FormCopyActivityLog.TitleMsg";
        private const string diagnosticMsg = "FormDiagnostics.lblTitle";
        private const string restorePersonalityMsg = "FormBackupRestore.RestorePersonalityMsg";

        #endregion
        #region ---------- constructor ----------

        public FormCommonAdminProgress(Microsoft.ApplicationBlocks.UIProcess.ViewSettings viewSettings)
            : base(viewSettings) {
            InitializeComponent();
            _logger = new LoggingHelper("DPSFormCommonActions");
            m_viewSettings = viewSettings;
        }
        #endregion

        #region ---------- Finalizer ----------

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region ---------- Controls ----------

        /// <summary>
        /// Each SetChildIndex(x, 0) call moves x to the front of the z-order, so the last calls
        /// decide the order. lblMessage ends up on top of flashViewer, which sits on top of the
        /// backPlatform image, and the base form's controls lie behind all three.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCommonAdminProgress));
            this.lblMessage = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.flashViewer = new AxShockwaveFlashObjects.AxShockwaveFlash();
            this.backPlatform = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            ((System.ComponentModel.ISupportInitialize)(this.flashViewer)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.DatabaseKey = null;
            this.lblMessage.Font = new System.Drawing.Font("Arial", 11.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Default;
            this.lblMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(72)))), ((int)(((byte)(72)))));
            this.lblMessage.IdentifierForControl = null;
            this.lblMessage.Location = new System.Drawing.Point(199, 85);
            this.lblMessage.Name = "";
            this.lblMessage.Size = new System.Drawing.Size(627, 24);
            this.lblMessage.StaticContentControl = true;
            this.lblMessage.TabIndex = 4;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblMessage.TextAlignLocked = false;
            this.lblMessage.TextColorKey = null;
            this.lblMessage.TextDatabaseKey = null;
            this.lblMessage.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Default;
            this.lblMessage.TextMargin = 2;
            this.lblMessage.TextOpacity = 255;
            this.lblMessage.TextTrimming = System.Drawing.StringTrimming.Word;
            this.lblMessage.TextUseParentText = true;
            this.lblMessage.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // flashViewer
            // 
            this.flashViewer.Enabled = true;
            this.flashViewer.Location = new System.Drawing.Point(200, 115);
            this.flashViewer.Name = "flashViewer";
            this.flashViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("flashViewer.OcxState")));
            this.flashViewer.Size = new System.Drawing.Size(625, 469);
            this.flashViewer.TabIndex = 5;
            // 
            // backPlatform
            // 
            this.backPlatform.DatabaseKey = "FormAdminMain.WaitPlatform2";
            this.backPlatform.Location = new System.Drawing.Point(187, 81);
            this.backPlatform.Name = "backPlatform";
            this.backPlatform.Size = new System.Drawing.Size(651, 513);
            this.backPlatform.TabIndex = 10;
            // 
            // FormCommonAdminProgress
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.flashViewer);
            this.Controls.Add(this.backPlatform);
            this.Name = "FormCommonAdminProgress";
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.lblSave, 0);
            this.Controls.SetChildIndex(this.lblCancel, 0);
            this.Controls.SetChildIndex(this.rule, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.backPlatform, 0);
            this.Controls.SetChildIndex(this.flashViewer, 0);
            this.Controls.SetChildIndex(this.lblMessage, 0);
            ((System.ComponentModel.ISupportInitialize)(this.flashViewer)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the navigator's Mode attribute, or NOMODE when there are no view settings or the
        /// attribute is missing or empty.
        /// </summary>
        private string GetMode {
            get {
                string mode = nomode;
                if (null != m_viewSettings) {
                    string zMode = m_viewSettings.Navigator.GetAttribute(FormCommonAdminProgress.mode,"");
                    if (null != zMode && 0 < zMode.Length) {
                        mode = zMode;
                    }
                }
                return mode;
            }
        }

        private string TitleKey
        {
            get {
                string tk="";
                if (m_viewSettings != null)
                {
                    tk = m_viewSettings.Navigator.GetAttribute(FormCommonAdminProgress.titlekey,"");
                    // An explicit TitleKey attribute wins, and a key is derived from the cached
                    // mode only when that attribute is null or empty. A mode with no branch here,
                    // such as LOADKPKSETTINGS or NOMODE, leaves the attribute's null or empty
                    // value as the result.
                    if (null == tk || 0 == tk.Length)
                    {
                        if (modeVal == FormCommonAdminProgress.savesettings)
                        {
                            tk = FormCommonAdminProgress.backupMsg;
                        }
                        else if (modeVal == FormCommonAdminProgress.loadsettings)
                        {
                            tk = FormCommonAdminProgress.restoreMsg;
                        }
                        else if (modeVal == FormCommonAdminProgress.copydiagnostics)
                        {
                            tk=FormCommonAdminProgress.diagnosticMsg;
                        }
                        else if (modeVal == FormCommonAdminProgress.activitylog)
                        {
                            tk=FormCommonAdminProgress.activitylogMsg;
                        }
                        else if (modeVal == FormCommonAdminProgress.loadPersonality)
                        {
                            tk = FormCommonAdminProgress.restorePersonalityMsg;
                        }
                    }
                }
                else
                {
                    if (modeVal == FormCommonAdminProgress.savesettings && modeVal == FormCommonAdminProgress.loadsettings)
                    {
                        tk = FormCommonAdminProgress.backupMsg;
                    }
                    else if (modeVal == FormCommonAdminProgress.activitylog)
                    {
                        tk=FormCommonAdminProgress.activitylogMsg;
                    }
                    else if (modeVal == FormCommonAdminProgress.copydiagnostics)
                    {
                        tk=FormCommonAdminProgress.diagnosticMsg;
                    }
                }
                return tk;
            }
        }

        private IController MyController
        {
            get
            {
                // Casts the base Controller; a controller that does not implement this form's
                // IController makes the cast throw InvalidCastException.
                return (IController)this.Controller;
            }
        }
        #endregion

        #region IKioskView Members

        /// <summary>
        /// Order matters. modeVal is set first because InitializeForm and TitleKey both use it, and
        /// the controller is initialized and told it is entering before the title is set. DoWork
        /// runs last, after the animation is already playing.
        /// </summary>
        public void KioskViewActivated() {

            modeVal = this.GetMode;
            this.MyController.InitializeForm(this, this.modeVal, this.m_viewSettings);
            MyController.EnteringForm();
            
            this.lblTitle.Name = "";
            this.lblTitle.TextDatabaseKey = this.TitleKey;
            // The base form's save and cancel buttons, their labels and the rule are hidden, so
            // the progress screen offers no save or cancel input while the task runs.
            btnSave.Hide();
            lblSave.Hide();
            btnCancel.Hide();
            lblCancel.Hide();
            rule.Hide();

            this.ShowProgressAnimation();

            this.MyController.DoWork();
        }
        #endregion

        #region StopFlashViewer
        /// <summary>
        /// Stop flash viewer..
        /// </summary>
        public void StopFlashViewer()
        {
            this.flashViewer.StopPlay();
        }
        #endregion

        #region DisplayAnimation
        public void ShowProgressAnimation() {

            // Stops any movie still playing before Movie is replaced, then resolves the Animation
            // attribute through FlashVars.GetMultiMedia with the shared media support instance.
            this.flashViewer.StopPlay();
            string animationRef = m_viewSettings.Navigator.GetAttribute(FormCommonAdminProgress.animation,"");
            this.flashViewer.Movie = Velneto.PM.AppObjects.FlashVars.GetMultiMedia(this._mm, animationRef);
            this.flashViewer.Play();
            this.flashViewer.Show();
        }
        #endregion

        #region ---------- IController ----------

        /// <summary>
        /// Contract for the controller behind this screen: KioskViewActivated calls InitializeForm
        /// with the form, mode and view settings, then EnteringForm, then DoWork, in that order.
        /// </summary>
        public interface IController
        {
            void EnteringForm();
            void InitializeForm(FormCommonAdminProgress thisForm, string mode, Microsoft.ApplicationBlocks.UIProcess.ViewSettings vs);
            void DoWork();
        }

        #endregion
    }
}
