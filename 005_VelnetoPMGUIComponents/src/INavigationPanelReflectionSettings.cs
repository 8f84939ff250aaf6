namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Interface for sessions to implement so that settings are available to
    /// various tasks regarding hooks of the NavigationPanel in CMS20/30.
    /// </summary>
    public interface INavigationPanelReflectionSettings
    {
        /// <summary>
        /// Keystring setting repesenting the label of the Action widget.
        /// </summary>
        string ActionReflectionKey { get; }

        /// <summary>
        /// Keystring settting representing the label of the Previous widget.
        /// </summary>
        string PreviousReflectionKey { get; }

        /// <summary>
        /// Keystring settting representing the label of the StartOver widget.
        /// </summary>
        string StartOverReflectionKey { get; }
    }
}
