/*
 * Code-behind for a WPF kiosk view that switches between folder, product, product-edit,
 * video-extraction and product-selection layouts, and animates a crop viewer between a compact
 * size and an expanded size. KioskViewActivated gives the two popups their controllers and
 * subscribes to the view model's events, and KioskViewRemoved hides the popups and unsubscribes.
 * View-model events drive the screen: state changes are moved onto the layout root's dispatcher
 * and mapped to visual states and title keys, thumbnail refreshes reload the scroller, and message
 * boxes are queued at background priority. Selections in the product and thumbnail lists are
 * pushed into the view model, and a non-selectable pick is reverted to the last valid thumbnail.
 * Size limits are computed from the container once it has loaded; the collapse button toggles
 * between the sizes, while Previous only shrinks.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Velneto.RetailPlatform.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Velneto.PM.WPF.Models;
using Velneto.PM.GUIComponents;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.RetailPlatform.Logging;

namespace Velneto.PM.WPF.Views.MultiPanelProductCompositionXL
{
    /// <summary>
    /// Interaction logic for MultiPanelProductCompositionContainer.xaml
    /// </summary>
    public partial class MultiPanelProductCompositionContainer : UserControl
    {
        /// <summary>
        /// Raised by OnViewStateChanged with a resource-style key string, such as
        /// "MultiPanelProductXL.FolderViewTitle", rather than display text.
        /// </summary>
        public delegate void ChangeTitleText(string text);
        public event ChangeTitleText ChangeTitleTextEvent;

        /// <summary>
        /// Registered as a dependency property so that BeginAnimation can drive it. It holds 0.0
        /// until SetupWindowAnimations assigns the compact row height.
        /// </summary>
        public static readonly DependencyProperty TopGridHeightProperty =
                DependencyProperty.Register("TopGridHeight", typeof(double),
                typeof(MultiPanelProductCompositionContainer), new UIPropertyMetadata(0.0));

        /// <summary>
        /// Animated between MinCropViewerWidth and MaxCropViewerWidth by the grow and shrink
        /// methods.
        /// </summary>
        public static readonly DependencyProperty CropViewerWidthProperty =
              DependencyProperty.Register("CropViewerWidth", typeof(double),
              typeof(MultiPanelProductCompositionContainer), new UIPropertyMetadata(0.0));

        /// <summary>
        /// Animated between the two multi-crop heights, which are 20 units less than the top row
        /// limits.
        /// </summary>
        public static readonly DependencyProperty CropHeightProperty =
                DependencyProperty.Register("CropHeight", typeof(double),
                typeof(MultiPanelProductCompositionContainer), new UIPropertyMetadata(0.0));

        /// <summary>
        /// Animated between the two multi-preview heights, which are 200 units less than the top
        /// row limits.
        /// </summary>
        public static readonly DependencyProperty PreviewHeightProperty =
                DependencyProperty.Register("PreviewHeight", typeof(double),
                typeof(MultiPanelProductCompositionContainer), new UIPropertyMetadata(0.0));

        /// <summary>
        /// The expanded crop viewer takes half of the container's width, and the compact one takes
        /// 40 percent of it.
        /// </summary>
        private const double MAX_CROP_VIEWER_WIDTH_PERCENT_OF_WINDOW = 1.0 / 2.0;
        private const double MIN_CROP_VIEWER_WIDTH_PERCENT_OF_WINDOW = 0.4;

        /// <summary>
        /// Fractions of the container's height used for the top row. Expanded uses the full height
        /// and compact uses 59 percent of it.
        /// </summary>
        private const double MAX_VIEWER_HEIGHT_GROW = 1;
        private const double MIN_VIEWER_HEIGHT_GROW = 0.59;

        /// <summary>
        /// Length in seconds of each of the four size animations, so they all finish together.
        /// </summary>
        private const double GRID_ANIMATE_DURATION = 0.8;

        #region MemberVars

        /// <summary>
        /// Used mainly to record failures, such as exceptions from the Previous handler and visual
        /// state changes that fail.
        /// </summary>
        protected LoggingHelper _logger;
        private FormMultiPanelProductCompositionXL.IController _viewModel;
        /// <summary>
        /// True after Grow_CropViewer and false after Shrink_CropViewer. It starts false, so the
        /// first click on the collapse button grows the viewer.
        /// </summary>
        private bool _viewerExpanded;

        // Animations
        DoubleAnimation _topRowHeightAnimation;
        /// <summary>
        /// Built once in SetupWindowAnimations and reused; only From and To change between grow and
        /// shrink.
        /// </summary>
        DoubleAnimation _cropViewerWidthAnimation;
        DoubleAnimation _cropHeightAnimation;
        DoubleAnimation _previewHeightAnimation;

        // Calculated Heights
        private double _maxMultiCropHeight;
        /// <summary>
        /// Computed once on load from the container's size. They are not recomputed if the
        /// container is resized later.
        /// </summary>
        private double _minMultiCropHeight;
        private double _maxMultiPreviewHeight;
        private double _minMultiPreviewHeight;

        /// <summary>
        /// The two strokes of the collapse button's chevron. Their points are moved in place each
        /// time the viewer grows or shrinks.
        /// </summary>
        private LineGeometry _lineOne = new LineGeometry();
        private LineGeometry _lineTwo = new LineGeometry();
        private GeometryGroup _arrow = new GeometryGroup();

        #endregion


        #region Constructors

        public MultiPanelProductCompositionContainer()
        {
            // InitializeComponent must run first, because the named XAML elements used by every
            // other member are created here.
            InitializeComponent();
            _logger = new LoggingHelper("MultiPanelProductCompositionContainer");
        }

        #endregion

        #region PreviousHandler
        /// <summary>
        /// Optional hook that HandlePrevious_Click calls. When it is null, the click only shrinks
        /// the viewer.
        /// </summary>
        public IKioskPreviousHandler PreviousHandler { get; set; }

        /// <summary>
        /// Forwards the click to PreviousHandler, then returns the viewer to its compact size if it
        /// is expanded. Any exception is logged and not rethrown, so the click never escapes into
        /// the UI.
        /// </summary>
        private void HandlePrevious_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PreviousHandler != null)
                {
                    PreviousHandler.HandlePrevious();
                }

                if (_viewerExpanded)
                {
                    Shrink_CropViewer();
                }
            }
            catch (Exception error)
            {
                _logger.LogErr("Exception in HandlePrevious_Click(): {0}", error.ToString());
            }
        }
        #endregion PreviousHandler

        #region Properties

        /// <summary>
        /// Casts DataContext on first read and caches the result. A later change to DataContext is
        /// not picked up, while a null result is read again on the next call.
        /// </summary>
        public FormMultiPanelProductCompositionXL.IController ViewModel
        {
            get
            {
                if (null == _viewModel)
                {
                    _viewModel = (FormMultiPanelProductCompositionXL.IController)this.DataContext;
                }

                return _viewModel;
            }
        }

        #endregion

        #region Kiosk View Activation/Removal

        /// <summary>
        /// The popups get their controllers before the event handlers are attached, so a popup
        /// request raised right after activation finds its data in place. Every call adds the
        /// handlers again, so each activation should be paired with KioskViewRemoved.
        /// </summary>
        public void KioskViewActivated()
        {
            _colorEffectsPopup.DataContext = ViewModel.ColorEffectsPopupController;
            _moreEditsPopup.DataContext = ViewModel.MoreEditsPopupController;
            AttachToViewModelEvents();
        }

        /// <summary>
        /// Hides the popups before unsubscribing, so no popup stays open after its view has gone.
        /// </summary>
        public void KioskViewRemoved()
        {
            HideAllPopups();

            DetachFromViewModelEvents();
        }

        #endregion

        #region Event Attach/Detach

        /// <summary>
        /// Subscribes to five events: two popup show requests, view state changes, thumbnail
        /// refreshes and message box requests. With no view model, it only logs an error.
        /// </summary>
        private void AttachToViewModelEvents()
        {
            if (ViewModel != null)
            {
                _logger.LogInfo("Attaching to view model events.");

                ViewModel.MoreEditsPopupController.ShowPopupRequested += OnShowMoreEditsPopup;
                ViewModel.ColorEffectsPopupController.ShowPopupRequested += OnShowColorEffectsPopup;

                ViewModel.ShowViewStateChanged += OnViewStateChanged;
                ViewModel.RefreshThumbnails += OnRefreshThumbnails;
                ViewModel.ShowMessageBox += OnShowMessageBox;
            }
            else
            {
                _logger.LogErr("ViewModel is NULL!!! Can't attach to events!");
            }
        }

        /// <summary>
        /// Removes exactly the handlers that AttachToViewModelEvents added. With no view model, it
        /// does nothing.
        /// </summary>
        private void DetachFromViewModelEvents()
        {
            if (ViewModel != null)
            {
                ViewModel.MoreEditsPopupController.ShowPopupRequested -= OnShowMoreEditsPopup;
                ViewModel.ColorEffectsPopupController.ShowPopupRequested -= OnShowColorEffectsPopup;

                ViewModel.ShowViewStateChanged -= OnViewStateChanged;
                ViewModel.RefreshThumbnails -= OnRefreshThumbnails;
                ViewModel.ShowMessageBox -= OnShowMessageBox;
            }
        }

        #endregion

        #region PopupHelpers

        private void HideAllPopups()
        {
            _moreEditsPopup.Hide();
            _colorEffectsPopup.Hide();
        }

        #endregion

        /// <summary>
        /// Sets a flag on the view model to record that the media was removed.
        /// </summary>
        public void MediaRemoved()
        {
            ViewModel.MediaRemoved = true;
        }

        #region User Control Event Handlers
        /// <summary>
        /// Stores the clicked element as PopupAnchor before running the command. If the command
        /// raises a popup request, OnShowMoreEditsPopup or OnShowColorEffectsPopup then places the
        /// popup at that element. The element's DataContext must be a ContentItem.
        /// </summary>
        private void EditButtonItem_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            if (null != fe)
            {
                // store the "Edits variable for the anchor for the popup
                object dataitem = fe.DataContext;
                PopupAnchor = fe;

                // use the object to invoke the command
                InvokeSpecificEditCommand(((ContentItem)dataitem).Command);
            }
        }

        /// <summary>
        /// Does nothing for a null command, and runs the command only when CanExecute returns true.
        /// The command object itself is passed as the parameter to both calls.
        /// </summary>
        protected void InvokeSpecificEditCommand(ICommand cmd)
        {
            if (null != cmd)
            {
                if (cmd.CanExecute(cmd))
                {
                    cmd.Execute(cmd);
                }
            }
        }


        /// <summary>
        /// The last product or video thumbnail that was selected. It is restored when a
        /// non-selectable item is picked, and cleared when a folder is opened.
        /// </summary>
        TnItem LastSelectedItem { get; set; }
        /// <summary>
        /// Serves both the product list and the thumbnail list. A product pick runs the product's
        /// own select command. A thumbnail pick sets the view model's selection and state. An empty
        /// pick, such as the one caused by setting SelectedIndex to -1, restores the thumbnail
        /// selection from the view model's TnSelectedIndex.
        /// </summary>
        private void Scroller_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // if the product scroller trigged it, 
                if (e.AddedItems[0] is ProductModel)
                {
                    // Not an else branch: the TnItem test below runs as well, and it is false for
                    // a ProductModel.
                    ProductModel product = e.AddedItems[0] as ProductModel;
                    product.SelectProductCommand.Execute(product);
                }
                // Otherwise it came from the thumbnails scroller
                if (e.AddedItems[0] is TnItem)
                {
                    TnItem tnItem = e.AddedItems[0] as TnItem;

                    ListBox scroller = sender as ListBox;
                    if (null != tnItem && tnItem.Selectable)
                    {
                        // When a thumbnail is selected
                        // Product view (video is not a product)
                        if (e.AddedItems[0] is TnProduct)
                        {
                            // A product thumbnail opens the product edits view and becomes the
                            // item to restore later.
                            ViewModel.SelectedThumbNailItem = tnItem;
                            ViewModel.StateView = FORM_STATE_VIEWS.ProductEditsView;
                            LastSelectedItem = tnItem;
                            _thumbnailScroller.ScrollIntoView(_thumbnailScroller.SelectedItem);
                        }
                        // Video extraction view
                        else if (e.AddedItems[0] is TnVideo)
                        {
                            // A video thumbnail opens the video extraction view and becomes the
                            // item to restore later.
                            ViewModel.SelectedThumbNailItem = tnItem;
                            ViewModel.StateView = FORM_STATE_VIEWS.VideoExtractionView;
                            LastSelectedItem = tnItem;
                            _thumbnailScroller.ScrollIntoView(_thumbnailScroller.SelectedItem);
                        }
                        // Reset the folder scroller and thumbnail views
                        else if (e.AddedItems[0] is TnFolder)
                        {
                            // Passes the folder's list position to the view model, then clears the
                            // list selection. Clearing it raises this handler again with no added
                            // items, and that run reselects from TnSelectedIndex.
                            ViewModel.SelectedFolderIndex = (sender as ListBox).SelectedIndex;
                            scroller.SelectedIndex = -1;
                            LastSelectedItem = null;
                        }
                    }
                    else
                    {
                        // A non-selectable thumbnail is undone: the previous valid item is
                        // reselected by its Index, or the list is cleared when there is none.
                        if (null != LastSelectedItem)
                        {
                            ViewModel.SelectedThumbNailItem = LastSelectedItem;
                            scroller.SelectedIndex = LastSelectedItem.Index;
                        }
                        else
                        {
                            scroller.SelectedIndex = -1;
                        }
                    }
                }
            }

            // If there is no selectedItem (like after setting the selectedIndex=-1, 
            // then restore the selection to whatever is in the view model to maintain our selection cache
            else if (e.AddedItems.Count == 0)
            {
                // Only the list named "_thumbnailScroller" is restored here; an empty pick in the
                // product list is left as it is.
                ListBox scroller = sender as ListBox;

                if (scroller.Name.Equals("_thumbnailScroller"))
                {
                    // TnSelectedIndex must fall within 0 to Items.Count - 1. With 5 items, index 4
                    // is reselected and scrolled to, while -1 or 5 only scrolls to the first item.
                    if (ViewModel.TnSelectedIndex > -1 && null != _thumbnailScroller && 
                        ViewModel.TnSelectedIndex < _thumbnailScroller.Items.Count)
                    {
                        _thumbnailScroller.SelectedItem = _thumbnailScroller.Items[ViewModel.TnSelectedIndex];
                        _thumbnailScroller.ScrollIntoView(_thumbnailScroller.SelectedItem);
                    }
                    else if ((null != _thumbnailScroller) && (0 < _thumbnailScroller.Items.Count))
                    {
                        // if no selection, the scroll to the beginning
                        _thumbnailScroller.ScrollIntoView(_thumbnailScroller.Items[0]);
                    }
                }
            }

            // Stops the routed SelectionChanged event from reaching ancestor elements.
            e.Handled = true;
        }


        /// <summary>
        /// Size limits depend on the container's actual size, which is known only after layout. For
        /// that reason SetupWindowAnimations runs on load and not in the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetupWindowAnimations();
        }
        #endregion User Control Event Handlers

        /// <summary>
        /// Derives every size limit from the container, starts compact, and builds the four
        /// animations. For a container 1000 high and 1600 wide: top row 590 to 1000, crop width 640
        /// to 800, crop height 570 to 980, preview height 390 to 800. Grow_CropViewer and
        /// Shrink_CropViewer depend on the animations built here.
        /// </summary>
        private void SetupWindowAnimations()
        {
            MinTopRowHeight = _container.ActualHeight * MIN_VIEWER_HEIGHT_GROW;
            MaxTopRowHeight = _container.ActualHeight * MAX_VIEWER_HEIGHT_GROW;
            MinCropViewerWidth = _container.ActualWidth * MIN_CROP_VIEWER_WIDTH_PERCENT_OF_WINDOW;
            MaxCropViewerWidth = _container.ActualWidth * MAX_CROP_VIEWER_WIDTH_PERCENT_OF_WINDOW;
            _maxMultiCropHeight = MaxTopRowHeight - 20;
            _minMultiCropHeight = MinTopRowHeight - 20;
            _maxMultiPreviewHeight = MaxTopRowHeight - 200;
            _minMultiPreviewHeight = MinTopRowHeight - 200;

            TopGridHeight = MinTopRowHeight;
            CropViewerWidth = MinCropViewerWidth;
            CropHeight = _minMultiCropHeight;
            PreviewHeight = _minMultiPreviewHeight;

            // All four animations share the same quintic ease-out and duration, so the viewer's
            // width and heights move together.
            _topRowHeightAnimation = new DoubleAnimation();
            _topRowHeightAnimation.EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseOut };
            _topRowHeightAnimation.Duration = TimeSpan.FromSeconds(GRID_ANIMATE_DURATION);

            _cropViewerWidthAnimation = new DoubleAnimation();
            _cropViewerWidthAnimation.EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseOut };
            _cropViewerWidthAnimation.Duration = TimeSpan.FromSeconds(GRID_ANIMATE_DURATION);

            _cropHeightAnimation = new DoubleAnimation();
            _cropHeightAnimation.EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseOut };
            _cropHeightAnimation.Duration = TimeSpan.FromSeconds(GRID_ANIMATE_DURATION);

            _previewHeightAnimation = new DoubleAnimation();
            _previewHeightAnimation.EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseOut };
            _previewHeightAnimation.Duration = TimeSpan.FromSeconds(GRID_ANIMATE_DURATION);
        }

        /// <summary>
        /// The top row and crop width start from their current actual sizes, so clicking during an
        /// animation carries on from where the layout is. The crop and preview heights always start
        /// from their compact values. The button is then set to an upward chevron with the
        /// show-tray text.
        /// </summary>
        private void Grow_CropViewer()
        {
            _topRowHeightAnimation.From = _layoutRoot.RowDefinitions[0].ActualHeight;
            _topRowHeightAnimation.To = MaxTopRowHeight;
            _cropViewerWidthAnimation.From = _topGrid.ColumnDefinitions[1].ActualWidth;
            _cropViewerWidthAnimation.To = MaxCropViewerWidth;
            _cropHeightAnimation.From = _minMultiCropHeight;
            _cropHeightAnimation.To = _maxMultiCropHeight;
            _previewHeightAnimation.From = _minMultiPreviewHeight;
            _previewHeightAnimation.To = _maxMultiPreviewHeight;

            // By default, DoubleAnimation holds its end value, so each property keeps the expanded
            // size until the next animation replaces it.
            this.BeginAnimation(TopGridHeightProperty, _topRowHeightAnimation);
            this.BeginAnimation(CropViewerWidthProperty, _cropViewerWidthAnimation);
            this.BeginAnimation(CropHeightProperty, _cropHeightAnimation);
            this.BeginAnimation(PreviewHeightProperty, _previewHeightAnimation);

            // The lines span a unit box with y growing downward. They meet near the top center,
            // which draws an upward-pointing chevron.
            _lineOne.StartPoint = new System.Windows.Point(1, 1);
            _lineOne.EndPoint = new System.Windows.Point(.45, 0);
            _lineTwo.StartPoint = new System.Windows.Point(.55, 0);
            _lineTwo.EndPoint = new System.Windows.Point(0, 1);
            _arrow = new GeometryGroup();
            _arrow.Children.Add(_lineOne);
            _arrow.Children.Add(_lineTwo);

            _collapseGridButton.TextKey = "MultiPanelProductXL.ShowTray";
            _collapseGridButton.PathData = _arrow;
            _viewerExpanded = true;
        }

        /// <summary>
        /// Mirrors Grow_CropViewer back toward the compact limits. The crop and preview heights
        /// always start from their expanded values, and the button shows a downward chevron with
        /// the hide-tray text.
        /// </summary>
        private void Shrink_CropViewer()
        {
            _topRowHeightAnimation.From = _layoutRoot.RowDefinitions[0].ActualHeight;
            _topRowHeightAnimation.To = MinTopRowHeight;
            _cropViewerWidthAnimation.From = _topGrid.ColumnDefinitions[1].ActualWidth;
            _cropViewerWidthAnimation.To = MinCropViewerWidth;
            _cropHeightAnimation.From = _maxMultiCropHeight;
            _cropHeightAnimation.To = _minMultiCropHeight;
            _previewHeightAnimation.From = _maxMultiPreviewHeight;
            _previewHeightAnimation.To = _minMultiPreviewHeight;

            this.BeginAnimation(TopGridHeightProperty, _topRowHeightAnimation);
            this.BeginAnimation(CropViewerWidthProperty, _cropViewerWidthAnimation);
            this.BeginAnimation(CropHeightProperty, _cropHeightAnimation);
            this.BeginAnimation(PreviewHeightProperty, _previewHeightAnimation);

            // The lines meet near the bottom center of the unit box, which draws a
            // downward-pointing chevron.
            _lineOne.StartPoint = new System.Windows.Point(0, 0);
            _lineOne.EndPoint = new System.Windows.Point(.55, 1);
            _lineTwo.StartPoint = new System.Windows.Point(.45, 1);
            _lineTwo.EndPoint = new System.Windows.Point(1, 0);
            _arrow = new GeometryGroup();
            _arrow.Children.Add(_lineOne);
            _arrow.Children.Add(_lineTwo);

            _collapseGridButton.TextKey = "MultiPanelProductXL.HideTray";
            _collapseGridButton.PathData = _arrow;

            _viewerExpanded = false;
        }

        #region ItemPassThroughProperties

        /// <summary>
        /// Plain properties, set only by SetupWindowAnimations and then used as the targets of the
        /// grow and shrink animations.
        /// </summary>
        public double MinTopRowHeight { get; set; }
        public double MaxTopRowHeight { get; set; }
        public double MinCropViewerWidth { get; set; }
        public double MaxCropViewerWidth { get; set; }
        /// <summary>
        /// The element last clicked in the edit list. Both popups open against it; it is null until
        /// the first edit click.
        /// </summary>
        public FrameworkElement PopupAnchor { get; set; }

        /// <summary>
        /// Wrapper over the dependency property. A value set here is overridden while an animation
        /// holds the property.
        /// </summary>
        public double TopGridHeight
        {
            get { return (double)this.GetValue(TopGridHeightProperty); }
            set { this.SetValue(TopGridHeightProperty, value); }
        }
        public double CropViewerWidth
        {
            get { return (double)this.GetValue(CropViewerWidthProperty); }
            set { this.SetValue(CropViewerWidthProperty, value); }
        }
        public double CropHeight
        {
            get { return (double)this.GetValue(CropHeightProperty); }
            set { this.SetValue(CropHeightProperty, value); }
        }
        public double PreviewHeight
        {
            get { return (double)this.GetValue(PreviewHeightProperty); }
            set { this.SetValue(PreviewHeightProperty, value); }
        }
        #endregion ItemPassThroughProperties


        /// <summary>
        /// The layout root's dispatcher. View-model events that may arrive on other threads are
        /// marshalled through it.
        /// </summary>
        public Dispatcher MyFormDispatcher
        {
            get
            {
                return _layoutRoot.Dispatcher;
            }
        }

        /// <summary>
        /// Toggles between the two sizes using the expanded flag that the grow and shrink methods
        /// maintain.
        /// </summary>
        private void CollapseGrid_Click(object sender, RoutedEventArgs e)
        {
            if (_viewerExpanded)
            {
                Shrink_CropViewer();
            }
            else
            {
                Grow_CropViewer();
            }
        }

        #region Event Handlers

        private void OnShowMoreEditsPopup()
        {
            _moreEditsPopup.Show(PopupAnchor);
        }

        /// <summary>
        /// After opening, it scrolls the popup's list to the selected entry, but only if the
        /// controller exposes a single selection.
        /// </summary>
        private void OnShowColorEffectsPopup()
        {
            _colorEffectsPopup.Show(PopupAnchor);

            if (ViewModel.ColorEffectsPopupController is Velneto.PM.WPF.CommonXL.ISingleSelection)
            {
                _colorEffectsPopup.ScrollToItemHorizontaly(((Velneto.PM.WPF.CommonXL.ISingleSelection)ViewModel.ColorEffectsPopupController).SelectedIndex);
            }
        }

        /// <summary>
        /// Holds the delegate that OnViewStateChanged uses to run itself again on the UI thread.
        /// </summary>
        public System.Action<FORM_STATE_VIEWS> stateChangedDelegate;
        /// <summary>
        /// Maps each form state to a visual state on the layout root, applied without transitions,
        /// and to a title key. A state not listed here leaves the result false and is logged as a
        /// failure.
        /// </summary>
        public void OnViewStateChanged(FORM_STATE_VIEWS newState)
        {
            bool goToStateResult = false;

            // A call from another thread runs this method again synchronously on the UI thread and
            // then returns, so the visual state code below only runs with UI access.
            if (!MyFormDispatcher.CheckAccess())
            {
                _logger.LogInfo("Need to invoke OnViewStateChanged via dispatcher.");
                stateChangedDelegate = OnViewStateChanged;
                MyFormDispatcher.Invoke(stateChangedDelegate, newState);
                return;
            }

            if (newState == FORM_STATE_VIEWS.FolderView)
            {
                goToStateResult = VisualStateManager.GoToElementState(_layoutRoot, "_folderView_State", false);
                this.ChangeTitleTextEvent("MultiPanelProductXL.FolderViewTitle");
            }
            else if (newState == FORM_STATE_VIEWS.ProductView)
            {
                goToStateResult = VisualStateManager.GoToElementState(_layoutRoot, "_productView_State", false);
                this.ChangeTitleTextEvent("MultiPanelProductXL.ProductViewTitle");
            }
            else if (newState == FORM_STATE_VIEWS.ProductEditsView)
            {
                goToStateResult = VisualStateManager.GoToElementState(_layoutRoot, "_productEditsView_State", false);
                this.ChangeTitleTextEvent("MultiPanelProductXL.ProductEditViewTitle");
            }
            else if (newState == FORM_STATE_VIEWS.VideoExtractionView)
            {
                goToStateResult = VisualStateManager.GoToElementState(_layoutRoot, "_videoExtractionView_State", false);
                this.ChangeTitleTextEvent("MultiPanelProductXL.VideoExtractionViewTitle");
            }
            else if (newState == FORM_STATE_VIEWS.ProductSelectionView)
            {
                goToStateResult = VisualStateManager.GoToElementState(_layoutRoot, "_switchProduct_State", false);
                this.ChangeTitleTextEvent("MultiPanelProductXL.ProductSelectionViewTitle");

                // Without a selected product, the edit panel, crop editor and preview are hidden
                // and the marketing panel is shown. The continue button is collapsed, so it takes
                // no layout space.
                if (ViewModel.SelectedThumbNailProduct != null)
                {
                    _editPanel.Visibility = Visibility.Visible;
                    _multiPanelCropEditor.Visibility = Visibility.Visible;
                    _productPreview.Visibility = Visibility.Visible;
                    _marketingPanel.Visibility = Visibility.Hidden;
                    _continueButton.Visibility = Visibility.Visible;
                }
                else
                {
                    _editPanel.Visibility = Visibility.Hidden;
                    _multiPanelCropEditor.Visibility = Visibility.Hidden;
                    _productPreview.Visibility = Visibility.Hidden;
                    _marketingPanel.Visibility = Visibility.Visible;
                    _continueButton.Visibility = Visibility.Collapsed;
                }

                _productScroller.ScrollIntoView(_productScroller.SelectedItem);
            }

            if (!goToStateResult)
            {
                _logger.LogErr("OnViewStateChanged(): Failed to change to view state {0}", newState.ToString());
            }
            else
            {
                _logger.LogInfo("OnViewStateChanged(): Successful change to view state {0}", newState.ToString());
            }
        }

        /// <summary>
        /// Asks the thumbnail list to reload its items when the list exists.
        /// </summary>
        public void OnRefreshThumbnails()
        {
            if (null != _thumbnailScroller)
            {
                _thumbnailScroller.RefreshItems();
            }

        }

        /// <summary>
        /// Handles errors thrown in the VM and error messages that
        /// should be shown to the user
        /// </summary>
        /// <param name="model"></param>
        public void OnShowMessageBox(MessageBoxModel model)
        {
            // Dispatch off the message box results so that the printing timer can continue
            // or complete the test.
            { MyFormDispatcher.BeginInvoke((Action<MessageBoxModel>)DisplayMessageBox, DispatcherPriority.Background, model); }

        }

        /// <summary>
        /// A null model shows nothing. Otherwise the modal message window blocks until it is closed
        /// or its 30-second auto-dismiss runs out.
        /// </summary>
        private void DisplayMessageBox(MessageBoxModel model)
        {
            if (null != model)
            {
                KioskMessageWindowXL win = new KioskMessageWindowXL();
                win.DataContext = model;
                win.AutoDismissSeconds = 30;
                win.ShowDialog();
            }

        }
        #endregion Event Handlers

    }
}
