namespace Velneto.PM.Views.FileSelect.Tasks
{
    /// <summary>
    /// The drive searcher's names for the queue priorities of TaskQueuePriorities.
    /// </summary>
    public enum Priority
    {
        UserRequestedGetFiles = TaskQueuePriorities.UserRequestedGetFiles,
        GetFilesGetDirectories = TaskQueuePriorities.GetAlbums,
        GetDirectories = TaskQueuePriorities.GetFileContainers,
        GetFiles = TaskQueuePriorities.GetFiles,
        FileSearchingDone = TaskQueuePriorities.FileSearchingDone
    }
}
