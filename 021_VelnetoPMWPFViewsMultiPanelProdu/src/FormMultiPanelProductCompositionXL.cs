using System;
using System.Windows.Forms;
using Velneto.PM.GUIComponents;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.WPF.Models;

namespace Velneto.PM.WPF.Views.MultiPanelProductCompositionXL
{
    /// <summary>
    /// Product Composition Form interface for the controller.
    /// </summary>
    public partial class FormMultiPanelProductCompositionXL : BralarenFormBaseXL, IKioskViewTransition, IKioskViewTransition3
    {
        /// <summary>
        /// Controller interface for the Product Composition Form.
        /// </summary>
        public interface IController
        {
            void EnteringForm();

            /// <summary>
            /// The event that will fire when the form changes media state.
            /// </summary>
            event ViewStateChangedHandler ShowViewStateChanged;

            /// <summary>
            /// The event to display a message box.
            /// </summary>
            event ShowMessageBoxHandler ShowMessageBox;

            /// <summary>
            /// The event to refresh the thumbnail list.
            /// </summary>
            event RefreshThumbnailHandler RefreshThumbnails;

            /// <summary>
            /// Form state/media state property.
            /// </summary>
            FORM_STATE_VIEWS StateView { get; set; }

            /// <summary>
            /// The current folder index.
            /// </summary>
            int SelectedFolderIndex { get; set; }

            /// <summary>
            /// The currently selected thumbnail.
            /// </summary>
            TnItem SelectedThumbNailItem { get; set; }

            /// <summary>
            /// The currently selected product thumbnail.
            /// </summary>
            TnProduct SelectedThumbNailProduct { get; set; }

            /// <summary>
            /// The currently selected video thumbnail.
            /// </summary>
            TnVideo SelectedThumbNailVideo { get; set; }

            void SetEditButtonOptions(String[] editOptionName);

            /// <summary>
            /// The More controller.
            /// </summary>
            PopupViewModel MoreEditsPopupController { get; }

            /// <summary>
            /// The Color Effects controller.
            /// </summary>
            PopupViewModel ColorEffectsPopupController { get; }

            /// <summary>
            /// Tells the caller if we need to put up a confirmation dialog before
            /// navigating back to the Welcome Form.
            /// </summary>
            /// <returns>True if we have changes to the enhance data and we should
            /// put up a confirmation dialog.</returns>
            bool PreviousRequiresNavigation();

            /// <summary>
            /// A marker that the calling form can set and reset to keep track of
            /// whether the user pulled the media before completing the print process
            /// or it was simply never there. True means the media has been taken.
            /// </summary>
            bool MediaRemoved { get; set; }

            /// <summary>
            /// A marker that the calling form can set and reset to keep track of
            /// whether the form is busy loading data into it at the time a
            /// kiosk button is pressed. True means the form should ignore all
            /// further user input until the form has finished updating the data.
            /// </summary>
            bool ViewBusy { get; set; }

            /// <summary>
            /// The index of the selected thumbnail.
            /// </summary>
            int TnSelectedIndex { get; set; }
        }

        private string[] _editBtnNames;

        private LoggingHelper _logger;

        // active flag set when this instance is current
        private bool _viewActive;

        /// <summary>
        /// Constructor for the Product Composition Form.
        /// </summary>
        public FormMultiPanelProductCompositionXL()
        {
            InitializeComponent();
        }

        /// <SUMMARY>
        /// Purpose of this method is to be used for regenerating the title after a dynamic filter in the media browser
        /// </SUMMARY>
        private void OnChangeTitleText(string key)
        {
            ScreenTitleTextKey = key;
            this.ConfigureContainerGuiElements();
        }

        /// <summary>
        /// Intended constructor - public, for base 'view' instantiation using reflection.
        /// </summary>
        /// <param name="viewSettings">Framework-supplied settings for the view from xml.</param>
        public FormMultiPanelProductCompositionXL(ViewSettings viewSettings)
          : base(viewSettings)
        {
            InitializeComponent();
            _logger = new LoggingHelper("FormMultiPanelProductCompositionXL");

            // Extract Relevant Data attributes on this Form
            String editOptionNames = viewSettings.Navigator.GetAttribute("EditOptionsNames", "");

            // Title changes raised by the container (after a media browser filter) reapply the
            // title key and rebuild the container's GUI elements.
            _container.ChangeTitleTextEvent += OnChangeTitleText;

            // make sure there is something
            if (!String.IsNullOrWhiteSpace (editOptionNames))
            {
                // Entries are split on commas and trimmed, so "A, B ,C" becomes {"A","B","C"};
                // empty entries such as those from "A,,B" are kept as empty strings.
                _editBtnNames = editOptionNames.Split(',');
                for (int i = 0; i < _editBtnNames.Length; i++)
                {
                    String s = _editBtnNames[i];
                    _editBtnNames[i] = s.Trim();
                }
            }
        }

        /// <summary>
        /// Returns null when the assigned controller does not implement IController; callers
        /// dereference it without a check.
        /// </summary>
        private IController MyController
        {
            get
            {
                return Controller as IController;
            }
        }

