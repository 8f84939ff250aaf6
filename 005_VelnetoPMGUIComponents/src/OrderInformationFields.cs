using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.GUIComponents
{
	/// <summary>
	/// A self-contained control which displays order information.
	/// </summary>
	public partial class OrderInformationFields : KioskUserControlBase
	
	{


		/// <summary>
		/// Every control is created here, so each property setter below needs this to have run
		/// first.
		/// </summary>
		public OrderInformationFields()
		{

			// This call is required by the Windows.Forms Form Designer.		
			InitializeComponent();

		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components stays null unless the designer adds to it, hence the check.
				if (components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Properties

		/// <summary>
		/// Contains the text displayed in the OrderTotal field.
		/// </summary>
		[Description("Text in the Total Pictures field.")]
		public string OrderTotal
		{
			get {return _orderTotal;}
			set {
				_orderTotal = value;
				fieldOrderTotal.Text = _orderTotal;
			}
			
		}
		/// <summary>
		/// Starts empty, so the getter returns "" until a value is set, even though the field
		/// control keeps whatever text it was created with.
		/// </summary>
		private string _orderTotal = "";

		/// <summary>
		/// Contains a value that determines whether the OrderTotal field is visible on the screen or not.
		/// </summary>
		[Description("Whether the Order Total field is visible or not.")]
		public bool OrderTotalVisible
		{
			get {return _orderTotalVisible;}
			set {
				_orderTotalVisible = value;
				fieldOrderTotal.Visible = _orderTotalVisible;
				labelOrderTotal.Visible = _orderTotalVisible;
			}
			
		}
		/// <summary>
		/// Starts true because the designer leaves these controls visible. The getter reports this
		/// field, not the controls' own Visible state.
		/// </summary>
		private bool _orderTotalVisible = true;

		/// <summary>
		/// Contains the text displayed in the Total Picture field.
		/// </summary>
		[Description("Text to display in the Total Pictures field.")]
		public string TotalPictures
		{
			get {return _totalPictures;}
			set {
				_totalPictures = value;
				fieldTotalPictures.Text = _totalPictures;
			}
			
		}
		private string _totalPictures = "";

		/// <summary>
		/// Contains a value that determines whether the TotalPictures field is visible on the screen or not.
		/// </summary>
		[Description("Whether the Total Pictures field is visible or not.")]
		public bool TotalPicturesVisible
		{
			get {return _totalPicturesVisible;}
			set {
				_totalPicturesVisible = value;
				fieldTotalPictures.Visible = _totalPicturesVisible;
				labelTotalPictures.Visible = _totalPicturesVisible;
			}
			
		}
		private bool _totalPicturesVisible = true;

		/// <summary>
		/// Contains the text displayed in the Prints Ordered field.
		/// </summary>
		[Description("Text to display in the Prints Ordered field.")]
		public string PrintsOrdered
		{
			get {return _printsOrdered;}
			set {
				_printsOrdered = value;
				fieldPrintsOrdered.Text = _printsOrdered;
			}
			
		}
		private string _printsOrdered = "";

		/// <summary>
		/// Contains a value that determines whether the PrintsOrdered field is visible on the screen or not.
		/// </summary>
		[Description("Whether the Prints Ordered field is visible or not.")]
		public bool PrintsOrderedVisible
		{
			get {return _printsOrderedVisible;}
			set {
				_printsOrderedVisible = value;
				fieldPrintsOrdered.Visible = _printsOrderedVisible;
				labelPrintsOrdered.Visible = _printsOrderedVisible;
			}
			
		}
		private bool _printsOrderedVisible = true;

		/// <summary>
		/// Contains the text displayed in the Prints Remaining field.
		/// </summary>
		public string PrintsRemaining
		{
			get {return _printsRemaining;}
			set {
				_printsRemaining = value;
				fieldPrintsRemaining.Text = _printsRemaining;
			}
			
		}
		private string _printsRemaining = "";

		/// <summary>
		/// Contains a value that determines whether the PrintsRemaining field is visible on the screen or not.
		/// </summary>
		public bool PrintsRemainingVisible
		{
			get {return _printsRemainingVisible;}
			set {
				_printsRemainingVisible = value;
				fieldPrintsRemaining.Visible = _printsRemainingVisible;
				labelPrintsRemaining.Visible = _printsRemainingVisible;
				// The Prints Remaining pair sits in the lower-left cell (label at 0,58, field at
				// 20,94), so Total Pictures moves to the lower-right cell to make room. This
				// happens only when the value is true; setting it false hides the pair but leaves
				// Total Pictures where it is.
				if(_printsRemainingVisible)
				{
					this.fieldTotalPictures.Location = new Point(158,94);
					this.labelTotalPictures.Location = new Point(138,58);
				}
			}
			
		}
		/// <summary>
		/// Starts false to match the designer, which creates both Prints Remaining controls hidden.
		/// </summary>
		private bool _printsRemainingVisible = false;
		/// <summary>
		/// Contains the text displayed in the MaxSelectable field.
		/// </summary>
		public string MaxSelectable
		{
			get {return _maxSelectable;}
			set {
				_maxSelectable = value;
				fieldMaxSelectable.Text = _maxSelectable;
			}
			
		}
		private string _maxSelectable = "";

		/// <summary>
		/// Contains the text database key of the MaxSelectable label.
		/// </summary>
		public string MaxSelectableLabelKey
		{
			// Reads and writes the label's TextDatabaseKey directly, so there is no separate
			// backing field to keep in step.
			get {return labelMaxSelectable.TextDatabaseKey;}
			set {
				labelMaxSelectable.TextDatabaseKey = value;
			}
			
		}
		/// <summary>
		/// Contains a value that determines whether the MaxSelectable field is visible on the screen or not.
		/// </summary>
		public bool MaxSelectableVisible
		{
			get {return _maxSelectableVisible;}
			set {
				_maxSelectableVisible = value;
				fieldMaxSelectable.Visible = _maxSelectableVisible;
				labelMaxSelectable.Visible = _maxSelectableVisible;
				// Max Selectable takes the upper-left cell (label at 0,0, field at 20,36) where
				// Prints Ordered starts, so Prints Ordered moves to the lower-right cell. This
				// happens only when the value is true; setting it false does not move it back.
				if(_maxSelectableVisible)
				{
					fieldPrintsOrdered.Location = new Point(158,94);
					labelPrintsOrdered.Location = new Point(138,58);
				}
			}
			
		}
		/// <summary>
		/// Starts false to match the designer, which creates both Max Selectable controls hidden.
		/// </summary>
		private bool _maxSelectableVisible = false;
		/// <summary>
		/// Replaces the label's DatabaseKey only. The designer sets TextDatabaseKey to the same
		/// key, and this setter leaves that one unchanged.
		/// </summary>
		public string setPrintsOrderedLabel
		{
			get {return labelPrintsOrdered.DatabaseKey;}
			set 
			{
				labelPrintsOrdered.DatabaseKey = value;
			}
		}
		public string setTotalPicturesLabel
		{
			get {return labelTotalPictures.DatabaseKey;}
			set 
			{
				labelTotalPictures.DatabaseKey = value;
			}
		}

		#endregion



	}


}
