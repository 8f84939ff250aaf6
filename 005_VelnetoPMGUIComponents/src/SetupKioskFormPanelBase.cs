using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Gui.WinForm;
using System.Drawing;
using System.ComponentModel;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Base for setup screens: the button platform is hidden, a bordered panel is shown, and start
    /// over and previous ask for confirmation when PromptForVerify returns true.
    /// </summary>
    public class SetupKioskFormPanelBase : KioskFormBase
    {
        private BorderPanel borderPanel1;
        private bool mBorderPanelVisible = true;

        public SetupKioskFormPanelBase()
        {
            this.ButtonPlatformVisible = false;
        }

        public SetupKioskFormPanelBase(ViewSettings viewSettings)
            : this()
        {
            // An empty or missing attribute leaves the inherited AudioKey and MessageTextKey
            // unchanged.
            string audiokey = viewSettings.Navigator.GetAttribute("AudioKey", "");
            if (audiokey != null && audiokey.Length > 0)
                this.AudioKey = audiokey;
            string messageTextkey = viewSettings.Navigator.GetAttribute("MessageTextKey", "");
            if (messageTextkey != null && messageTextkey.Length > 0)
                this.MessageTextKey = messageTextkey;

            // The border panel exists only when this constructor runs; the parameterless
            // constructor leaves borderPanel1 null, so BorderPanelVisible then only records the value.
            InitializeComponent();
        }   

        private void InitializeComponent()
        {
            this.borderPanel1 = new Velneto.RetailPlatform.Gui.WinForm.BorderPanel();
            // 
            // borderPanel1
            // 
            this.borderPanel1.DatabaseKey = "Setup.Panel";
            this.borderPanel1.Location = new System.Drawing.Point(0, 81);
            this.borderPanel1.Name = "borderPanel1";
            this.borderPanel1.Size = new System.Drawing.Size(704, 679);
            this.Controls.Add(this.borderPanel1);
            this.Controls.SetChildIndex(this.borderPanel1, 0);
        }

        #region Canonical Button Handling
		
		/// <summary>
		/// Called when the user wants to start over (by pressing the start over button)
		/// </summary>
		/// <returns>true if form wants it to happen, false otherwise</returns>
        protected override bool VerifyStartOver()
		{
            if ( this.PromptForVerify() )
            {
                KioskMessageBox messageBox = new KioskMessageBox();
                messageBox.TextColor = Color.White;
                messageBox.LabelDatabaseKeys = "Common.Yes" + "," + "Common.No";
                messageBox.ButtonDatabaseKeys = "Dialog.Button.Continue" + "," + "Dialog.Button.Cancel";
                messageBox.MessageDatabaseKey = "Dialog.SaveChangesMsg";
                messageBox.BackgroundDatabaseKey = "Dialog.Background.Question";
                messageBox.ShowDialog();

                // Button index 1 is the second entry in the key lists, which is No or Cancel, and
                // it stops the start over; any other result lets it go ahead.
                if (messageBox.ButtonPressed == 1)
                    return false;
            }
			return true;//if not, return true;
		}

        /// <summary>
        /// Called when the user wants to move to the previous form (by pressing the previous button)
        /// </summary>
        /// <returns>true if form wants it to happen, false otherwise</returns>
        protected override bool VerifyPrevious()
        {
            if ( this.PromptForVerify() )
            {
                KioskMessageBox messageBox = new KioskMessageBox();
                messageBox.TextColor = Color.White;
                messageBox.LabelDatabaseKeys = "Common.Yes" + "," + "Common.No";
                messageBox.ButtonDatabaseKeys = "Dialog.Button.Continue" + "," + "Dialog.Button.Cancel";
                messageBox.MessageDatabaseKey = "Setup.VerifyPrevious";
                messageBox.BackgroundDatabaseKey = "Dialog.Background.Question";
                messageBox.ShowDialog();

                // As with start over, index 1 (No or Cancel) keeps the user on this screen.
                if (messageBox.ButtonPressed == 1)
                    return false;
            }
            return true;;
        }

        /// <summary>
        /// Prompt the user for a confirmation before taking additonal action.
        /// </summary>
        protected virtual bool PromptForVerify()
        {
            // Derived screens override this to return true when there are changes that should not
            // be dropped without asking.
            return false;
        }

        /// <summary>
        /// Handle the StartOver navigation event from the navigation buttons
        /// </summary>
        /// <returns>false to prevent event from bubbling up, true to allow</returns>
        public override bool HandleStartOver()
        {
            // If the user declines, false also stops the event from bubbling further.
            if (VerifyStartOver() == false)
                return false;

            // If the controller is a IKioskStartOverHandler, then call its
            // HandleStartOver method, if not, stop the event here.
            IKioskStartOverHandler startOverHandler = this.Controller as IKioskStartOverHandler;
            // With no start over handler on the controller, the event stops here and nothing
            // navigates.
            if (startOverHandler != null)
            {
                return startOverHandler.HandleStartOver();
            }
            return false;
        }

        /// <summary>
        /// Handle the Timeout navigation event from the navigation buttons
        /// </summary>
        public override void HandleTimeout()
        {
        }
		#endregion    
    
        [DefaultValue(true)]
        public bool BorderPanelVisible
        {
            get { return this.mBorderPanelVisible; }
            // The field and, when the panel exists, its visibility are set together so the getter
            // always reports what was last requested.
            set
            {
                this.mBorderPanelVisible = value;
                if (this.borderPanel1 != null)
                    this.borderPanel1.Visible = value;
            }
        }
    }
}
