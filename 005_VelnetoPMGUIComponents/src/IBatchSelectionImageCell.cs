using System;
using System.ComponentModel;
using System.Drawing;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Exposes the interface members one should use to display an image cell to
    /// the user on the CMS04 page (Image Selection in Batches).
    /// </summary>
    public interface IBatchSelectionImageCell
    {
        #region EditsButtonDatabaseKey

        /// <summary>
        /// Sets the ImageButton's DatabaseKey to value.
        /// </summary>
        string EditsButtonDatabaseKey { set; }
        #endregion

        #region EditsButtonLabelDatabaseKey

        /// <summary>
        /// Sets the transparentLabelClicks's DatabaseKey to value.
        /// </summary>
        string EditsButtonLabelDatabaseKey { set; }
        #endregion

        #region ToggleMode

        /// <summary>
        /// Sets the button behavior to toggle.
        /// </summary>
        bool ToggleMode { set; }
        #endregion

        #region Expanded
        /// <summary>
        /// Returns true if the ImageCell is in expanded state.
        /// </summary>
        bool Expanded { get; set; }
        #endregion

        #region PleaseWaitVisible
        /// <summary>
        /// Sets the transparentLabelPleaseWait to value.
        /// </summary>
        bool PleaseWaitVisible { set; }
        #endregion

        #region Selectable
        /// <summary>
        /// Gets or sets whether an ImageCell is Selectable (i.e. its image can
        /// be clicked on to select it).
        /// </summary>
        bool Selectable { get; set; }
        #endregion

        #region UseAlternateProductText
        /// <summary>
        /// Denotes that AlternateProductText should be displayed instead of the image size in the transparentLabelProduct.
        /// </summary>
        bool UseAlternateProductText { get; set; }
        #endregion

        #region CellIndex

        /// <summary>
        /// Gets or sets the CellIndex.
        /// </summary>
        int CellIndex { get; set; }
        #endregion

        #region Visible

        /// <summary>
        /// Sets the control to be visible or not.
        /// </summary>
        bool Visible { get; set; }
        #endregion

        #region Quantity

        /// <summary>
        /// Gets or sets the the numeric text label to the value.
        /// </summary>
        int Quantity { get; set; }
        #endregion

        #region AlternateProductText
        /// <summary>
        /// Gets or sets the alternate product text (used for video).
        /// </summary>
        string AlternateProductText { get; set; }
        #endregion

        #region ProductInfo
        /// <summary>
        /// Sets the product name information, i.e. Wallet 3 Maximum.
        /// </summary>
        string ProductInfo { set; }
        #endregion

        #region Filename
        /// <summary>
        /// Sets the filename of the image the cell is displaying.
        /// </summary>
        [Obsolete("Please format a string for display and use the Title property in IBatchSelectionImageCell4.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string Filename { set; }
        #endregion

        #region ImageID
        /// <summary>
        /// Sets the ImageID that should be shown.
        /// </summary>
        string ImageID { set; }
        #endregion

        #region PictureVisible
        /// <summary>
        /// Gets the visibility of the Picture panel.
        /// </summary>
        bool PictureVisible { get; set;}
        #endregion

        #region Update

        /// <summary>
        /// Updates the control's visual attributes in place of its properties
        /// (i.e. BackColor, Width, Height, etc.) in case not all of them have
        /// changed.
        /// </summary>
        void Update();

        #endregion

        #region Picture

        /// <summary>
        /// Sets the picture to be displayed in the image cell.
        /// </summary>
        Image Picture { set; }
        #endregion

        #region WarningVisible
        /// <summary>
        /// Sets the visibility of the warning symbol.
        /// </summary>
        bool WarningVisible { set; }
        #endregion

        #region MaximumQuantity
        /// <summary>
        /// Sets the Maximum Quantity.
        /// </summary>
        int MaximumQuantity { set; }
        #endregion

        #region EditsButtonVisible
        /// <summary>
        /// Sets the EditsButton visibility.  Calling this will also update visibility on the EditsButtonLabel.
        /// </summary>
        bool EditsButtonVisible { set; }
        #endregion

        #region QuantityControlsVisible
        /// <summary>
        /// Sets the QuantityControls visibility.
        /// </summary>
        bool QuantityControlsVisible { set; }
        #endregion

        #region MinimizedSelection
        /// <summary>
        /// True to display the minimized selected icon when selected.
        /// </summary>
        bool MinimizedSelection { set; get; }
        #endregion

        #region EditsButtonClicked Event Handler
        /// <summary>
        /// This event occurs whenever the edits button is clicked on
        /// the control.  This will activate the event on both the image and its label.
        /// </summary>
        event EventHandler EditsButtonClicked;
        #endregion

        #region QuantityChanged Event Handler
        /// <summary>
        /// This event occurs whenever there is a change in quantity.
        /// </summary>
        event EventHandler QuantityChanged;
        #endregion

        #region ImageCellTouched Event Handler
        /// <summary>
        /// This event occurs whenever the control is touched on the control.
        /// This will activate the event on the image.
        /// </summary>
        event EventHandler ImageCellTouched;
        #endregion
        
        #region RotateButtonClicked Event Handler
        /// <summary>
        /// This event occurs whenever the rotate button is clicked on the control.
        /// </summary>
        event EventHandler RotateButtonClicked;
        #endregion

    }

    /// <summary>
    /// Exposes the additional properties to an image cell
    /// </summary>
    public interface IBatchSelectionImageCell2 : IBatchSelectionImageCell
    {
        #region ShowFrame
        /// <summary>
        /// Gets or sets whether the ImageCell should draw it's frame.
        /// </summary>
        bool ShowFrame { get; set;}
        #endregion
    }

    #region Video
    /// <summary>
    /// ImageCell interface for Video.
    /// </summary>
    public interface IBatchSelectionImageCell3 : IBatchSelectionImageCell2
    {
        #region VideoTime
        /// <summary>
        /// Gets or sets the clip time as a display string
        /// </summary>
        string VideoTime { get; set;}
        #endregion

        #region VideoMode
        /// <summary>
        /// Sets the ImageCell to appear in Video Mode
        /// </summary>
        bool VideoMode { get; set;}
        #endregion

        #region VideoSelectable
        /// <summary>
        /// Gets or sets whether the Video Area is selectable.
        /// </summary>
        bool VideoSelectable { get; set;}
        #endregion

        #region ExtractVideoButtonClicked Event Handler
        /// <summary>
        /// A client subscribes to this event when it needs to know if the extract video 
        /// was clicked.
        /// </summary>
        event EventHandler ExtractVideoButtonClicked;
        #endregion

        #region ShowProductLabel
        /// <summary>
        /// Determines if this label gets displayed.
        /// </summary>
        bool ShowProductLabel {get;set;}
        #endregion

        #region ShowVideoTimeLabel
        /// <summary>
        /// Determines if this label gets displayed.
        /// </summary>
        bool ShowVideoTimeLabel { get; set; }
        #endregion

        #region ShowVideoGlyph
        /// <summary>
        /// Determines if this icon gets displayed.
        /// </summary>
        bool ShowVideoGlyph { get; set; }
        #endregion
    }
    #endregion

    #region IBatchSelectionImageCell4 interface
    /// <summary>
    /// ImageCell interface that splits apart Filename into semantically
    /// meaningful pieces.
    /// </summary>
    public interface IBatchSelectionImageCell4
    {
        #region property Title

        /// <summary>
        /// Formatted string containing the image title.
        /// </summary>
        string Title { set; get; }

        #endregion
    }
    #endregion

    #region IBatchSelectionImageCell5 interface
    /// <summary>
    /// ImageCell interface that adds quantity properties.
    /// </summary>
    public interface IBatchSelectionImageCell5
    {
        /// <summary>
        /// Starting quantity for the cell, apart from the Quantity property of the base cell
        /// interface.
        /// </summary>
        int InitialQuantity { set; get; }
        /// <summary>
        /// Step by which the quantity is raised.
        /// </summary>
        int IncrementQuantity { set; get; }
    }
    #endregion
}
