using System.Linq;

using Velneto.PM.WPF.Models;

namespace Velneto.PM.WPF.Views.MultiPanelProductCompositionXL
{
    /// <summary>
    /// View State changed by MultiPanel
    /// </summary>
    /// <param name="newState">new view state</param>
    public delegate void ViewStateChangedHandler(FORM_STATE_VIEWS newState);

    /// <summary>
    /// Show popup message
    /// </summary>
    public delegate void ShowPopupHandler();

    /// <summary>
    /// Show a modal messagebox
    /// </summary>
    public delegate void ShowMessageBoxHandler(MessageBoxModel model);

    /// <summary>
    /// Change the title text
    /// </summary>
    /// <param name="key">key from localization file defining the tiutle text</param>
    public delegate void ChangeTitleText(string key);

    /// <summary>
    /// Raise an hanndler to to refresh the thumbnail viuew
    /// </summary>
    public delegate void RefreshThumbnailHandler();
}
