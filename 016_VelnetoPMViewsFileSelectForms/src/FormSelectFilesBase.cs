/*
 * A kiosk form that hosts the file selector control and acts as the IKioskForm that
 * FormSelectFilesCommon uses to build, show, update and close dialogs. Lifecycle calls from the
 * kiosk framework are forwarded to a FormSelectFilesCommon created on first activation, which
 * wires the controller to this form and its selector. Disposal tells that helper to release its
 * resources before the base form goes. Each dialog method checks InvokeRequired and marshals
 * itself to the UI thread. Creating dialogs, showing message and progress dialogs, and closing use
 * blocking Invoke, while showing and updating please-wait dialogs and updating progress use
 * BeginInvoke, so the caller is not held.
 */
using System;
using System.Windows.Forms;
using Velneto.RetailPlatform.Logging;
using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.Views.FileSelect.Forms
{
	public partial class FormSelectFiles : KioskFormBase, ISelectFilesForm, IKioskViewTransition, IKioskViewTransition2, IKioskViewTransition3, IKioskActionSettings, IKioskActionHandler, IKioskNavigationPanelSettings, IKioskForm
    {
        /// <summary>
        /// Null until KioskViewActivated runs. The reactivated, suspended and removed calls do
        /// nothing while it is null, and Dispose sets it back to null.
        /// </summary>
        private FormSelectFilesCommon _common;
		public FormSelectFiles(ViewSettings settings)
			: base(settings)
		{
			InitializeComponent();
		}

        protected override void Dispose(bool isDisposing)
		{
            // Only a managed dispose lets the helper unhook controller events, delete the selector
            // control and clear any open dialog.
            if(isDisposing && _common != null)
            {
                _common.FormDisposing();
            }
		    _common = null;
			base.Dispose(isDisposing);
		}

        public override ViewChange InitializeKioskFormView()
        {
            // A controller that implements IViewLifecycle decides the initial view change.
            // Otherwise the base behaviour applies.
            var kioskViewTransition = Controller as IViewLifecycle;
            if(kioskViewTransition != null)
            {
                return kioskViewTransition.ViewInitializing(); 
            }
            return base.InitializeKioskFormView();
        }

        #region IKioskViewTransition implementation
        public void KioskViewActivated()
        {
            if(_common == null)
            {
                // The form passes itself twice, as the dialog host and as the source of the
                // selector control. The controller is Controller cast to ISelectFilesController,
                // which is null if it does not implement that interface.
                _common = new FormSelectFilesCommon(this,this,Controller as ISelectFilesController);
            }
            _common.ViewActivated();
        }

		public void KioskViewReActivated()
		{
            if(_common != null)
            {
                _common.ViewReactived();
            }
		}

		public void KioskViewSuspended()
		{
            if(_common != null)
            {
                _common.ViewSuspended();
            }
		}

		public void KioskViewRemoved()
		{
            if(_common != null)
            {
                _common.ViewRemoved();
            }
		}
        #endregion //IKioskViewTransition implementation

        #region IKioskActionSettings implementation
        /// <summary>
        /// Returns the database key for the bitmap to use on the continue button.
        /// </summary>
        /// <returns>The database key.</returns>
        public string ActionGraphicKey
        {
            get { return "graphic"; }
        }

        /// <summary>
        /// Returns the database key for the text to use for the continue action.
        /// </summary>
        /// <returns>The database key.</returns>
        public string ActionTextKey
        {
            get { return "Common.Continue"; }
        }

        /// <summary>
        /// Returns true if the continue action is visble, otherwise false.
        /// </summary>
        /// <returns>If the continue action is visible.</returns>
        public bool ActionVisible
        {
            get { return true; }
        }
        #endregion // IKioskActionSettings implementation

        #region KioskFormBase overrides

        /// <summary>
        /// Returns the database key for the bitmap to use on the previous button.
        /// </summary>
        /// <returns>The database key.</returns>
        public override string PreviousBtnKey
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Returns the database key for the text to use for the previous action.
        /// </summary>
        /// <returns>The database key.</returns>
        public override string PreviousTextKey
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Returns true if the previous action is visble, otherwise false.
        /// </summary>
        /// <returns>If the previous action is visible.</returns>
        public override bool PreviousVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the database key for the bitmap to use on the Start Over button.
        /// </summary>
        /// <returns>The database key.</returns>
        public override string StartOverBtnKey
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Returns the database key for the text to use for the Start Over action.
        /// </summary>
        /// <returns>The database key.</returns>
        public override string StartOverTextKey
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Returns true if the Start Over action is visble, otherwise false.
        /// </summary>
        /// <returns>If the Start Over action is visible.</returns>
        public override bool StartOverVisible
        {
            get { return false; }
        }
        #endregion //KioskFormBase overrides
        public bool IsInvokeOnMainThreadRequired
        {
            // True when called from a thread other than the one that owns the form's handle.
            get { return InvokeRequired; }
        }

        public void InvokeOnMainThread(Delegate method, params object[] args)
        {
            // Off the UI thread the call is queued with BeginInvoke and this returns at once. On
            // the UI thread the delegate runs right away through DynamicInvoke, so callers cannot
            // assume it has run by the time this returns.
            if (IsInvokeOnMainThreadRequired)
                BeginInvoke(method, args);
            else
                method.DynamicInvoke(args);
        }

        public Form CreatePleaseWaitDialog(string labelText)
        {
            if(InvokeRequired)
            {
                // Invoke blocks until the UI thread has built the dialog, so the caller always
                // gets the form back. The dialog is created here but not shown.
                return (Form) Invoke(new Func<string,Form>(CreatePleaseWaitDialog), labelText);
            }

            Velneto.PM.CommonForms.PleaseWaitDialog dialog = new Velneto.PM.CommonForms.PleaseWaitDialog();
            dialog.SetLabelText(labelText);
            return dialog;
        }

        public void ShowPleaseWaitDialog(Form dialog)
        {
            if (InvokeRequired)
            {
                // Queued rather than waited for, because showing the dialog modally would
                // otherwise keep the calling thread blocked until it closed.
                BeginInvoke(new Action<Form>(ShowPleaseWaitDialog), dialog);
                return;
            }
            ((Velneto.PM.CommonForms.PleaseWaitDialog)dialog).ShowDialog(this);
        }

        public void UpdatePleaseWaitDialog(Form pleaseWait, string labelText)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Form,string>(UpdatePleaseWaitDialog), pleaseWait, labelText);
                return;
            }
            ((Velneto.PM.CommonForms.PleaseWaitDialog) pleaseWait).SetLabelText(labelText);
            ((Velneto.PM.CommonForms.PleaseWaitDialog) pleaseWait).Update();
        }
        public Form CreateKioskMessageBox(string csvButtonGraphicKeys, string csvButtonLabelKeys, string message, bool isMessageKey)
        {
            if (InvokeRequired)
            {
                return (Form)Invoke(new Func<string, string, string, bool, Form>(CreateKioskMessageBox), csvButtonGraphicKeys, csvButtonLabelKeys, message, isMessageKey);
            }
            KioskMessageBox dialog = new KioskMessageBox();
            dialog.ButtonDatabaseKeys = csvButtonGraphicKeys;
            dialog.LabelDatabaseKeys = csvButtonLabelKeys;
            // Reset to -1 before showing, so -1 means no button has been recorded.
            dialog.ButtonPressed = -1;
            // isMessageKey chooses whether message is set as a database key or as literal text.
            if(isMessageKey)
            {
                dialog.MessageDatabaseKey = message;
            }
            else
            {
                dialog.MessageText = message;
            }
            return dialog;
        }

        public void ShowKioskMessageBox(Action<int, object> callback, object state, Form dialog)
        {
            if (InvokeRequired)
            {
                // Unlike the please-wait path, this holds the calling thread through Invoke until
                // the modal box closes and the callback has run.
                Invoke(new Action<Action<int, object>, object, Form>(ShowKioskMessageBox), callback, state, dialog);
                return;
            }
            ((KioskMessageBox)dialog).ShowDialog(this);
            if(callback != null)
            {
                // The callback gets the button index read after ShowDialog returns, together with
                // the caller's state object unchanged.
                callback(((KioskMessageBox)dialog).ButtonPressed, state);
            }
        }

        public Form CreateProgressDialog(string buttonGraphicKey, string buttonLabelKey, string message)
        {
            if (InvokeRequired)
            {
                return (Form)Invoke(new Func<string, string, string, Form>(CreateProgressDialog), buttonGraphicKey, buttonLabelKey, message);
            }
            ProgressDialog dialog = new ProgressDialog();
            dialog.ButtonDatabaseKeys = buttonGraphicKey;
            dialog.LabelDatabaseKeys = buttonLabelKey;
            dialog.MessageDatabaseKey = message;
            dialog.ShowProgressBar();
            dialog.ButtonPressed = -1;
            return dialog;
        }

        public void ShowProgressDialog(Action<int, object> callback, object state, Form dialog)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<Action<int, object>, object, Form>(ShowProgressDialog), callback, state, dialog);
                return;
            }
            //check if disposed
            if(dialog ==null || dialog.IsDisposed)
            {
                if(callback!=null)
                {
                    callback(-1, state);
                }
                return;
            }
            ((ProgressDialog)dialog).ShowDialog(this);
            if(callback != null)
            {
                callback(((ProgressDialog)dialog).ButtonPressed, state);
            }
        }
        public void UpdateProgressDialog(Form dialog, int maxValue, int value, string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Form, int, int, string>(UpdateProgressDialog), dialog, maxValue, value, message);
                return;
            }
            // Anything other than a ProgressDialog is ignored.
            var dlg = dialog as ProgressDialog;
            if(dlg ==null)
            {
                return;
            }
            // FormSelectFilesCommon passes its Progress value against a maximum of 100, so a
            // Progress of 40 is sent as value 40 and maximum 100.
            dlg.SetProgress(value, maxValue);
            // A null message leaves the current text in place.
            if(message != null)
            {
                dlg.MessageDatabaseKey = message;
            }
        }

        public void CloseDialog(Form dialog)
        {
            if (InvokeRequired)
            {
                // Uses Invoke, not BeginInvoke, so the dialog is closed before the caller goes on
                // to dispose it.
                Invoke(new Action<Form>(CloseDialog), dialog);
                return;
            }
            dialog.Close();
        }

        #region ISelectFilesForm implementation
        public object GetFileSelectorControl()
        {
            // Returns the hosted selector as an object. FormSelectFilesCommon casts it to
            // IFileSelector and IFileProvider.
            return _fileSelector;
        }
        #endregion// ISelectFilesForm implementation
	}
}
