namespace Velneto.PM.GUIComponents
{
    #region IButtonPlatform interface
    /// <summary>
    /// Interface defining a session value indicating if a client should be using a wide button platform
    /// layout.
    /// </summary>
    public interface IButtonPlatform
    {
        /// <summary>
        /// True when this session should always use the wide button platform layout.
        /// </summary>
        bool AlwaysUseWideButtonPlatform { get; }
    }
    #endregion
}
