using System.Windows.Input;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// The commands of the tab panels' touches, handled by TabPanelBase's On... methods.
    /// </summary>
    public static class FileSelectCommands
    {
        public static readonly RoutedCommand SelectTab = new RoutedCommand("SelectTab", typeof(FileSelectCommands));
        public static readonly RoutedCommand TouchThumbnail = new RoutedCommand("TouchThumbnail", typeof(FileSelectCommands));
        public static readonly RoutedCommand TouchFileThumbnail = new RoutedCommand("TouchFileThumbnail", typeof(FileSelectCommands));
        public static readonly RoutedCommand ClearAllSelected = new RoutedCommand("ClearAllSelected", typeof(FileSelectCommands));
    }
}
