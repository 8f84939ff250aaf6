using Velneto.PM.WPF.Models;

namespace Velneto.PM.WPF.Views.MultiPanelProductCompositionXL
{
	#region FORM_STATE_VIEWS enum

	/// <summary>
	/// Enumeration for different UI forms
	/// </summary>
	public enum FORM_STATE_VIEWS
	{
		/// <summary>
		/// Passed to ViewStateChangedHandler when the multi-panel screen switches between these
		/// views.
		/// </summary>
		FolderView,
		ProductView,
		ProductEditsView,
		VideoExtractionView,
		ProductSelectionView
	}

	#endregion
}
