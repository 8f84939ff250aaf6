/*
 * Describes one dialog that the controller wants shown: its kind, an id, message text or a text
 * key, button key strings, a progress value and a callback for the pressed button. Only Progress
 * raises PropertyChanged. The view listens to that event so it can move an open progress dialog,
 * and it reads the other properties once, when it builds the dialog.
 */
using System;
using System.ComponentModel;

namespace Velneto.PM.Views.FileSelect.Forms
{
    public class DialogProperties : INotifyPropertyChanged
    {
        public enum DialogTypes
        {
            Message,
            Progress,
            PleaseWait
        }

        public DialogTypes TypeOfDialog { get; set; }

        /// <summary>
        /// The view compares this with the id passed in a dialog change and with the controller's
        /// current dialog, so that notifications for an older dialog are ignored.
        /// </summary>
        public int DialogID { get; set; }

        /// <summary>
        /// When MessageText is null, the view passes MessageTextKey and flags it as a key.
        /// Otherwise MessageText is shown verbatim.
        /// </summary>
        public string MessageTextKey { get; set; }
        public string MessageText { get; set; }
        public string CsvButtonTextKeys { get; set; }
        public string CsvButtonGraphicKeys { get; set; }
        /// <summary>
        /// Stays at -1 until a value is set. The view sends it to the progress dialog with a
        /// maximum of 100.
        /// </summary>
        private int _progress = -1;
        public int Progress 
        { 
            get { return _progress; }
            set
            {
                // Assigning the value it already holds raises no notification, so repeated
                // identical updates cause no redraw.
                if(_progress == value)
                {
                    return;
                }
                _progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        /// <summary>
        /// The view calls this with this instance and the pressed button index. A progress dialog
        /// that was already disposed before it could be shown reports -1.
        /// </summary>
        public Action<DialogProperties, int> ButtonPressed { get; set; }


        #region INotifyPropertyChanged
        private PropertyChangedEventHandler _handlers;
        protected void RaisePropertyChanged(string propertyName)
        {
            if (_handlers == null)
                return;
            _handlers(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free add: combines the handler with a snapshot of the field and publishes
                // the result only if no other thread changed the field meanwhile. Otherwise it
                // retries with the newer value.
                var current = _handlers;
                var original = default(PropertyChangedEventHandler);
                do
                {
                    original = current;
                    var willBe = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _handlers, willBe, original);
                } while ((object)current != (object)original);
            }
            remove
            {
                var current = _handlers;
                var original = default(PropertyChangedEventHandler);
                do
                {
                    original = current;
                    var willBe = (PropertyChangedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _handlers, willBe, original);
                } while ((object)current != (object)original);
            }
        }
        #endregion // INotifyPropertyChanged
    }
}
