/*
 * Connects an ISelectFilesController to a kiosk form and its file selector control. The controller
 * drives it through PropertyChanged. A Searcher change hands the selector to the controller as its
 * IFileProvider and gives the selector the searcher. A CurrentDialog change builds, records and
 * shows the matching dialog through IKioskForm. BeforeNavigate is answered by copying the
 * selector's selected files into the event args, waiting for the UI thread when needed, while
 * lifecycle calls set the activation flag, forward to the controller and, on removal or disposal,
 * unhook events, release the selector and close any open dialog.
 */
namespace Velneto.PM.Views.FileSelect.Forms
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using Velneto.RetailPlatform.Logging;
    using Microsoft.ApplicationBlocks.UIProcess;

    public class FormSelectFilesCommon : IViewLifecycle
    {
        private ILoggingHelper _log;
        /// <summary>
        /// The one dialog currently held. Replacing or clearing it closes and disposes the previous
        /// one.
        /// </summary>
        private System.Windows.Forms.Form _dialog;
        private IKioskForm _kioskForm;
        private Velneto.PM.Views.FileSelect.Forms.ISelectFilesForm _selectFilesForm;
        private IFileSelector _fileSelectorControl;
        private ISelectFilesController _controller;

        /// <summary>
        /// Kept so that its Progress handler can be detached when the next dialog change arrives.
        /// </summary>
        private DialogProperties _currentDialogProperties;

        /// <summary>
        /// Checked by queued selector start-ups, so a view that was suspended or removed in the
        /// meantime does not start the selector.
        /// </summary>
        protected bool _isActivated;

        public FormSelectFilesCommon(IKioskForm kioskForm, Velneto.PM.Views.FileSelect.Forms.ISelectFilesForm selectFilesForm, ISelectFilesController controller)
        {
            _kioskForm = kioskForm;
            _selectFilesForm = selectFilesForm;
            _controller = controller;
        }

        private ILoggingHelper Log 
        {
            get
            {
                if (_log == null)
                {
                    _log = new LoggingHelper("FormSelectFilesCommon");
                }
                return _log;
            }
        }

        private void SetCurrentDialog(System.Windows.Forms.Form dialog, bool isProgressDialog = false)
        {
            // Throws rather than marshalling, because its callers are expected to be on the UI
            // thread already.
            if (_kioskForm.IsInvokeOnMainThreadRequired)
                throw new InvalidOperationException("SetCurrentDialog can only be called from the main thread.");

            // Closes and disposes any earlier dialog first, so at most one dialog is held at a
            // time.
            ClearCurrentDialog();
            _dialog = dialog;
        }

        private void ClearCurrentDialog()
        {
            if (_kioskForm != null && _kioskForm.IsInvokeOnMainThreadRequired)
                throw new InvalidOperationException("SetCurrentDialog can only be called from the main thread.");

            if (_dialog == null) return;
            try
            {
                // After FormDisposing has cleared the form reference, the dialog is only disposed,
                // not closed through the form.
                if(_kioskForm != null)
                {
                    //form still alive so close it on the main thread
                    _kioskForm.CloseDialog(_dialog);
                }
            }
            catch(Exception ex)
            {
                // The error is logged and not rethrown, so disposal below still runs.
                Log.LogErr("ClearCurrentDialog - exception while form was closing dialog. " + ex.Message + Environment.NewLine + ex.ToString() );
            }
            try
            {
                _dialog.Dispose();
            }
            catch(Exception ex)
            {
                Log.LogErr("ClearCurrentDialog - exception disposing dialog. " + ex.Message + Environment.NewLine + ex.ToString() );
            }
            finally
            {
                // The reference is dropped even if Dispose threw, so the same dialog is not closed
                // again later.
                _dialog = null;                
            }
        }

        #region file selector
        protected virtual void FileSelectorControl_MaxNumberOfFilesExceeded(object sender, EventArgs e)
        {
            if (_controller == null) return;
            _controller.MaxSelectedFilesExceeded();
        }

        protected virtual void FileSelectorControl_Continue(object sender, EventArgs e)
        {
            //navigate to the next screen
            _controller.NavigateNext();
        }

        protected virtual IFileSelector FileSelectorControl
        {
            get { return _fileSelectorControl; }
            set { _fileSelectorControl = value; }
        }

        #endregion //file selector

        #region controller event handlers

        protected virtual void ConnectControllerEvents()
        {
            if (_controller == null) return;
            // Unsubscribing first keeps a repeated activation from attaching the handlers twice. A
            // delegate built from the same method and target matches the one already attached.
            DisconnectControllerEvents();
            _controller.PropertyChanged += new PropertyChangedEventHandler(_controller_PropertyChanged);
            _controller.BeforeNavigate +=new EventHandler<NavigateEventArgs>(_controller_BeforeNavigate);

        }

        protected virtual void DisconnectControllerEvents()
        {
            if (_controller == null) return;
            _controller.PropertyChanged -= new PropertyChangedEventHandler(_controller_PropertyChanged);
            _controller.BeforeNavigate -= new EventHandler<NavigateEventArgs>(_controller_BeforeNavigate);
        }

        protected virtual void CurrentDialogChanged(int dialogId)
        {
            //all paths of this method must call ClearCurrentDialog or SetCurrentDialog
            //this is not thread safe so if we are not on the main thread get it
            if(_kioskForm !=null && _kioskForm.IsInvokeOnMainThreadRequired)
            {
                // Re-enters on the UI thread. Through BeginInvoke this returns before the dialog
                // is built.
                _kioskForm.InvokeOnMainThread(new Action<int>(CurrentDialogChanged), dialogId);
                return;
            }

            if(_currentDialogProperties != null)
            {
                // The previous dialog's Progress handler is detached first, so updates from an
                // older dialog no longer reach the view.
                _currentDialogProperties.PropertyChanged -= DialogProperties_PropertyChanged;
            }
            var current = _controller.CurrentDialog;
            
            // An id of 0 or a null controller dialog clears what is shown. The property handler
            // passes -1 when the dialog is null, which lands here through the null check.
            if (dialogId == 0 || current == null)
            {
                ClearCurrentDialog();
                return;
            }
            // A queued notification for an older dialog is ignored once the controller has moved
            // on, for example id 3 arriving while the current dialog is 4.
            if (current.DialogID != dialogId)
            {
                return;
            }
            if(_kioskForm == null)
            {
                return;
            }

            var form = default(System.Windows.Forms.Form);
            var action = default(Action);
            var isProgressDialog = false;
            switch (current.TypeOfDialog)
            {
                case DialogProperties.DialogTypes.Message:
                    // MessageText wins when it is set and is shown verbatim. Otherwise
                    // MessageTextKey is passed and flagged as a key.
                    form = _kioskForm.CreateKioskMessageBox(current.CsvButtonGraphicKeys, current.CsvButtonTextKeys, current.MessageText != null ? current.MessageText : current.MessageTextKey, current.MessageText == null );
                    // Showing is deferred until after the dialog is recorded, because the show
                    // call is modal and would otherwise block before SetCurrentDialog runs.
                    action = () =>
                    {
                        _kioskForm.ShowKioskMessageBox((buttonPressed, state) =>
                        {
                            if (state != null)
                            {
                                var dialog = state as DialogProperties;
                                if (dialog != null)
                                {
                                    // The pressed index and the original DialogProperties are
                                    // handed to the controller's callback.
                                    dialog.ButtonPressed(dialog, buttonPressed);
                                }
                            }
                        }, current, form);
                    };
                    break;
                case DialogProperties.DialogTypes.PleaseWait:
                    // Please-wait dialogs use only the message key and have no buttons or
                    // callback.
                    form = _kioskForm.CreatePleaseWaitDialog(current.MessageTextKey );
                    action = () =>
                    {
                        _kioskForm.ShowPleaseWaitDialog(form);
                    };
                    break;
                case DialogProperties.DialogTypes.Progress:
                    isProgressDialog = true;
                    // For progress dialogs the message is always treated as a key.
                    form = _kioskForm.CreateProgressDialog(current.CsvButtonGraphicKeys, current.CsvButtonTextKeys, current.MessageTextKey);
                    action = () =>
                    {
                        _kioskForm.ShowProgressDialog((buttonPressed, state) =>
                        {
                            if (state != null)
                            {
                                var dialog = state as DialogProperties;
                                if (dialog != null)
                                {
                                    dialog.ButtonPressed(dialog, buttonPressed);
                                }
                            }
                        }, current, form);
                    };
                    break;
            }
            //if in the wrong thread it has been marshalled
            if (form == null)
                return;
            // The form's Tag carries the dialog id.
            form.Tag = current.DialogID;
            // Subscribing before the modal show means that Progress changes made while the dialog
            // is open reach UpdateProgressDialog.
            current.PropertyChanged += DialogProperties_PropertyChanged;
            _currentDialogProperties = current;
            SetCurrentDialog(form, isProgressDialog);
            if (action != null)
            {
                action();
            }
        }

        protected virtual void DialogProperties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_kioskForm != null && _kioskForm.IsInvokeOnMainThreadRequired)
            {
                // Marshalled because the update touches the open dialog.
                _kioskForm.InvokeOnMainThread(new EventHandler<PropertyChangedEventArgs>(DialogProperties_PropertyChanged), sender, e);
                return;
            }
            var current = sender as DialogProperties;
            // Changes from a dialog that is no longer the controller's current one, or that arrive
            // while no dialog is held, are dropped.
            if(current ==null || _controller.CurrentDialog == null || _dialog == null || _kioskForm == null || current.DialogID != _controller.CurrentDialog.DialogID)
            {
                return;
            }
            switch(e.PropertyName)
            {
                case "Progress":
                    // Progress is always sent against 100, and the message is left unchanged.
                    _kioskForm.UpdateProgressDialog(_dialog, 100, current.Progress, null);
                    break;
            }
        }

        protected virtual void StartSearcher()
        {
            // Always queued onto the UI thread. The activation flag is checked when the action
            // runs, not when it is queued.
            _kioskForm.InvokeOnMainThread(new Action(() =>
            {
                if (!_isActivated)  return;
                FileSelectorControl.Init();
                FileSelectorControl.Activate();
            }));
        }

        protected virtual void SearcherChanged()
        {
            //need to be on the main thread so marshall it
            if (_kioskForm != null && _kioskForm.IsInvokeOnMainThreadRequired)
            {
                _kioskForm.InvokeOnMainThread(new Action(SearcherChanged));
                return;
            }
            //if we already have a file selector do nothing
            if (FileSelectorControl != null) return;

            //get the til from the form
            var fileSelectorControl = _selectFilesForm.GetFileSelectorControl() as IFileSelector;
            // The selector must also serve as the file provider the controller reads from.
            // Otherwise handling the Searcher change throws.
            var fileSelectorAsProvider = fileSelectorControl as IFileProvider;
            if(fileSelectorAsProvider ==null)
            {
                throw new InvalidOperationException("The IFileSelector must also implement the IFileProvider interface.");
            }
            //pass it the file provider interface
            _controller.FileProvider = fileSelectorAsProvider;
            //assign the searcher to the file selector control
            fileSelectorControl.FileSearcher = _controller.Searcher;
            // A null limit from the controller becomes -1.
            fileSelectorControl.MaxSelectedFiles = _controller.MaxSelectedFiles ?? -1;

            // Remove then add, so a control that is wired again never ends up with a second
            // handler.
            fileSelectorControl.MaxSelectedFilesExceeded -= FileSelectorControl_MaxNumberOfFilesExceeded;
            fileSelectorControl.MaxSelectedFilesExceeded += FileSelectorControl_MaxNumberOfFilesExceeded;
            fileSelectorControl.Continue -= FileSelectorControl_Continue;
            fileSelectorControl.Continue += FileSelectorControl_Continue;


            // Stored only after wiring, so the earlier check treats the control as set up only
            // once all of the above is done.
            FileSelectorControl = fileSelectorControl;
            // If the view is already active, the selector starts now. Otherwise ViewActivated
            // starts it later.
            if (_isActivated) StartSearcher();

        }

        protected virtual void _controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var controller = sender as ISelectFilesController;
            if (controller == null) return;
            switch (e.PropertyName)
            {
                case "CurrentDialog":
                    // A null current dialog is sent as -1, which CurrentDialogChanged treats as no
                    // dialog.
                    CurrentDialogChanged(controller.CurrentDialog != null ? controller.CurrentDialog.DialogID : -1);
                    break;
                case "Searcher":
                    SearcherChanged();
                    break;
            }
        }

        /// <summary>
        /// Runs on the UI thread. It copies the selector's selected files into the args that the
        /// controller reads after raising BeforeNavigate, then releases any waiting thread.
        /// </summary>
        protected virtual void _controller_BeforeNavigate(object sender, NavigateEventArgs e, ManualResetEventSlim wait)
        {
            Log.LogDebug("_controller_BeforeNavigate - on the main thread." );
            //old way was the other way around, the controller was going to the form
            //a tunneled selected files from the form to the controller before a navigate event
            e.SelectedFiles = FileSelectorControl.SelectedFiles;
            if (wait != null)
                wait.Set();
            Log.LogDebug("_controller_BeforeNavigate - exit.");
        }

        protected virtual void _controller_BeforeNavigate(object sender, NavigateEventArgs e)
        {
            //view isn't subscribed when not in foreground
            Log.LogDebug("_controller_BeforeNavigate - enter.");
            if (_kioskForm != null && _kioskForm.IsInvokeOnMainThreadRequired)
            {
                // Blocks the raising thread until the UI thread has filled in SelectedFiles, so
                // the controller sees them when the event returns.
                var wait = new ManualResetEventSlim(false);
                Log.LogDebug("_controller_BeforeNavigate - getting on the main thread.");
                _kioskForm.InvokeOnMainThread(new Action(() =>
                {
                    _controller_BeforeNavigate(sender, e, wait);
                }));
                // After ten minutes the wait gives up with a warning, and the controller continues
                // with whatever SelectedFiles holds then.
                var isSuccessful = wait.Wait(TimeSpan.FromMinutes(10));
                if (!isSuccessful)
                {
                    Log.LogWarn("_controller_BeforeNavigate - timed out waiting for the event to be handled on the main thread.");
                }
                Log.LogDebug("_controller_BeforeNavigate - exit waiting for the main thread.");
                return;
            }
            //run pretend a thead was waiting
            _controller_BeforeNavigate(sender, e, null);
        }

        #endregion // controller event handlers

        #region IViewTransition

        public ViewChange ViewInitializing()
        {
            // Returns the default ViewChange.
            return default(ViewChange);
        }
        public void ViewActivated()
        {
            
            // Set first, so that a StartSearcher queued here, or one triggered by a Searcher
            // change while the controller activates, actually runs.
            _isActivated = true;
            ConnectControllerEvents();
            // The controller is activated after events are connected, so property changes it
            // raises while activating are handled.
            if(_controller is IViewLifecycle)
            {
                ((IViewLifecycle)_controller).ViewActivated();
            }
            // If no selector has been set up yet, the later Searcher change starts it instead.
            if (FileSelectorControl != null)
                StartSearcher();
        }

        public void ViewReactived()
        {
            // Reactivation neither restarts the selector nor reconnects events.
            _isActivated = true;
            if ((IViewLifecycle)_controller != null)
            {
                ((IViewLifecycle)_controller).ViewReactived();
            }
        }

        public void ViewSuspended()
        {
            // Controller events stay connected while suspended; only the flag stops queued
            // selector start-ups.
            _isActivated = false;
            if ((IViewLifecycle)_controller != null)
            {
                ((IViewLifecycle)_controller).ViewSuspended();
            }
        }

        public void ViewRemoved()
        {
            _isActivated = false;
            DisconnectControllerEvents();
            //deactivate
            Log.LogDebug("ViewRemoved - deactivating the FileSelectorControl.");
            // The selector's handlers are removed before it is deactivated and deleted. The field
            // is cleared so that a later Searcher change wires the control again.
            if (FileSelectorControl != null)
            {
                FileSelectorControl.MaxSelectedFilesExceeded -= FileSelectorControl_MaxNumberOfFilesExceeded;
                FileSelectorControl.Continue -= FileSelectorControl_Continue;
                FileSelectorControl.Deactivate();
                FileSelectorControl.Delete();
                FileSelectorControl = null;
            }
            ClearCurrentDialog();
            if ((IViewLifecycle)_controller != null)
            {
                ((IViewLifecycle)_controller).ViewRemoved();
            }
        }

        #endregion // IViewLifecycle

        public void FormDisposing()
        {
            _isActivated = false;
            // The form reference is dropped first, so ClearCurrentDialog below disposes the dialog
            // without asking the form to close it.
            _kioskForm = null;
            //protection in dispose is disabled in device kiosk form so do housekeeping here
            DisconnectControllerEvents();
            //delete the control
            Log.LogDebug("FormDisposing - deleting the FileSelectorControl.");
            if (FileSelectorControl != null)
            {
                // Unlike ViewRemoved, the selector is deleted without being deactivated, and its
                // handlers and field are left as they are.
                FileSelectorControl.Delete();
            }
            ClearCurrentDialog();
            if ((IViewLifecycle)_controller != null)
            {
                ((IViewLifecycle)_controller).FormDisposing();
            }
            // With the controller gone, later handlers and lifecycle calls return early wherever
            // they check it for null.
            _controller = null;
        }

    }
    /// <summary>
    /// Pairs a search source kind with untyped data for that source.
    /// </summary>
    public class FileSearchData
    {
        public enum FileSearchDataType
        {
            FileSystem,
            IPR
        }
        public FileSearchDataType Type { get; set; }
        public object Data { get; set; }
    }   
}
