using System;

namespace Velneto.PM.Views.FileSelection.Tasks
{
    // The task contract of this generation, as 034's Tasks/Task.2.cs has it (without Owner).
    public interface ITask
    {
        event Action<ITask> TaskStarted;
        event Action<ITask, string, int, int> TaskProgress;
        event Action<ITask> TaskStatusChanged;
        int Priority { get; }
        string Name { get; set; }
        ITask Parent { get; set; }
        TimeSpan Timeout { set; }
        long Sequence { get; }
        TaskStatus Status { set; get; }
        object Error { get; }
        void DoTask();
        void RaiseTaskProgressEvent(string message, int value, int maxValue);
    }

    public interface ITask<T> : ITask
    {
        T TaskState { get; }
    }

    public enum TaskStatus
    {
        None = 0,
        Queued = Active - 100,
        Active = 200,
        Paused = Active + 50,
        Completed = Active + 100,
        Canceled = Active + 200,
        TimedOut = Active + 300
    }

    /// <summary>
    /// IprModel's priorities, mapped onto FileProviderBase's values because queued tasks are found
    /// by priority alone: thumbnails, full-size downloads, the wait behind them.
    /// </summary>
    public static class TaskPriority
    {
        public const int IMMEDIATE = 70;
        public const int DEFAULT = 100;
        public const int LOWEST = 99;
    }
}
