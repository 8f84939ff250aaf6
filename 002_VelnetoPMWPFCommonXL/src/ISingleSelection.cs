namespace Velneto.PM.WPF.CommonXL
{
    /// <summary>
    ///  Single selection interface
    /// </summary>
    public interface ISingleSelection
    {
        /// <summary>
        /// Gets the index of the selected.
        /// </summary>
        /// <value>
        /// The index of the selected.
        /// </value>
        int SelectedIndex { get; }

        /// <summary>
        /// Gets the selected item.
        /// </summary>
        /// <value>
        /// The selected item.
        /// </value>
        object SelectedItem { get; }
    }
}