        /// <summary>
        /// Always false, whatever the base class would report.
        /// </summary>
        public override bool PreviousVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Click event for the 'Back' button - checks for unsaved enhance changes,
        /// asks for confirmation if needed, and conditionally raises the
        /// base class event if everything is in order.
        /// </summary>
        public override void HandlePrevious()
        {
            Action _continuation = null;

            if (MyController.PreviousRequiresNavigation())
            {
                if (_continuation == null)
                {
                    _continuation = () =>
                    {
                        KioskMessageBoxXL dlg = new KioskMessageBoxXL();
                        dlg.ButtonDatabaseKeys = "Dialog.Button.Yes,Dialog.Button.No";
                        dlg.LabelDatabaseKeys = "FormBatchSelectTN.BackupYes,FormBatchSelectTN.BackupNo";
                        // Index 1 is the second entry of ButtonDatabaseKeys, so after 30 seconds
                        // without input the dialog closes as if No had been pressed.
                        dlg.AutoDismissButtonIndex = 1; // Cancel
                        dlg.AutoDismissSeconds = 30;
                        dlg.MessageDatabaseKey = "FormBatchSelectTN.BackupMessage";
                        dlg.BackgroundDatabaseKey = "Dialog.Background.Alert";
                        dlg.Owner = this;
                        FormClosedEventHandler closedHandler = null;
                        // The handler is declared before it is assigned so the lambda can refer to
                        // itself and unsubscribe on the first close, leaving no reference to this
                        // form behind on the dialog.
                        closedHandler = new FormClosedEventHandler((sender, args) =>
                        {
                            dlg.FormClosed -= closedHandler;
                            // The dialog is modal and the view can be removed while it is open
                            // (e.g. by a timeout elsewhere), so navigation only proceeds if this
                            // screen is still current and button 0 (Yes) was pressed; an
                            // auto-dismiss selects button 1 and therefore never navigates back.
                            if (_viewActive && dlg.ButtonPressed == 0)  // may no longer be active
                                f();
                        });
                        dlg.FormClosed += closedHandler;
                        dlg.ShowDialog();
                    };
                }
                // The dialog is shown through BeginInvoke so that HandlePrevious returns before
                // the modal loop starts; the confirmation then runs as a separate message on the
                // UI thread.
                BeginInvoke(_continuation);
            }
            else
            {
                if (_viewActive)  // may no longer be active
                    base.HandlePrevious();
            }

        }

        /// <summary>
        /// Click event for the inherited 'StartOver' button.
        /// </summary>
        /// <returns>True if the event should be propogated.</returns>
        public override bool HandleStartOver()
        {
            // Start-over is refused while the screen is inactive or while the controller reports
            // it is still loading data; the base handler runs only when both checks pass, so it is
            // never invoked in those states.
            return (_viewActive && !MyController.ViewBusy && base.HandleStartOver());
        }

        /// <summary>
        /// Timeout event for the inherited base.
        /// </summary>
        public override void HandleTimeout()
        {
            if (_viewActive) // may no longer be active
            {
                base.HandleTimeout();
            }
        }

        /// <summary>
        /// When the view is activated, this method is called to fire off any
        /// additional method calls to setup the Form -- start up the media
        /// checking, hand the controller to the container and let the
        /// controller know the form is being entered.
        /// </summary>
        public override void KioskViewActivated()
        {
            // The flag is set first so that timeout, start-over and back-confirmation handlers
            // that fire during the rest of activation are treated as belonging to the current
            // screen.
            _viewActive = true;
            // The media check interval is set before StartCheckingForMediaGone so the timer starts
            // with 3000 ms between checks.
            Interval = 3000;
            StartCheckingForMediaGone();

            // The container binds to the controller only when it is a
            // FormMultiPanelProductCompositionXLController; any other controller type leaves
            // DataContext null.
            _container.DataContext = Controller as FormMultiPanelProductCompositionXLController;

            if (this != null)
            {
                _container.PreviousHandler = this;
            }

            _container.KioskViewActivated();
            // Edit options are passed before EnteringForm so the controller has them when it sets
            // up the screen; the array is null when the EditOptionsNames setting was empty or
            // whitespace.
            MyController.SetEditButtonOptions(_editBtnNames);
            MyController.EnteringForm();
            // ViewBusy is cleared last, so start-over stays blocked until the container and
            // controller have finished their entry work.
            MyController.ViewBusy = false;
        }

        /// <summary>
        /// Called by base class when the Form Timer ticks and the Customer Media
        /// has been removed during the intervening interval; the container is
        /// told so it can react accordingly.
        /// </summary>
        protected override void MediaRemoved()
        {
            // The base timer detects the removal; this screen only forwards it to the hosted WPF
            // container.
            _container.MediaRemoved();
        }

        /// <summary>
        /// When the user presses a button on the UI, or the system default
        /// checks for media problems, this method is called to cleanup
        /// resources, variables, and other mundane tasks.
        /// 
        /// Note that in order to use this method more effeciently the Tick event
        /// was disconnected in the designer, so any media checking must
        /// reconnect and restart the timer.
        /// </summary>
        public override void KioskViewRemoved()
        {
           // Clearing the flag before stopping media checks makes any late timeout, start-over or
           // dialog result be ignored from this point on.
           _viewActive = false;
           StopCheckingForMediaGone();

            _container.KioskViewRemoved();
        }

     private void f()
     {
          base.HandlePrevious();
     }       

     private void g()
     {
         KioskMessageBoxXL dlg = new KioskMessageBoxXL();
         dlg.ButtonDatabaseKeys = "Dialog.Button.Yes,Dialog.Button.No";
         dlg.LabelDatabaseKeys = "FormBatchSelectTN.BackupYes,FormBatchSelectTN.BackupNo";
         dlg.AutoDismissButtonIndex = 1; // Cancel
         dlg.AutoDismissSeconds = 30;
         dlg.MessageDatabaseKey = "FormBatchSelectTN.BackupMessage";
         dlg.BackgroundDatabaseKey = "Dialog.Background.Alert";
         dlg.Owner = this;
         FormClosedEventHandler closedHandler = null;
         closedHandler = new FormClosedEventHandler((sender, args) =>
         {
             dlg.FormClosed -= closedHandler;
             if (_viewActive && dlg.ButtonPressed == 0)
                 f();
         });
         dlg.FormClosed += closedHandler;
         dlg.ShowDialog();
     }
     }
}
