/*
 * A unit of background work: a delegate plus a priority, a sequence number, an optional timeout
 * and a status that stops changing once it is TimedOut, Canceled or Completed. DoTask raises
 * TaskStarted, runs the delegate either on the calling thread or on the thread pool under a
 * timeout, then raises TaskStatusChanged. Exceptions from the delegate end up in Error. Exceptions
 * from event subscribers are swallowed so that one failing listener does not stop the rest.
 * Task<T> adds a state object fixed at construction.
 */
using System;
using System.Threading;

namespace Velneto.PM.Views.FileSelect.Tasks
{
    public class Task : ITask
    {
        #region Private Variables
        /// <summary>
        /// Shared by all tasks; each construction increments it and copies the result into
        /// Sequence.
        /// </summary>
        protected static long  _sequence       = 0;

        private TaskStatus     _status;

        protected Action<ITask> _taskActionHandler;
        #endregion

        #region Constructors
        public Task( Action<ITask> handler, int priority )
        {
            if (priority < 0)
            {
                throw new ArgumentOutOfRangeException( "priority", "Value can not be less than 0." );
            }

            _taskActionHandler               = handler;
            Priority                         = priority;
            // A zero timeout means DoTask runs the handler inline on the calling thread.
            Timeout                          = TimeSpan.Zero;
            _sequence                        = Interlocked.Increment( ref _sequence );
            Sequence                         = _sequence;
        }

        ~Task()
        {
        }
        #endregion

        #region Private Functions
        protected virtual        void InvokeTaskHandler()
        {
            try
            {
                if (_taskActionHandler != null)
                {
                    _taskActionHandler( this );
                }            
            }
            catch (Exception ex)
            {
                // The handler's exception is recorded instead of propagated, so DoTask still
                // raises its final status event.
                Error = ex;
            }
        }

        protected virtual void DoTaskWithTimeout()
        {
            AutoResetEvent wait = new AutoResetEvent( false );

            ThreadPool.QueueUserWorkItem( notUsed =>
            {
                InvokeTaskHandler();
                
                // InvokeTaskHandler finished before the timeout occurred
                wait.Set();

            } );

            // If the handler has not signalled within Timeout, the task is marked TimedOut. The
            // pool work item is not stopped and may still finish later, but it can no longer move
            // Status away from TimedOut.
            if (!wait.WaitOne(Timeout))
            {
                Status = TaskStatus.TimedOut;
            }
        }
        #endregion

        #region Protected Functions
        #region Event Handling
        protected void RaiseTaskStartedEvent()
        {
            if (TaskStarted != null)
            {
                // Each subscriber is called separately, so an exception in one still lets the
                // others run.
                foreach (Action<ITask> sink in TaskStarted.GetInvocationList())
                {
                    try
                    {
                        sink( this );
                    }
                    catch
                    {
                    }
                }
            }
        }

        protected void RaiseTaskStatusChangedEvent()
        {
            if (TaskStatusChanged != null)
            {
                foreach (Action<ITask> sink in TaskStatusChanged.GetInvocationList())
                {
                    try
                    {
                        sink( this );
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Public Functions

        #region Event Handling

        public event Action<ITask> TaskStarted;

        public event Action<ITask,string,int,int> TaskProgress;

        public event Action<ITask> TaskStatusChanged;

        #endregion

        public Object Owner
        {
            get;
            set;
        }

        public int Priority
        {
            get;
            protected set;
        }

        public string Name
        {
            get;
            set;
        }

        public ITask Parent
        {
            get;
            set;
        }

        public TimeSpan Timeout
        {
            // Only the task and its subclasses can read this; outside code can only set it.
            protected get;
            set;
        }

        public long Sequence
        {
            get;
            protected set;
        }

        public TaskStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                // A change is accepted only from a non-terminal state to a different value, and
                // each accepted change raises TaskStatusChanged. Example: after Completed, setting
                // TimedOut or Canceled is ignored.
                if (   (_status != TaskStatus.TimedOut)
                     && (_status != TaskStatus.Canceled)
                     && (_status != TaskStatus.Completed)
                     && (_status != value)
                   )
                {
                    _status = value;
                    RaiseTaskStatusChangedEvent();
                }
            }
        }

        public object Error
        {
            get;
            set;
        }

        public virtual void DoTask()
        {
            RaiseTaskStartedEvent();

            if (Timeout == TimeSpan.Zero)
            {
                InvokeTaskHandler();    // do the task within this thread
            }
            else
            {
                DoTaskWithTimeout();    // will break after timeout duration and enter into the timeout state
            }

            // Raised even when Status did not change, so listeners always get a notification once
            // the work has returned or timed out.
            RaiseTaskStatusChangedEvent();
        }

        /// <summary>
        /// Public so the handler can report progress through its task; subscriber exceptions are
        /// swallowed as with the other events.
        /// </summary>
        public virtual void RaiseTaskProgressEvent( string message, int value, int maxValue )
        {
            if (TaskProgress != null)
            {
                foreach (Action<ITask,string,int,int> sink in TaskProgress.GetInvocationList())
                {
                    try
                    {
                        sink( this, message, value, maxValue );
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion
    }

    public class Task<T> : Task, ITask<T>
    {
        public Task( Action<ITask> handler, int priority, T taskState )
            : base( handler, priority )
        {
            TaskState = taskState;
        }

        public T TaskState
        {
            get;
            protected set;
        }
    }
}
