using System;
using System.Threading.Tasks;

namespace Velneto.PM.Views.FileSelect.Tasks
{
    public interface ITask
    {       
        event Action<ITask> TaskStarted;
        /// <summary>
        /// Arguments are the task, a message, the current value and the maximum value, as in
        /// RaiseTaskProgressEvent.
        /// </summary>
        event Action<ITask, string, int, int> TaskProgress;
        event Action<ITask> TaskStatusChanged;

        // who started this task, this is intended to be used to cancel all
        // the task a particular owner has started
        object Owner { get; set; }

        // the smaller the number the more important
        int Priority { get; }

        string Name { get; set; }
        // if this Task depends on another task, this sets the dependent task
        // it becomes the responsibility of the Manager to verify the dependent 
        // task is completed.
        ITask Parent { get; set; }

        TimeSpan Timeout { set; }
        /// <summary>
        /// Presumably breaks ties between tasks of equal Priority by queue order.
        /// </summary>
        long Sequence { get; }

        TaskStatus Status { set; get; }
        object Error { get; }
        // this called when the task is at the top of the queue. By default
        // This will spin of a thread to call OnDoTask() funcition
        void DoTask();

        // Report the task is x% complete by calling the
        // TaskProgress event with the maxValue and what value you're at
        // this maybe used in a UI progressbar
        void RaiseTaskProgressEvent(string message, int value, int maxValue);
    }
    public interface ITask<T>: ITask
    {
        T TaskState { get; }
    }

    /// <summary>
    /// Smaller values run first, so a user's file request at 19 jumps ahead of album loading at 20,
    /// and every thumbnail at 30 comes before any full-size download at 100.
    /// </summary>
    public struct TaskQueuePriorities
    {
        public const int UserRequestedGetFiles = 19;
        public const int GetAlbums = 20;
        public const int DownloadThumbnail = 30;
        public const int GetFileContainers = 40;
        public const int GetFiles = 41;
        public const int FileSearchingDone = 50;
        public const int DownloadHighResolution = 100;
        /// <summary>
        /// Set one above DownloadHighResolution so it runs only after all queued downloads.
        /// </summary>
        public const int WaitForAllHighResolutionDownloads = 101;
    };

    public enum TaskStatus
    {
        None = 0,
        /// <summary>
        /// Queued is 100 and Active is 200. Paused is 250, Completed 300, Canceled 400 and TimedOut
        /// 500, so every status after start is above Active and Completed is below both failure
        /// states.
        /// </summary>
        Queued = Active - 100,
        Active = 200, 
        Paused = Active + 50,
        // set Progress before calling OnTaskStatueChanged
        Completed = Active + 100, 
        Canceled = Active + 200, 
        TimedOut = Active + 300  
    }

}
