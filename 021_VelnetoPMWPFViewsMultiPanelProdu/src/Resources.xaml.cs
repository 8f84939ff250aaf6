/*
 * Code-behind for a XAML resource dictionary: it loads the dictionary's markup and supplies a
 * touch handler that suppresses manipulation boundary feedback.
 */
using System.Windows;
using System.Windows.Input;

namespace Velneto.PM.WPF.Views.MultiPanelProductCompositionXL
{
	/// <summary>
	/// Resources Dictionary
	/// </summary>
    public partial class Resources 
    {
		#region Constructor

		/// <summary>
		/// Default Constructor
		/// </summary>
		public Resources()
        {
            InitializeComponent();
        }

		#endregion

		private void ManipulationBoundaryFeedback_Handler(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from shifting the window when a touch
            // manipulation runs past its boundary.
            e.Handled = true;
        }
    }
}
