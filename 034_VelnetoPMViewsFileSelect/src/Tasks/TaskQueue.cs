/*
 * Keeps a process-wide list of ITask ordered by ascending Priority and runs them one at a time on
 * a single background thread. Adders insert under the TaskQueueSync lock and signal an
 * AutoResetEvent. The worker takes the first Queued task under the lock, marks it Active, and runs
 * it outside the lock. It then marks the task Completed if still Active, raises TaskCompleted, and
 * removes the task on its next pass. ChangeCollection gives callers the live list under the same
 * lock so they can reorder or cancel work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.Views.FileSelect.Tasks
{
    public class TaskQueue
    {
        #region Fields

        /// <summary>
        /// Shared instance created lazily by GetTaskQueue and dropped by ReleaseTaskQueue.
        /// </summary>
        static TaskQueue _taskQueue = null;
        object _taskQueueSync = new object();
        Thread _workThread = null;

        /// <summary>
        /// Sorted by Priority and holds queued, active and paused entries. The running task stays
        /// in the list until the worker's next pass removes it.
        /// </summary>
        List<ITask> _tasks = new List<ITask>();
        /// <summary>
        /// Starts true so the loop started by the constructor runs. While it is true, Start returns
        /// without doing anything.
        /// </summary>
        bool _isWorking = true;

        /// <summary>
        /// Each Set releases one WaitOne. A Set with no waiter stays signalled, so a task added
        /// just before the worker waits still wakes it.
        /// </summary>
        AutoResetEvent _waitForTask = new AutoResetEvent(false);

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The constructor is private, so instances come only from GetTaskQueue. The worker thread
        /// starts immediately.
        /// </summary>
        TaskQueue()
        {
            WorkThread.Start();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Background, so it does not keep the process alive, and named after the assembly.
        /// StopAsync nulls the field, so Start builds a new thread, since a Thread object cannot be
        /// started twice.
        /// </summary>
        Thread WorkThread
        {
            get
            {
                if (_workThread == null)
                {
                    _workThread = new Thread(DoTasks);
                    _workThread.IsBackground = true;
                    _workThread.Name = String.Format("{0}-WorkThread",
                                                        Assembly.GetExecutingAssembly().GetName().Name);
                }

                return _workThread;
            }
        }
        #endregion Properties

        #region Utilities

        /// <summary>
        /// Writes only when a Log is set at level 3 or higher. It appends ToString, which takes the
        /// lock again.
        /// </summary>
        void LogCurrentState(ITask addedTask, string action)
        {
            if (Log != null && Log.LogLevel >= 3)
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("TaskQueue - ");
                if (addedTask != null)
                {
                    sb.AppendFormat("'{0}' ", (addedTask.Name != null) ? addedTask.Name : "NULL");
                }

                sb.AppendFormat("{0}.{1}", action, Environment.NewLine);
                sb.Append(ToString());

                Log.LogInfo(sb.ToString());
            }
        }

        /// <summary>
        /// The caller must hold the lock. The task goes before the first entry with a strictly
        /// higher priority, so equal priorities keep their arrival order. For example, adding 20 to
        /// [0,20,20,40] inserts at index 3, giving [0,20,20,20,40]; adding 50 reaches the last
        /// index and is appended. The task is marked Queued, which also re-arms a paused task, and
        /// TaskAdded is raised while the lock is held.
        /// </summary>
        bool DoAddTask(ITask task)
        {
            if (_tasks.Count == 0)
            {
                _tasks.Add(task);
            }
            else
            {
                for (int i = 0; i < _tasks.Count; i++)
                {
                    if (task.Priority < _tasks[i].Priority)
                    {
                        _tasks.Insert(i, task);
                        break;
                    }
                    else if (i + 1 == _tasks.Count)
                    {
                        _tasks.Add(task);
                        break;
                    }
                }
            }

            task.Status = TaskStatus.Queued;
            RaiseTaskAdded(task);

            return true;
        }

        /// <summary>
        /// Copies the current list, then queues a priority-1 task that marks every copied task
        /// Canceled when it runs. Tasks added after the copy are not affected.
        /// </summary>
        void CancelAllTasks()
        {
            List<ITask> tasks = new List<ITask>(_tasks);
            AddTask(new Task<List<ITask>>((t) =>
            {
                foreach (ITask task in ((ITask<List<ITask>>)t).TaskState)
                {
                    task.Status = TaskStatus.Canceled;
                }
            }, 1, tasks)
            { Name = "CancelAllTasks" });
        }
        #endregion Utilities

        #region Work thread

        /// <summary>
        /// Loops until _isWorking is false. Each pass removes the previous task, picks the next
        /// Queued one, and either runs it or waits for a signal.
        /// </summary>
        void DoTasks()
        {
            ITask task = null;

            while (_isWorking)
            {
                bool lockTaken = false;
                object lockObject = null;
                try
                {
                    Monitor.Enter(lockObject = TaskQueueSync, ref lockTaken);
                    if (task != null)
                    {
                        // The task may already be gone, taken out by Clear, StopAsync or
                        // ChangeCollection while it ran.
                        if (_tasks.Contains(task))
                        {
                            _tasks.Remove(task);
                            if (Log != null && Log.LogLevel >= 4)
                            {
                                LogCurrentState(task, "task removed");
                            }
                        }
                    }

                    task = null;
                    if (0 < _tasks.Count)
                    {
                        // Paused, Canceled and Active entries are skipped, so the first Queued
                        // task in priority order runs next.
                        task = _tasks.FirstOrDefault((t) => (t.Status == TaskStatus.Queued));
                        if (task != null)
                        {
                            task.Status = TaskStatus.Active;
                        }
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(lockObject);
                    }
                }

                if (null == task)
                {
                    // Blocks until AddTask, AddTasks or StopAsync signals the event.
                    _waitForTask.WaitOne();
                }
                else
                {
                    if (Log != null && Log.LogLevel >= 3)
                    {
                        LogCurrentState(task, "task starting");
                    }

                    // Runs outside the lock so other threads can add or reorder tasks meanwhile. A
                    // task whose status changed during the run, for example to Paused or Canceled,
                    // is not marked Completed.
                    task.DoTask();

                    if (task.Status == TaskStatus.Active)
                    {
                        task.Status = TaskStatus.Completed;
                    }

                    // Raised on the worker thread for every task that ran, whatever its final
                    // status.
                    RaiseTaskCompleted(task);
                }
            }
        }
        #endregion Work thread

        #region Raise methods

        /// <summary>
        /// Each handler is called separately and its exception is logged, so one failing handler
        /// does not stop the others or the caller.
        /// </summary>
        protected void RaiseTaskAdded(ITask task)
        {
            EventHandler<TaskEventArgs> handler = TaskAdded;

            if (handler == null)
            {
                return;
            }

            foreach (EventHandler<TaskEventArgs> @delegate in handler.GetInvocationList())
            {
                try
                {
                    @delegate(this, new TaskEventArgs() { Task = task });
                }
                catch (Exception exc)
                {
                    Log.LogErr("RaiseTaskAdded - event handler threw an exception. " + exc.ToString());
                }
            }
        }

        protected void RaiseTaskCompleted(ITask task)
        {
            EventHandler<TaskEventArgs> handler = TaskCompleted;

            if (handler == null)
            {
                return;
            }

            foreach (EventHandler<TaskEventArgs> @delegate in handler.GetInvocationList())
            {
                try
                {
                    @delegate(this, new TaskEventArgs() { Task = task });
                }
                catch (Exception exc)
                {
                    Log.LogErr("RaiseTaskCompleted - event handler threw an exception. " + exc.ToString());
                }
            }
        }

        #endregion Raise methods

        #region Public interface
        #region Event add, remove

        public class TaskEventArgs : EventArgs
        {
            public ITask Task { get; set; }
        }
        public event EventHandler<TaskEventArgs> TaskAdded;
        public event EventHandler<TaskEventArgs> TaskCompleted;
        #endregion Event add, remove
        #region Methods

        /// <summary>
        /// Creates the "DEFAULT" queue on first call; every later call returns the same instance
        /// until ReleaseTaskQueue.
        /// </summary>
        public static TaskQueue GetTaskQueue()
        {
            if (null == _taskQueue)
            {
                _taskQueue = new TaskQueue() { ID = "DEFAULT" };
            }

            return _taskQueue;
        }

        /// <summary>
        /// Starts the stop without waiting for it to finish; the next GetTaskQueue builds a fresh
        /// queue.
        /// </summary>
        public static void ReleaseTaskQueue()
        {
            if (_taskQueue != null)
            {
                _taskQueue.StopAsync();
            }
            _taskQueue = null;
        }

        /// <summary>
        /// Inserts under the lock and wakes the worker.
        /// </summary>
        public bool AddTask(ITask task)
        {
            bool GateComplete = false;

            try
            {
                Monitor.Enter(TaskQueueSync, ref GateComplete);
                DoAddTask(task);
                if (Log != null && Log.LogLevel >= 4)
                {
                    LogCurrentState(task, "task added");
                }
                _waitForTask.Set();
            }
            finally
            {
                if (GateComplete)
                {
                    Monitor.Exit(TaskQueueSync);
                }
            }

            return true;
        }

        /// <summary>
        /// All tasks are inserted under one hold of the lock with a single wake-up. The sequence is
        /// enumerated twice, once here and once in Count().
        /// </summary>
        public bool AddTasks(IEnumerable<ITask> tasks)
        {
            bool GateComplete = false;

            try
            {
                Monitor.Enter(TaskQueueSync, ref GateComplete);
                foreach (ITask task in tasks)
                {
                    DoAddTask(task);
                }
                LogCurrentState(null, String.Format("{0} tasks added", tasks.Count()));
                _waitForTask.Set();
            }
            finally
            {
                if (GateComplete)
                {
                    Monitor.Exit(TaskQueueSync);
                }
            }
            return true;
        }

        /// <summary>
        /// The callback receives the live list while the lock is held. Because the Monitor is
        /// reentrant, it may call AddTask, and the worker cannot pick a task until it returns.
        /// </summary>
        public void ChangeCollection(Action<List<ITask>> callback)
        {
            bool GateComplete = false;

            try
            {
                Monitor.Enter(TaskQueueSync, ref GateComplete);
                if (callback != null)
                {
                    callback(_tasks);
                }
            }
            finally
            {
                if (GateComplete)
                {
                    Monitor.Exit(TaskQueueSync);
                }
            }
        }

        /// <summary>
        /// Marks every task Canceled and removes it, iterating a copy because removing from a List
        /// while enumerating it throws. A task that is already running continues until its DoTask
        /// returns.
        /// </summary>
        public void Clear()
        {

            bool GateComplete = false;

            try
            {
                Monitor.Enter(TaskQueueSync, ref GateComplete);
                ChangeCollection((List<ITask> tasks) =>
                {
                    ITask[] taskArray = new ITask[tasks.Count];
                    tasks.CopyTo(taskArray);
                    foreach (ITask t in taskArray)
                    {
                        t.Status = TaskStatus.Canceled;
                        tasks.Remove(t);
                    }
                });
            }
            finally
            {
                if (GateComplete)
                {
                    Monitor.Exit(TaskQueueSync);
                }
            }

        }

        public void Start()
        {
            if (_isWorking == true)
            {
                return;
            }

            _isWorking = true;
            WorkThread.Start();
        }

        /// <summary>
        /// On a thread-pool task, every task is canceled and removed first. Then the flag is
        /// cleared and the event set, so a waiting worker wakes, sees the flag and exits. A running
        /// task finishes before the loop ends.
        /// </summary>
        public System.Threading.Tasks.Task StopAsync()
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                bool GateComplete = false;

                try
                {
                    Monitor.Enter(TaskQueueSync, ref GateComplete);
                    ChangeCollection((List<ITask> tasks) =>
                    {
                        ITask[] taskArray = new ITask[tasks.Count];
                        tasks.CopyTo(taskArray);
                        foreach (ITask t in taskArray)
                        {
                            t.Status = TaskStatus.Canceled;
                            tasks.Remove(t);
                        }
                    });
                }
                finally
                {
                    if (GateComplete)
                    {
                        Monitor.Exit(TaskQueueSync);
                    }
                }

                _isWorking = false;
                _waitForTask.Set();
                _workThread = null;
            });
        }

        #endregion Methods

        #region Properties

        public string ID { get; protected set; }

        public ILoggingHelper Log { get; set; }

        /// <summary>
        /// Normally already set by the field initializer; otherwise an object is created here.
        /// </summary>
        public object TaskQueueSync
        {
            get
            {
                if (null == _taskQueueSync)
                {
                    _taskQueueSync = new object();
                }

                return _taskQueueSync;
            }
        }

        #endregion Properties

        /// <summary>
        /// One line per task under a Count header. For example, priority 20, sequence 3, name X,
        /// active prints as P=00020 S=000003 "X" &lt;-.
        /// </summary>
        public override string ToString()
        {
            string result = null;
            bool GateComplete = false;

            try
            {
                Monitor.Enter(TaskQueueSync, ref GateComplete);
                result = "Count=" + _tasks.Count + Environment.NewLine +
                          String.Join(Environment.NewLine, _tasks.Select((t) => (String.Format("P={0:00000} S={1:000000} {2} {3}",
                         t.Priority, t.Sequence, t.Name != null ? "\"" + t.Name + "\"" : String.Empty, t.Status == TaskStatus.Active ? "<-" : String.Empty))));
            }
            finally
            {
                if (GateComplete)
                {
                    Monitor.Exit(TaskQueueSync);
                }
            }
            return result;
        }
        #endregion Public interface
    }
}
