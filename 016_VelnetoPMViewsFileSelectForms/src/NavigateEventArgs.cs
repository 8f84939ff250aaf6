using System;
using System.Collections.ObjectModel;

namespace Velneto.PM.Views.FileSelect.Forms
{
    /// <summary>
    /// Event Arguments for a naviage event, passing selected files
    /// </summary>
    public class NavigateEventArgs : EventArgs
    {
        public NavigateEventArgs()
        {
            // The default is not cancelled.
            IsNavigateCanceled = false;
        }

        /// <summary>
        /// Get or sets to navigate to.
        /// </summary>
        public string NavigateTo { get; set; }
        /// <summary>
        /// Gets or sets whether or not the navigation has been canceled.
        /// </summary>
        public bool IsNavigateCanceled { get; set; }

        /// <summary>
        /// Set by the view just before navigation; null until then.
        /// </summary>
        public ReadOnlyCollection<IFile> SelectedFiles { get; set; }
    }
}
