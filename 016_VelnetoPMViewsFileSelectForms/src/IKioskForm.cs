/*
 * Describes the thread-aware dialog host that FormSelectFilesCommon drives. Callers check
 * IsInvokeOnMainThreadRequired or use InvokeOnMainThread to reach the UI thread. Dialogs follow a
 * create, show, update and close order, and the show methods report the pressed button index
 * through a callback along with the caller's state.
 */
using System;
using System.Windows.Forms;

namespace Velneto.PM.Views.FileSelect.Forms
{
    /// <summary>
    /// Common form methods and properties for dealing with kiosk views 
    /// in an asynchronous manner and showing forms
    /// </summary>
    public interface IKioskForm
    {
        bool IsInvokeOnMainThreadRequired { get; }
        void InvokeOnMainThread(Delegate method, params object[] args);
        Form CreatePleaseWaitDialog(string labelText);
        void ShowPleaseWaitDialog(Form dialog);
        void UpdatePleaseWaitDialog(Form pleaseWait, string labelText);
        Form CreateKioskMessageBox(string csvButtonGraphicKeys, string csvButtonLabelKeys, string message, bool isMessageKey);
        void ShowKioskMessageBox(Action<int, object> callback, object state, Form dialog);
        Form CreateProgressDialog(string buttonGraphicKey, string buttonLabelKey, string message);
        void ShowProgressDialog(Action<int, object> callback, object state, Form dialog);
        void UpdateProgressDialog(Form dialog, int maxValue, int value, string message);
        void CloseDialog(Form dialog);
    }
}
