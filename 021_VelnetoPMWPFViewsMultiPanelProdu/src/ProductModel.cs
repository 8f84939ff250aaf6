using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Velneto.RetailPlatform.MultiPanel;
using System.Windows;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.WPF.Views.MultiPanelProductCompositionXL
{
    /// <summary>
    /// This is base model class for product isteam.
    /// This is an event driven model
    /// that reports back events to subscribers.
    /// </summary>
    public class ProductModel : INotifyPropertyChanged
    {
		/// <summary>
		/// Only properties with explicit setters raise this event; PanelList, LayoutIndex and
		/// IMultiPanelProductInstance change silently, so bindings to them do not update after the
		/// first read.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

	
		#region **** Public APIs ****
		
		/// <summary>
		/// Gets or Sets select produc command.
		/// </summary>
		public System.Windows.Input.ICommand SelectProductCommand
		{
			get { return _selectProductCommand; }
			set
			{
				// Setters raise the change even when the new value equals the old one, so bound
				// views refresh on every assignment.
				_selectProductCommand = value;
				NotifyPropertyChanged("SelectProductCommand");
			}
		}

        /// <summary>
		/// Gets or Sets product image key.
		/// </summary>
		public string ImageKey
		{
			get { return _imageKey; }
			set
			{
				_imageKey = value;
				NotifyPropertyChanged("ImageKey");
			}
		}

     
		/// <summary>
		/// Defaults to the whole image in fractional units (x, y, width, height all 0 to 1), so a
		/// product with no crop set shows its full image.
		/// </summary>
		private Rect _layoutRoi = new Rect(0, 0, 1, 1);
        

		/// <summary>
		/// Getr or Sets product title.
		/// </summary>
		public string TextKey
		{
			get 
			{
                // A null key yields an empty title rather than null, so bound text never sees
                // null.
                string text = "";

                if(_textKey != null)
                {
                    // The stored value is a lookup key; the displayed title is resolved on every
                    // read, so the setter raises the change for the key and readers get the
                    // resolved text.
                    text = MediaSupport.Instance.GetMetricOrEnglishKey(_textKey);
                }
                
                return text;
			}
			set
			{
				_textKey = value;
				NotifyPropertyChanged("TextKey");
			}
		}

        /// <summary>
        /// Panel Layout can be used to draw crop image with defined panels.
        /// </summary>
        public Velneto.RetailPlatform.Gui.WPF.MultiPanelCropEditor.PrintPanelLayoutDescription PanelLayout
        {
            get
            {
                return _panelLayout;
            }
            set
            {
                _panelLayout = value;
                NotifyPropertyChanged("PanelLayout");
            }
        }
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the panel list from the PrintPanelLayoutDescription
		/// </summary>
		public List<IPanel> PanelList { get; set; }	
        
   
        /// <summary>
        /// Gets the displayed index of current layout
        /// </summary>
        public int LayoutIndex { get; set; }


		/// <summary>
		/// Gets Multi-panel product instance.
		/// </summary>
		public Velneto.PM.MIKEObjects.IMultiPanelProductInstance IMultiPanelProductInstance { get; set; }


		/// <summary>
		/// Gets or Sets - Layout Rectangle for Crop - This is a fraction, the range is 0-1,
		/// and previouslly referred to as xProp,yProp,wProp,hProp
		/// </summary>
		public System.Windows.Rect LayoutRoi 
		{
			get { return _layoutRoi; }
			set
			{
				_layoutRoi = value;
				NotifyPropertyChanged("LayoutRoi");
			}
		}

		/// <summary>
		/// Gets the text category used for the product title.
		/// </summary>
		public TextCategory TextCategory { get { return TextCategory.Panel; }}



		/// <summary>
		/// Getter setter for automation name
		/// </summary>
		public String AutomationName { get { return _automationName; } set
		{
			_automationName = value;
			NotifyPropertyChanged("AutomationName");
		} }


		#endregion
		#region DataMembers
		
		private System.Windows.Input.ICommand _selectProductCommand;
        private string _imageKey;
		private string _textKey;
		private string _automationName;
        private Velneto.RetailPlatform.Gui.WPF.MultiPanelCropEditor.PrintPanelLayoutDescription _panelLayout;
		#endregion
		#region Protected methods

		/// <summary>
		/// Notify the observers about property change
		/// </summary>
		/// <param name="propertyName">Name of the property that was changed.</param>
		protected void NotifyPropertyChanged(string propertyName)
		{
			// Copying the handler is skipped, so the check and the call read the event field
			// twice.
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
		
	}
}
