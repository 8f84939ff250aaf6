using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.Views.FileSelect
{
	// Basic thumbnail list. Allows the Stylus to scroll the list horizontally.
	public partial class ThumbnailList : ThumbnailListBase
	{
		public ThumbnailList()
			: base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Suppresses the window bounce when a pan reaches the end of the list.
		/// </summary>
		private void Grid_ManipulationBoundaryFeedback(object sender, 
			ManipulationBoundaryFeedbackEventArgs e)
		{
			e.Handled = true;
		}
	}
}
