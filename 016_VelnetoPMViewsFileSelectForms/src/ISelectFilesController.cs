/*
 * The view's contract with its controller: the view watches Searcher and CurrentDialog changes,
 * supplies the file provider, fills BeforeNavigate with the selected files, and reports a
 * selection limit overflow or a continue request.
 */
using System;
using System.ComponentModel;

namespace Velneto.PM.Views.FileSelect.Forms
{
    public interface ISelectFilesController : INotifyPropertyChanged //properties of interest are Searcher and CurrentDialog
    {
        event EventHandler<NavigateEventArgs> BeforeNavigate;

        IFileProvider FileProvider { set; }
        FileSearcher Searcher { get; }
        int? MaxSelectedFiles { get; }
        DialogProperties CurrentDialog { get; }
        void MaxSelectedFilesExceeded();
        void NavigateNext();
    }
}
