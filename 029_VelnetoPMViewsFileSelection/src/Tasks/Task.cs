namespace Velneto.PM.Views.FileSelection.Tasks
{
    using System;
    using System.Threading;

    /// <summary>
    /// Implementation of <see cref="ITask"/>
    /// </summary>
    public class Task : ITask
    {
        /// <summary>
        /// Sequence bucket.
        /// </summary>
        protected static long _sequence;

        private TaskStatus _status;
        
        /// <summary>
        /// Task action.
        /// </summary>
        protected Action<ITask> _taskActionHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="Task"/> class.
        /// </summary>
        /// <param name="handler">The task action handler.</param>
        /// <param name="priority">The priority.</param>
        public Task(Action<ITask> handler, int priority)
        {
            // Zero is the highest allowed priority, since lower values rank higher.
            if (priority < 0)
            {
                throw new ArgumentOutOfRangeException("priority", "Value can not be less than 0.");
            }

            this._taskActionHandler = handler;
            this.Priority = priority;
            this.Timeout = TimeSpan.Zero;

            // Each new task takes the next shared number, so later tasks get larger sequence
            // numbers; the increment is atomic across threads.
            _sequence = Interlocked.Increment(ref _sequence);
            this.Sequence = _sequence;
        }

        /// <summary>
        /// Invokes the user defined task handler.
        /// </summary>
        protected virtual void InvokeTaskHandler()
        {
            try
            {
                if (this._taskActionHandler != null)
                {
                    // The handler receives the task itself, so it can read state, set status or
                    // raise progress.
                    this._taskActionHandler(this);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the handler is kept in Error rather than thrown, so DoTask
                // always goes on to raise the status event.
                this.Error = ex;
            }
        }

        /// <summary>
        /// Does the task with a timeout.
        /// </summary>
        protected virtual void DoTaskWithTimeout()
        {
            // The handler runs on a pool thread while the caller blocks for up to Timeout, so
            // DoTask still returns only after the work ends or the time runs out.
            AutoResetEvent wait = new AutoResetEvent(false);
            
            ThreadPool.QueueUserWorkItem(
                delegate(object notUsed)
                    {
                        this.InvokeTaskHandler();
                        
                        wait.Set();
                    }
                );

            // if the task was not completed
            // before the timeout expires, then
            // mark the task with a timeout status
            if (!wait.WaitOne(this.Timeout))
            {
                this.Status = TaskStatus.TimedOut;
            }
        }

        #region Events

        /// <summary>
        /// Occurs when a task has been started.
        /// </summary>
        public event Action<ITask> TaskStarted;

        /// <summary>
        /// Occurs when a task raises a progress notification.
        /// </summary>
        /// <remarks>This event will not fire if the task
        /// is invoked synchronously.</remarks>
        public event Action<ITask, string, int, int> TaskProgress;

        /// <summary>
        /// Occurs when the task status is changed.
        /// </summary>
        public event Action<ITask> TaskStatusChanged;

        /// <summary>
        /// Raises the <see cref="TaskStarted"/> event.
        /// </summary>
        protected void RaiseTaskStartedEvent()
        {
            if (this.TaskStarted == null)
            {
                return;
            }

            foreach (Action<ITask> handler in this.TaskStarted.GetInvocationList())
            {
                try
                {
                    handler(this);
                }
                catch
                {
                    // gobble
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="TaskStatusChanged"/> event.
        /// </summary>
        protected void RaiseTaskStatusChangedEvent()
        {
            if (this.TaskStatusChanged == null)
            {
                return;
            }

            foreach (Action<ITask> handler in this.TaskStatusChanged.GetInvocationList())
            {
                try
                {
                    handler(this);
                }
                catch
                {
                    // gobble
                }
            }
        }

        #endregion

        #region ITask Members

        /// <summary>
        /// Gets the priority of the task.
        /// </summary>
        /// <remarks>Lower values indicate a higher priority.</remarks>
        /// <value>The priority of the task.</value>
        public int Priority { get; protected set; }

        /// <summary>
        /// Gets or sets the optional.
        /// </summary>
        /// <value>The task name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>The task parent.</value>
        public ITask Parent { get; set; }

        /// <summary>
        /// Gets or sets the timeout for the task.
        /// </summary>
        /// <value>The timeout.</value>
        public TimeSpan Timeout { protected get; set; }

        /// <summary>
        /// Gets the sequence number.
        /// </summary>
        /// <value>The sequence number.</value>
        public long Sequence { get; protected set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public TaskStatus Status
        {
            get
            {
                return this._status;
            }

            set
            {
                // TimedOut, Canceled and Completed are final: once reached, no later value is
                // taken and no status event is raised.
                if (this._status == TaskStatus.TimedOut || 
                    this._status == TaskStatus.Canceled || 
                    this._status == TaskStatus.Completed)
                {
                    return;
                }

                if (this._status != value)
                {
                    this._status = value;
                    this.RaiseTaskStatusChangedEvent();
                }
            }
        }

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        /// <value>The error.</value>
        public object Error { get; set; }

        /// <summary>
        /// Executes the task.
        /// </summary>
        public virtual void DoTask()
        {
            this.RaiseTaskStartedEvent();

            // A zero Timeout, the default from the constructor, runs the handler on the calling
            // thread with no time limit.
            if (this.Timeout == TimeSpan.Zero)
            {
                // no timeout specified, so
                // execute the task synchronously.
                this.InvokeTaskHandler();
            }
            else
            {
                // execute the task asynchronously
                // can can be timed out.
                this.DoTaskWithTimeout();
            }

            // This event is raised every time DoTask ends, even if Status did not change.
            this.RaiseTaskStatusChangedEvent();
        }

        /// <summary>
        /// Raises a task progress notification.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="value">The slected value.</param>
        /// <param name="maxValue">The maximum value.</param>
        public virtual void RaiseTaskProgressEvent(string message, int value, int maxValue)
        {
            if (this.TaskProgress == null)
            {
                return;
            }

            foreach (Action<ITask, string, int, int> handler in this.TaskProgress.GetInvocationList())
            {
                try
                {
                    handler(this, message, value, maxValue);
                }
                catch
                {
                    // gobble any exceptions
                }
            }
        }

        #endregion // ITask Members

    }

    /// <summary>
    /// Implementation of <see cref="ITask{T}"/>
    /// </summary>
    /// <typeparam name="T">The state object.</typeparam>
    public class Task<T> : Task, ITask<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Task&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="handler">The handler.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="taskState">State of the task.</param>
        public Task(Action<ITask> handler, int priority, T taskState) : 
            base(handler, priority)
        {
            // The state object is stored as given and handed out through TaskState.
            this.TaskState = taskState;
        }

        #region ITask<T> Members

        /// <summary>
        /// Gets the task state object.
        /// </summary>
        /// <value>The state.</value>
        public T TaskState { get; protected set; }

        #endregion
    }
}
