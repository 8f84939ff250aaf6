/*
 * Shows a full-screen kiosk file-selection view by hosting a `FileSelector` in an `ElementHost`,
 * and lets callers on other threads create, show, update and close message, please-wait and
 * progress dialogs. View lifecycle events go to a `FormSelectFilesCommon` helper, which is created
 * on the first activation and holds the file-selection logic. Each dialog method checks
 * `InvokeRequired` and re-enters itself on the UI thread: create and show calls use blocking
 * `Invoke`, while update and please-wait calls use non-blocking `BeginInvoke`.
 */
using Velneto.PM.GUIComponents;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.CommonForms;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Velneto.PM.Views.FileSelect.Forms
{
    public class FormSelectFilesXL : KioskFormBaseXL, IKioskForm, IKioskViewTransition, IKioskViewTransition2, IKioskViewTransition3, IKioskActionSettings, IKioskActionHandler, IKioskNavigationPanelSettings, ISelectFilesForm
    {
        /// <summary>
        /// Null until the first `KioskViewActivated` call and again after disposal, so the other
        /// lifecycle methods do nothing outside that window.
        /// </summary>
        private FormSelectFilesCommon _common = null;
        private System.Windows.Forms.Integration.ElementHost _fileSelectorHost;
        private Velneto.PM.Views.FileSelect.FileSelector _fileSelector;
        // Close this dialog in the main thread
        protected virtual void CloseDialog(Form dialog, AutoResetEvent wait)
        {
            // Signalling after `Close` lets a worker blocked in the public `CloseDialog` overload
            // resume once the dialog has really closed.
            dialog.Close();
            if (wait != null) wait.Set();
        }
        public void CloseDialog(Form dialog)
        {
            if (InvokeRequired)
            {
                // The worker waits at most 3000 ms, and the `WaitOne` result is ignored, so the
                // caller carries on even if the UI thread has not yet closed the dialog.
                AutoResetEvent wait = new AutoResetEvent(false);
                BeginInvoke(new Action<Form, AutoResetEvent>(CloseDialog), dialog, wait);
                wait.WaitOne(3000);
            }
            else
                CloseDialog(dialog, null);
        }
        public Form CreateKioskMessageBox(string csvButtonGraphicKeys, string csvButtonLabelKeys, string message, bool isMessageKey)
        {
            // `Invoke` blocks until the UI thread has built the dialog, so the caller gets back a
            // form owned by that thread.
            if (InvokeRequired)
                return (Form)Invoke(new Func<string, string, string, bool,  Form>(CreateKioskMessageBox), csvButtonGraphicKeys, csvButtonLabelKeys, message, isMessageKey);

            KioskMessageBoxXL dialog = new KioskMessageBoxXL();
            dialog.ButtonDatabaseKeys = csvButtonGraphicKeys;
            dialog.LabelDatabaseKeys = csvButtonLabelKeys;
            // -1 means no button yet, so a box dismissed without a button press reports -1 to the
            // callback in `ShowKioskMessageBox`.
            dialog.ButtonPressed = -1;

            // Modify the text in the message part of the dialog if a value was provided
            if(isMessageKey)
                dialog.MessageDatabaseKey = message;
            else
                dialog.MessageText = message;

            return dialog;
        }
        public Form CreatePleaseWaitDialog(string labelText)
        {
            if (InvokeRequired)
                return (Form)Invoke(new Func<string, Form>(CreatePleaseWaitDialog), labelText);

            PleaseWaitDialogXL pleaseWaitForm = new PleaseWaitDialogXL();
            pleaseWaitForm.SetLabelText(labelText);
            return pleaseWaitForm;
        }
        
        public Form CreateProgressDialog(string buttonGraphicKey, string buttonLabelKey, string message)
        { 
            if (InvokeRequired)
                return (Form)Invoke(new Func<string, string, string, Form>(CreateProgressDialog), buttonGraphicKey, buttonLabelKey, message);

            ProgressDialogXL dialog = new ProgressDialogXL();
            dialog.SetMessageTextDatabaseKey(message);
            dialog.SetProgressMinimum(0);
            // Cancel sets `ButtonPressed` to 0, which `ShowProgressDialog` passes to its callback;
            // without a press it keeps the -1 set in the constructor.
            dialog.CancelPressed += delegate(object sender, EventArgs e)
            {
                ((ProgressDialogXL)sender).ButtonPressed = 0;
            };

            return dialog;
        }
        public bool IsInvokeOnMainThreadRequired
        {
            get { return InvokeRequired; }
        }

        public void InvokeOnMainThread(Delegate method, params object[] args)
        {
            if (InvokeRequired)
            {
                // Off the UI thread the delegate is only queued and this returns at once; on the
                // UI thread it runs synchronously through `DynamicInvoke`.
                BeginInvoke(method, args);
                return;
            }
            method.DynamicInvoke(args);
        }

        public void ShowKioskMessageBox(Action<int, object> callback, object state, Form dialog)
        {
            if (InvokeRequired)
            {
                // `Invoke` holds the calling thread until the modal box closes and the callback
                // has run, so the caller sees the button result in order.
                Invoke(new Action<Action<int, object>, object, Form>(ShowKioskMessageBox), callback, state, dialog);
            }
            else
            {
                ((KioskMessageBox)((KioskMessageBoxXL)dialog)).ShowDialog(this);

                // If a done callback was specified, call it and pass the type of button that was pressed
                if (callback != null)
                    callback(((KioskMessageBox)((KioskMessageBoxXL)dialog)).ButtonPressed, state);
            }
        }
        public void ShowPleaseWaitDialog(Form dialog)
        {
            if (InvokeRequired)
            {
                // Queued asynchronously so the worker is not held by the modal dialog and can go
                // on to update or close it.
                BeginInvoke(new Action<Form>(ShowPleaseWaitDialog), dialog);
            }
            else
                ((PleaseWaitDialogXL)dialog).ShowDialog(this);
        }
        public void ShowProgressDialog(Action<int, object> callback, object state, Form dialog)
        {
            if (InvokeRequired)
            {
                // As with the message box, the worker blocks here until the modal progress dialog
                // closes and the callback has returned.
                Invoke(new Action<Action<int, object>, object, Form>(ShowProgressDialog), callback, state, dialog);
                return;
            }
            // A null dialog, or one disposed before it could be shown, still reports -1 to the
            // callback so the caller is not left waiting.
            if(dialog == null || dialog.IsDisposed)
            {
                if(callback != null)
                    callback(-1, state);
                return;
            }
            ((ProgressDialogXL)dialog).ShowDialog(this);

            // If a done callback was specified, call it and pass the type of button that was pressed
            if (callback != null)
                callback(((ProgressDialogXL)dialog).ButtonPressed, state);
        }

        public void UpdatePleaseWaitDialog(Form pleaseWait, string labelText)
        {
            if (InvokeRequired)
            {
                // Non-blocking, so progress text can be pushed without waiting for the UI thread.
                BeginInvoke(new Action<Form, string>(UpdatePleaseWaitDialog), pleaseWait, labelText);
                return;
            }
            ((PleaseWaitDialogXL)pleaseWait).SetLabelText(labelText);
            ((PleaseWaitDialogXL)pleaseWait).Update();
        }
        public void UpdateProgressDialog(Form dialog, int maxValue, int value, string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Form, int, int, string>(UpdateProgressDialog), dialog, maxValue, value, message);
                return;
            }
            // A form of any other type is ignored rather than cast.
            ProgressDialogXL pd = dialog as ProgressDialogXL;
            if (pd == null)
                return;

            // Dont update shellevela if the current display value is larger. Not ideal !!!
            if (value < pd.ProgressValue)
                return;

            // The maximum is set before the value, and both are skipped when the value goes
            // backwards: with a current value of 40, an update of 30 is dropped, while 50 with a
            // maximum of 100 is applied.
            pd.SetProgressMaximum(maxValue);
            pd.SetProgressValue(value);

            
            // A null message keeps the current text; an empty one becomes a single space before
            // being passed on as the message key.
            string msg = (message == null ? null : (message.Length < 1 ? " " : message));
            if (msg != null)
                pd.SetMessageTextDatabaseKey(msg);

        }
        public FormSelectFilesXL(ViewSettings settings) : base(settings) 
        {
            InitializeComponent();
        }
        protected override void Dispose(bool isDisposing)
        {
            // The helper is told only on an explicit dispose, and the reference is cleared either
            // way.
            if(isDisposing && _common != null)
                ((IViewLifecycle)_common).FormDisposing();

            _common = null;
            
            base.Dispose(isDisposing);
        }

        #region IKioskViewTransition Members

        public void KioskViewActivated()
        {
            // Create the helper class to perform the common functionality of this form
            if (_common == null)
                _common = new FormSelectFilesCommon(this, this, Controller as ISelectFilesController);

            // call into the common class to perform the work
            _common.ViewActivated();

        }

        public void KioskViewReActivated()
        {
           // A reactivation before any activation is ignored because no helper exists yet.
           if(_common != null)
                _common.ViewReactived();

        }



        public void KioskViewSuspended()
        {
            if(_common != null)
                _common.ViewSuspended();

        }
        public void KioskViewRemoved()
        {
            if(_common != null)
                _common.ViewRemoved();
        }
        #endregion

        #region IKioskActionHandler Members

        public string ActionGraphicKey { get { return "ActionGraphicKey"; } }
        public string ActionTextKey { get { return "Common.Continue"; } }
        /// <summary>
        /// The action button is hidden, which matches the empty `HandleAction`.
        /// </summary>
        public bool ActionVisible { get { return false; } }

        public override void HandleAction()
        {
        }

        #endregion

        #region IKioskNavigationPanelSettings Members

        public override string PreviousBtnKey { get { return base.PreviousBtnKey; } }
        public override string PreviousTextKey { get { return base.PreviousTextKey; } }
        /// <summary>
        /// Previous and Start Over are hidden, while their keys still come from the base class.
        /// </summary>
        public override bool PreviousVisible { get { return false; } }

        public override string StartOverBtnKey { get { return base.StartOverBtnKey; } }
        public override string StartOverTextKey { get { return base.StartOverTextKey; } }
        public override bool StartOverVisible { get { return false; } }

        #endregion

        #region ISelectFilesForm Members

        /// <summary>
        /// Exposes the hosted selector as a plain object through `ISelectFilesForm`.
        /// </summary>
        public object GetFileSelectorControl() { return _fileSelector; }

        #endregion

        /// <summary>
        /// The host sits 90 px down and is 1920×990, filling the 1920×1080 client area below that
        /// band; `SetChildIndex` with 0 puts it at the front of the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            this._fileSelectorHost = new System.Windows.Forms.Integration.ElementHost();
            this._fileSelector = new Velneto.PM.Views.FileSelect.FileSelector();
            this.SuspendLayout();
            // 
            // _fileSelectorHost
            // 
            this._fileSelectorHost.BackColor = Color.Transparent;
            this._fileSelectorHost.Location = new Point(0, 90);
            this._fileSelectorHost.Name = "_fileSelectorHost";
            this._fileSelectorHost.Size = new Size(1920, 990);
            this._fileSelectorHost.TabIndex = 9;
            this._fileSelectorHost.Child = this._fileSelector;
            // 
            // FormSelectFilesXL
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1920, 1080);
            this.Controls.Add(this._fileSelectorHost);
            this.Name = "FormGetFilesXL";
            this.Text = "FormGetFiles";
            this.Controls.SetChildIndex(this._fileSelectorHost, 0);
            this.ResumeLayout(false);
        }
       
    }
}
