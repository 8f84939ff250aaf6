namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Interface for the form container as used by the BRALAREN. This will allow for hiding/exposing 
    /// the background image, as well as showing/hiding specific elements of the form container.
    /// </summary>
    public interface IBralarenFormContainer
    {
        /// <summary>
        /// Method that will show the background image.
        /// </summary>
        void ShowBackgroundImageBox();

        /// <summary>
        /// Method that will hide the background image.
        /// </summary>
        void HideBackgroundImageBox();

        /// <summary>
        /// Method that will configure the form container elements for the current platform.
        /// </summary>
        void ConfigureContainerGuiElements();
    }
}
