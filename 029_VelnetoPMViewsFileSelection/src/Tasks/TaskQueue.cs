using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Reflection;

namespace Velneto.PM.Views.FileSelection.Tasks
{
    /// <summary>
    /// Priority queue with a single background worker thread. A lower Priority value runs first.
    /// Tasks of equal priority run in the order they were added.
    /// </summary>
    public class TaskQueue
    {
        #region Private
        private object _taskQueueSync = new object();
        private Thread _workThread;
        #region Methods
        private void LogCurrentState(ITask addedTask, string action)
        {
            // Building the dump takes the queue lock again, so it is done only at log level 3 or
            // above.
            if (Log != null && Log.LogLevel >= 3)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("TaskQueue - ");
                if (addedTask != null)
                    sb.AppendFormat("'{0}' ", addedTask.Name != null ? addedTask.Name : "NULL");

                sb.AppendFormat("{0}.{1}", action, Environment.NewLine);

                sb.Append(this.ToString());

                Log.LogInfo(sb.ToString());
            }
        }

        // Don't use the lock from inside this.
        private void DoAddTask(ITask task)
        {
            // No elements, just add task.
            if (_tasks.Count < 1)
            {
                _tasks.Add(task);
            }
            // There are elements. Find where to insert the new task.
            else
            {
                for (int i = 0; i < _tasks.Count; i++)
                {
                    // If the new task has a lower priority value than
                    // the one at the current index, insert it before that one.
                    if (task.Priority < _tasks[i].Priority)
                    {
                        _tasks.Insert(i, task);
                        break;
                    }
                    // If this is the last element, add the new task to the end of the list.
                    if (i + 1 == _tasks.Count)
                    {
                        _tasks.Add(task);
                        break;
                    }
                }
            }
            // Set the status
            task.Status = TaskStatus.Queued;
        }

        // Don't put a lock on this because doing so might create lock contention when Tasks are being added
        private void CancelAllTasks()
        {
            // Cancelling is itself queued as a priority-1 job, so it runs before the other queued
            // work. It works on a snapshot, so tasks added later are not canceled.
            List<ITask> copyTasks = new List<ITask>(_tasks);
            this.AddTask(new Task<List<ITask>>(t =>
                {
                    foreach (ITask cancelTask in ((ITask<List<ITask>>)t).TaskState)
                    {
                        cancelTask.Status = TaskStatus.Canceled;
                    }
                }, 1, copyTasks));
        }

        private void DoTasks()
        {
            ITask task = null;
            while (_isWorking)
            {
                // Lock out the shared resources while we get an entry.
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(TaskQueueSync, ref lockTaken);
                    // The task is reset on each pass so that a stale task from the last loop is
                    // never run twice.
                    task = null;
                    if (_tasks.Count > 0)
                    {
                        task = _tasks[0];
                        _tasks.RemoveAt(0);
                    }
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(TaskQueueSync);
                }

                // If there was no work to do, go back into wait mode on this
                // thread until we get a task.
                if (task == null)
                {
                    // AddTask and Stop set this event. It is an auto-reset event, so one Set wakes
                    // one wait.
                    _waitForTask.WaitOne();
                    continue;
                }


                // DoTask runs outside the lock, so new tasks can be added while a job runs. Jobs
                // mark themselves Active here and then check for Canceled.
                task.Status = TaskStatus.Active;
                task.DoTask();
                task.Status = TaskStatus.Completed;
            }
        }
        #endregion Methods
        #endregion Private

        #region Public
        #region Properties
        public Velneto.RetailPlatform.Logging.ILoggingHelper Log
        {
            get;
            set;
        }
        public object TaskQueueSync
        {
            get
            {
                // The lock object is created with the queue, so every thread gets the same one.
                if (_taskQueueSync == null)
                    _taskQueueSync = new object();
                return _taskQueueSync;
            }
        }
        #endregion Properties
        #region Methods
        public TaskQueue()
        {
            WorkThread.Start();
        }

        private Thread WorkThread
        {
            get
            {
                if (_workThread == null)
                {
                    // A background thread does not keep the process alive after the UI exits.
                    _workThread = new Thread(this.DoTasks);
                    _workThread.IsBackground = true;
                    _workThread.Name = Assembly.GetExecutingAssembly().GetName().Name + "-WorkThread";
                }
                return _workThread;
            }
        }
        List<ITask> _tasks = new List<ITask>();
        bool _isWorking = true;
        AutoResetEvent _waitForTask = new AutoResetEvent(false);

        public void AddTask(ITask task)
        {
            // Lock out the shared resources.
            bool lockTaken = false;
            try
            {
                Monitor.Enter(TaskQueueSync, ref lockTaken);
                DoAddTask(task);
                LogCurrentState(task, "task added");
                // Tell the work thread to do something.
                _waitForTask.Set();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(TaskQueueSync);
            }
        }

        public void AddTasks(IEnumerable<ITask> tasks)
        {
            // Lock out the shared resources.
            bool lockTaken = false;
            try
            {
                Monitor.Enter(TaskQueueSync, ref lockTaken);

                foreach (ITask task in tasks)
                {
                    DoAddTask(task);
                }
                LogCurrentState(null, string.Format("{0} tasks added", tasks.Count()));
                // Tell the work thread to do something.
                _waitForTask.Set();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(TaskQueueSync);
            }
        }

        /// <summary>
        /// Lets a caller change the pending list while the lock is held. The callback must not call
        /// back into the queue from another thread.
        /// </summary>
        public void ChangeCollection(Action<List<ITask>> callback)
        {
            // Lock out the shared resources.
            bool lockTaken = false;
            try
            {
                Monitor.Enter(TaskQueueSync, ref lockTaken);
                if (callback != null)
                    callback(_tasks);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(TaskQueueSync);
            }
        }

        /// <summary>
        /// Removes every pending task. The cancel job queued by CancelAllTasks is also cleared
        /// here.
        /// </summary>
        public void Clear()
        {
            // Lock out the shared resources.
            bool lockTaken = false;
            try
            {
                Monitor.Enter(TaskQueueSync, ref lockTaken);
                CancelAllTasks();
                _tasks.Clear();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(TaskQueueSync);
            }
        }

        /// <summary>
        /// The worker exits after its current task. The Set wakes it if it is waiting, so it sees
        /// _isWorking as false.
        /// </summary>
        public void Stop()
        {
            // Lock out the shared resources.
            bool lockTaken = false;
            try
            {
                Monitor.Enter(TaskQueueSync, ref lockTaken);
                CancelAllTasks();
                _isWorking = false;
                _waitForTask.Set();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(TaskQueueSync);
            }
        }

        public override string ToString()
        {
            // Lock out the shared resources.
            bool lockTaken = false;
            string list;
            try
            {
                Monitor.Enter(TaskQueueSync, ref lockTaken);
                // Each line shows priority, sequence and quoted name, for example P=0070 S=000012
                // "Sort File Names".
                list = "Count=" + _tasks.Count.ToString() + Environment.NewLine +
                    string.Join(Environment.NewLine, _tasks.Select<ITask, string>(t => string.Format("P={0:0000} S={1:000000} {2}", t.Priority, t.Sequence, t.Name != null ? "\"" + t.Name + "\"" : string.Empty)));

            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(TaskQueueSync);
            }
            return list;
        }
        #endregion Methods
        #endregion Public
    }
}
