/*
 * Selection view contract: it is given an IFileSearcher, holds a maximum count, exposes selected
 * files read-only, and raises two events.
 */
using System;
using System.Collections.ObjectModel;

namespace Velneto.PM.Views.FileSelect
{
    public interface IFileSelector : IViewLifecycle
    {
        event EventHandler MaxSelectedFilesExceeded;
        event EventHandler Continue;

        IFileSearcher FileSearcher { set; }
        int MaxSelectedFiles { get; set; }

        ReadOnlyCollection<IFile> SelectedFiles { get; }
    }
}
