/*
 * Drives a form where the user opens a folder of images from a capture device, picks one image,
 * chooses a multi-panel layout, frames the image in that layout and continues with the composed
 * product. EnteringForm reads the device, allowed source types and grouping algorithms, builds the
 * grouping tabs and starts grouping. The StateView setter then switches among folder, product,
 * edit, video and layout-selection views and raises ShowViewStateChanged for the view. Choosing a
 * folder builds or reuses a batch cached per tab and folder, then loads thumbnails through one
 * shared render queue. Selecting a thumbnail publishes it to State and rebuilds the edit buttons,
 * and a short timer checks resolution after each framing change. Continue stores the product in
 * State and on the _mike object, and ClearOutEverything tears down batches, collections, timers
 * and the render queue before the form is left.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Globalization;
using Microsoft.ApplicationBlocks.UIProcess;
using System.Collections;
using Velneto.RetailPlatform.Logging;
using Velneto.PM.Common.Session;
using Velneto.PM.MIKEObjects;
using Velneto.PM.AppObjects;
using Velneto.PM.WPF.Models;
using Velneto.PM.WPF.CommonXL;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.Input;
using Velneto.RetailPlatform.Imaging.Common;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Input.Grouping;
using System.Windows.Threading;
using Velneto.RetailPlatform.Config;
using System.Windows;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.Device.IPR;
using Velneto.RetailPlatform.DeviceManager;
using Velneto.RetailPlatform.Gui.WPF;
using Velneto.RetailPlatform.Gui.WPF.MultiPanelCropEditor;
using Velneto.PM.WPF.Converters;
using Velneto.RetailPlatform.Device.ScannerDevices;
using Velneto.RetailPlatform.DocumentScanService;
using Velneto.RetailPlatform.MultiPanel;
using Velneto.RetailPlatform.Config.UserModeSettings;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.WPF.Views.MultiPanelProductCompositionXL
{
    /// <summary>
    /// View model for the form: the view binds to its commands and notifiable properties, and the
    /// form's IController contract is what the view calls into. A single instance is reused across
    /// entries, so EnteringForm re-runs setup each time and relies on ClearOutEverything having
    /// reset shared state when the form was left.
    /// </summary>
    public class FormMultiPanelProductCompositionXLController : BralarenFormController, FormMultiPanelProductCompositionXL.IController, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by the StateView setter with the new state so the view can swap panels; with no
        /// handler attached the change is only logged as an error.
        /// </summary>
        public event ViewStateChangedHandler ShowViewStateChanged;

        /// <summary>
        /// Raised to show a prepared MessageBoxModel, both for the low-resolution warning before
        /// continuing and for an unsupported video format.
        /// </summary>
        public event ShowMessageBoxHandler ShowMessageBox;

        /// <summary>
        /// Raised after thumbnails for frames returned from video extraction have been inserted and
        /// renumbered.
        /// </summary>
        public event RefreshThumbnailHandler RefreshThumbnails;

        public DelegateCommand SelectPreviousCommand { get; set; }

        public DelegateCommand SelectActionCommand { get; set; }

        public DelegateCommand BackToFoldersCommand { get; set; }

        public DelegateCommand VideoSnapShotCommand { get; set; }

        public DelegateCommand GroupTabSelectedCommand { get; set; }

        public DelegateCommand DisplayLargeViewPopupCommand { get; set; }

        /// <summary>
        /// Bound to every ProductModel built in SetProductInfoFromState, so tapping a layout tile
        /// passes that model to SelectProduct.
        /// </summary>
        public NoReferenceDelegateCommand SelectProductCommand { get; set; }        

        public DelegateCommand ColorEffectsCommand { get; set; }

        public DelegateCommand EnhanceEditCommand { get; set; }

        public DelegateCommand RotatePictureCommand { get; set; }

        public DelegateCommand MoreEditsCommand { get; set; }

        public DelegateCommand ColorRestoreCommand { get; set; }

        public DelegateCommand RedeyeCommand { get; set; }

        public DelegateCommand BrightContrastCommand { get; set; }

        public DelegateCommand AdjustColorCommand { get; set; }

        public DelegateCommand PeteyeCommand { get; set; }
        public DelegateCommand RetouchCommand { get; set; }

        /// <summary>
        /// Also used as the OK command of the low-resolution warning box, so confirming the warning
        /// takes the same path as continuing directly.
        /// </summary>
        public DelegateCommand ContinueCommand { get; set; }


        /// <summary>
        /// Accepted source kinds matched by IncludeSource; replaced in InitFromStateData by a comma
        /// split of the "input-file-types" state entry, with entries compared exactly, including
        /// case and spaces.
        /// </summary>
        private string[] _sourceTypes = { "Image" };

        /// <summary>
        /// Upper bound on how many configured edit names are turned into edit buttons; extra names
        /// are ignored.
        /// </summary>
        private const int MAX_EDIT_BUTTONS = 4;

        private string _currentProductType = "";

        TextKeyToTextConverter textKeyConverter = new TextKeyToTextConverter();
        /// <summary>
        /// True until CheckNumFolders first sees folders ready; while true, FolderView starts the
        /// folder polling timer, and a lone folder is opened automatically.
        /// </summary>
        private bool _firstEntry = true;
        /// <summary>
        /// Polling interval in milliseconds for the folder count timer that waits for the first
        /// folder thumbnail to load.
        /// </summary>
        private const int TN_REFRESH_TICK_MS = 50;
        /// <summary>
        /// Grouper name that is shown as a tab only when IsGroupByAlbumAllowed is true.
        /// </summary>
        private const string GROUP_BY_ALBUM = "GroupByAlbum";

        ObservableCollection<object> _tabItemControls = new ObservableCollection<object>();
        ObservableCollection<object> _editControls = new ObservableCollection<object>();

        /// <summary>
        /// Current length of the edit-blocking window in milliseconds; lengthened while a block is
        /// active and reset to 350 when the block timer fires.
        /// </summary>
        private int _blockEditTimerInterval = 350;

        /// <summary>
        /// Normalized full-image rectangle; the SelectedThumbNailProduct setter resets LayoutRoi to
        /// this value whenever the selection changes.
        /// </summary>
        private Rect _layoutRoi = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Created here and recreated in EnteringForm for scanner devices; _kickoff_Tick and
        /// ClearOutEverything stop, dispose and null it.
        /// </summary>
        private System.Windows.Forms.Timer _kickoff = new System.Windows.Forms.Timer();
        private string _busyMessage = "";
        /// <summary>
        /// Flat index into ProductModelCollection of the highlighted layout; -1 means none.
        /// </summary>
        private int _selectedProductIndex = -1;
        /// <summary>
        /// Thumbnail index the view reports; SaveSelectedIndexInBatch copies it into the batch and
        /// resets it to -1.
        /// </summary>
        private int _tnSelectedIndex = -1;
        /// <summary>
        /// Cached result of the last IsResolutionOk read; HandleAction uses it to decide whether to
        /// warn before continuing.
        /// </summary>
        private Visibility _isResWarnVisible = Visibility.Hidden;

        private LoggingHelper _logger;
        private ItemBatchInformation _currentBatch;
        private LargeImageSetBatchInformation _largeImageSetBatch;
        private BatchConfigurationHelper _batchConfiguration;
        private TnProductItemDataProvider _thumbnailProvider;
        private MIKE _mike;
        private bool _allowVideoSources;
        private bool _audioSourceSupported;
        private bool _videoSourceSupported;
        private IEnumerable _currentFolderItems;
        /// <summary>
        /// Current view state; _priorState receives the old value on every StateView assignment.
        /// </summary>
        private FORM_STATE_VIEWS _currentState;
        private FORM_STATE_VIEWS _priorState;
        private ColorEffectsPopupViewModel _colorEffectsPopupViewModel;
        private MoreEditsPopupViewModel _moreEditsPopupViewModel;
        /// <summary>
        /// False until the More Edits popup has been initialised once; afterwards
        /// PrepareMoreEditsPopup only refreshes it.
        /// </summary>
        private bool _moreEditsPopupInitialized;
        private MessageBoxModel _messageBoxModel;
        private bool _largeViewPopupOpen;
        private DispatcherTimer _folderCountTimer;
        /// <summary>
        /// Set by CreateFolderGroupEntry; the folder count timer will not stop until folders have
        /// actually been created.
        /// </summary>
        private bool _folderGroupCreated;
        private int _sourceCount;
        private int _imageThreshold;
        private int _numGroupers;
        /// <summary>
        /// Index into _groupers of the grouping shown, also the key into _groupDictionary and the
        /// tab part of each batch key.
        /// </summary>
        private int _activeGroupIndex;
        private ConcurrentRenderQueue _concurrentRenderQ;
        private IEnumerable _folderTabItems;
        /// <summary>
        /// Extra tab after the grouper tabs that opens layout selection; hidden in FolderView and
        /// shown in ProductView.
        /// </summary>
        private TabContentItem _switchProductTab;
        private IEnumerable _thumbnails;
        private TnItem _selectedThumbNailItem;
        private TnProduct _selectedThumbNailProduct;
        private TnVideo _selectedThumbNailVideo;
        private ICaptureDevice _device;
        private IFileCaptureDevice2 _device2;
        private IGroup _grouper;
        private IGroup[] _groupers;
        private IGroupInfo _currentGroup;
        private IGroupInfo _rootGroup;
        private IList _itemThumbnails;
        /// <summary>
        /// Folder models cached per grouper index, so switching back to a tab already built reuses
        /// its folders without rebuilding them.
        /// </summary>
        private Dictionary<int, List<TnFolder>> _groupDictionary;
        private EditControlHelper _editControlHelper;
        private string[] _editOptNames;
        private ObservableCollection<object> _editButtonSources;
        private DispatcherTimer _blockEditTimer;
        /// <summary>
        /// While true, rotate and colour effect presses are ignored until
        /// _blockColorEffectsTimer_Tick clears it.
        /// </summary>
        private bool _blockEditToFinishLastEdit;
        private DispatcherTimer _testLayoutRoiTimer;
        private PrintPanelLayoutDescription _previewPanelLayout;
        private PrintPanelLayoutDescription _cropPanelLayout;
        private BackgroundWorker _backgroundWorker;
        private bool _viewBusy;
        private bool _indeterminateProgress;
        private int _progressValue;
        /// <summary>
        /// Set just before navigating to an edit so the next EnteringForm keeps the composed
        /// product instead of removing it.
        /// </summary>
        private bool _fromEditNavigation;
        /// <summary>
        /// Region of interest the input had before a trial or stored framing; ResetRegionOfInterest
        /// writes it back.
        /// </summary>
        private Roi _resetForRoi;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="navigator">navigation object</param>
        public FormMultiPanelProductCompositionXLController(Navigator navigator)
            : base(navigator)
        {
            _logger = new LoggingHelper("FormMultiPanelProductCompositionXLController");

            // Every command here reports itself executable; the lambdas only forward to the
            // handler methods.
            GroupTabSelectedCommand = new DelegateCommand((o) => { GroupTabSelected(o); },
                (o) => { return true; });

            SelectProductCommand = new NoReferenceDelegateCommand((o) => { SelectProduct(o); });

            DisplayLargeViewPopupCommand = new DelegateCommand((o) => { DisplayLargeViewPopup(); },
                  (o) => { return true; });

            BackToFoldersCommand = new DelegateCommand((o) => { BackToFoldersClicked(); },
                  (o) => { return true; });

            VideoSnapShotCommand = new DelegateCommand((o) => { ExtractVideoClicked(); },
                  (o) => { return true; });

            SelectPreviousCommand = new DelegateCommand((o) => { HandlePrevious(); },
                  (o) => { return true; });

            SelectActionCommand = new DelegateCommand((o) => { HandleAction(); },
                  (o) => { return true; });

            ContinueCommand = new DelegateCommand((o) => { ContinuePressed(); },
                  (o) => { return true; });

            _batchConfiguration = new BatchConfigurationHelper();

            // The _mike business object is fetched from the task session once and kept; products
            // and input source collections are added to and removed from it throughout the form.
            ISession theSession = SessionManager.Instance.GetTaskSession(State.TaskId);
            _mike = theSession.GetBusinessObject("mike") as MIKE;

            _groupDictionary = new Dictionary<int, List<TnFolder>>();
        }

        /// <summary>
        /// Class deconstructor
        /// </summary>
        ~FormMultiPanelProductCompositionXLController()
        {
            // Detaches this controller from the popup view models and edit helper when the object
            // is finalized.
            UnSubscribeFromSubControllerEvents();
            UnSubscribeFromEditControlHelperEvents();
        }

        /// <summary>
        /// Functions performed when entering Form
        /// </summary>
        public override void EnteringForm()
        {
            // Starts the base's media detection.
            base.EnteringForm();

            // The busy indicator is shown first because the following steps query the device and
            // may start grouping.
            IndeterminateProgress = true;
            BusyMessage = MediaSupport.Instance.GetTextString("Dialog.PleaseWait");
            ViewBusy = true;
            MediaRemoved = false;

            // Must run before GetSourceCountAndGroupers, because source counting uses _sourceTypes
            // and the video and audio flags set here.
            InitFromStateData();
            ActiveUpsellHelper.Instance.startMonitoring(State);

            // Must run before InitGroupTabCollection and BeginGrouping, which both index _groupers
            // filled here.
            GetSourceCountAndGroupers();

            // Must run before any StateView assignment, since the setter's FolderView and
            // ProductView branches use _switchProductTab created here.
            InitGroupTabCollection();

            // Clearing the cache makes the next InitEditButtonControls run in init mode and
            // rebuild the buttons from _editOptNames.
            EditButtonSources = null;

            // Runs before the selection branch so frames returned from the video extraction
            // workflow are already in the batch and thumbnail list.
            AddProductsFromVideoExtraction();

            TnItem selectedThumb = SelectedThumbNailItem;
            if (selectedThumb != null && selectedThumb.ThumbNailType == TnType.Product)
            {
                // Returning here by any route other than an edit undoes what StoreProductInState
                // did: the stored item is detached, the product is removed from _mike and the
                // framing is reset.
                if (CurrentProductModel != null && !_fromEditNavigation)
                {
                    MultiPanelProductInstance mp = CurrentProductModel.IMultiPanelProductInstance as MultiPanelProductInstance;
                    if (mp.NumberOfItemsInProduct > 0 && SelectedProductItem != null)
                    {
                        mp.RemoveProductItem(SelectedProductItem);
                    }

                    _mike.RemoveProduct(mp);
                    ResetRegionOfInterest();
                }
                // The flag is consumed by a single entry, so the next return reverts to the
                // removal behaviour.
                _fromEditNavigation = false;

                // The product is refreshed and its edit buttons rebuilt because an edit made
                // elsewhere may have changed the image.
                SelectedThumbNailProduct.RefreshImage();
                InitEditButtonControls();
                NotifyPropertyChanged("SelectedThumbNailProduct");
            }
            else if (selectedThumb != null && selectedThumb.ThumbNailType == TnType.Video)
            {
                SelectedThumbNailVideo.RefreshVideoImages();
                StateView = FORM_STATE_VIEWS.VideoExtractionView;
                NotifyPropertyChanged("SelectedThumbNailVideo");
            }
            else
            {
                // With no thumbnail selected the form opens on the folder list.
                StateView = FORM_STATE_VIEWS.FolderView;
            }

            ViewBusy = false;
            // Grouping starts or resumes for the active tab after the view state is set; if the
            // grouper already ran, folders are built synchronously here.
            BeginGrouping(null);

            // Scanner devices skip folder browsing: from 100 ms on, the tick selects the root folder
            // automatically once folders exist and nothing is selected yet. Deferring it lets the form finish
            // entering and grouping start first.
            if (FunctioningInBatchScannerMode)
            {
                _kickoff = new System.Windows.Forms.Timer();
                _kickoff.Tick += new EventHandler(_kickoff_Tick);
                _kickoff.Interval = 100;
                _kickoff.Start();
            }

            _messageBoxModel = new MessageBoxModel();

            // Resubscribes on every entry; SubscribeToSubControllerEvents removes earlier handlers
            // first so they are not attached twice.
            SubscribeToSubControllerEvents();

            // Runs last; it reads "Products", "selected-product" and "layout-index" from State and
            // rebuilds the layout tiles.
            SetProductInfoFromState();
        }


        private void DisplayLargeViewPopup()
        {
            // Toggles the large preview popup; the setter picks which image of the selected
            // product to refresh.
            LargeViewPopupOpen = !LargeViewPopupOpen;
        }

        /// <summary>
        /// Gets/Sets whether the preview product image popup is open.
        /// </summary>
        public bool LargeViewPopupOpen
        {
            set
            {
                // Opening refreshes the full product preview image and closing refreshes the crop
                // image, so the visible picture matches the popup state; with no product selected
                // only the flag changes.
                _largeViewPopupOpen = value;
                NotifyPropertyChanged("LargeViewPopupOpen");

                if (value)
                {
                    if (SelectedThumbNailProduct != null)
                    {
                        SelectedThumbNailProduct.RefreshProductImage();
                    }
                }
                else
                {
                    if (SelectedThumbNailProduct != null)
                    {
                        SelectedThumbNailProduct.RefreshCropImage();
                    }
                }

            }
            get
            {
                return _largeViewPopupOpen;
            }
        }

        /// <summary>
        /// Gets/Sets the CurrentProductModel
        /// </summary>
        private ProductModel CurrentProductModel { get; set; }

        private void SelectProduct(object o)
        {
            
            // A non-ProductModel argument sets CurrentProductModel to null and nothing else
            // changes.
            CurrentProductModel = o as ProductModel;


            if (CurrentProductModel != null)
            {
                // The product type, and with it the size texts that CurrentProductType notifies,
                // is updated only for models that carry a text key.
                bool isTextKeyAvailable = (CurrentProductModel.TextKey != null) ? true : false;
                if (isTextKeyAvailable)
                {
                    CurrentProductType = CurrentProductModel.IMultiPanelProductInstance.ProductID;
                }
                if (CurrentProductModel.PanelList != null)
                {
                    // Assigning PreviewPanelLayout also assigns CropPanelLayout a deep copy of it.
                    PreviewPanelLayout = CreatePanelLayout(CurrentProductModel.PanelList);
                }
                LayoutIndex = CurrentProductModel.LayoutIndex;
                // Stored in State so a later entry can re-highlight the same layout in
                // SetProductInfoFromState.
                State["layout-index"] = CurrentProductModel.LayoutIndex; 
            }
        }

        private PrintPanelLayoutDescription CreatePanelLayout(List<IPanel> panelList)
        {
            // Each IPanel becomes a PrintPanel with its print size and trimmed bounds, tagged by
            // position; three panels give tags panel_0, panel_1 and panel_2.
            return CreateMixedLayout(
              (panels) =>
              {
                  for (int i = 0; i < panelList.Count; i++)
                  {
                      panels.Add(new PrintPanel(new Size(panelList[i].PrintWidth, panelList[i].PrintHeight),
                          new Rect(panelList[i].PanelXOffset, panelList[i].PanelYOffset, panelList[i].PanelWidth, panelList[i].PanelHeight), "panel_" + i));
                  }
              }
              );
           
        }

        private PrintPanelLayoutDescription CreateMixedLayout(Action<List<PrintPanel>> makePanels)
        {
            // The callback fills an empty list; with a null callback the result is a layout with
            // no panels.
            List<PrintPanel> panels = new List<PrintPanel>();
            if (makePanels != null)
            {
                makePanels(panels);
            }
            PrintPanelLayoutDescription ppLayout = new PrintPanelLayoutDescription(panels);
            return ppLayout;
        }

        private void SelectThumbnail(object o)
        {
            TnItem item = o as TnItem;
            // An unselectable item switches to ProductView instead of changing the selection.
            if (item.Selectable)
            {
                SelectedThumbNailItem = item;
            }
            else
            {
                StateView = FORM_STATE_VIEWS.ProductView;
            }
        }

        /// <summary>
        /// Set the edit options list for the edit button controls.  This is called before the form is entered.
        /// </summary>
        /// <param name="editOptionName">An array of strings, this string array is a corresponding array
        /// to the the arrays of controllers and view models.  The edit button content source will be configured to show option in the length of this
        /// array.</param>
        public void SetEditButtonOptions(string[] editOptionName)
        {
            // Only the first MAX_EDIT_BUTTONS names are used; changes take effect when
            // EditButtonSources is next rebuilt in init mode.
            _editOptNames = editOptionName;
        }

        /// <summary>
        /// Get the MoreEditsPopupController.
        /// </summary>
        public PopupViewModel MoreEditsPopupController
        {
            get
            {
                // Created lazily so the popup view model exists before subscriptions and Init
                // calls reach it.
                if( _moreEditsPopupViewModel == null )
                {
                    _moreEditsPopupViewModel = new MoreEditsPopupViewModel();
                }
                return _moreEditsPopupViewModel;
            }
        }

        /// <summary>
        /// Get the ColorEffectsPopupController.
        /// </summary>
        public PopupViewModel ColorEffectsPopupController
        {
            get
            {
                if ( _colorEffectsPopupViewModel == null )
                {
                    _colorEffectsPopupViewModel = new ColorEffectsPopupViewModel();
                }
                return _colorEffectsPopupViewModel;
            }
        }

        private void _folderCountTimer_Tick(object sender, EventArgs e)
        {
            // For some unknown reason, the timer starts to run continously without being restarted after forms change.
            // This move is to avoid the error of NullReferenceException.
            if (_folderCountTimer != null && _folderGroupCreated && CheckNumFolders() )
            {
                // Once the first folder has loaded, or no folders exist, polling stops and the
                // timer is dropped so a new one is created on the next first entry.
                _folderCountTimer.Stop();
                _folderCountTimer.Tick -= new EventHandler(_folderCountTimer_Tick);
                _folderCountTimer = null;
            }
        }

        /// <summary>
        /// Whether media has been removed from the device.
        /// </summary>
        public bool MediaRemoved { get; set; }

        /// <summary>
        /// Check for quorum, perform some additional tasks if it is achieved.
        /// </summary>
        /// <returns>bool - true if thumbs are loaded</returns>
        private bool CheckNumFolders()
        {
            IList folders = FolderTabItems as IList;
            bool bDone = false;
            // Ready means the first folder's thumbnail has loaded; a null list keeps the timer
            // polling.
            if (folders != null && (folders.Count > 0) && (folders[0] as TnFolder).ThumbnailLoaded)
            {
                // A single folder on first entry is opened at once unless media was removed;
                // SelectedFolderIndex acts here because the state is still FolderView.
                if (folders.Count == 1 && _firstEntry && !MediaRemoved)
                {
                    SelectedFolderIndex = 0;
                }
                _firstEntry = false;
                bDone = true;
            }
            else if (folders != null && folders.Count == 0)
            {
                // An empty folder list also ends polling, since there is nothing left to wait for.
                bDone = true;
            }

            return bDone;
        }

        /// <summary>
        /// Gets/Sets the state of the form.
        /// </summary>
        public FORM_STATE_VIEWS StateView
        {
            set
            {
                // The old state is kept in _priorState before the new one is stored; _currentState
                // must be set first because SelectedFolderIndex below acts only when the state is
                // already FolderView.
                _priorState = _currentState;
                _currentState = value;

                if (_currentState == FORM_STATE_VIEWS.FolderView)
                {
                    // Clearing the item also clears the selected product and video through its
                    // setter.
                    SelectedThumbNailItem = null;
                    // With the state already FolderView, -1 deselects every folder and, being out
                    // of range, starts no loading.
                    SelectedFolderIndex = -1;
                    // Records the thumbnail index in the batch before leaving the product list so
                    // reopening the folder can restore it.
                    SaveSelectedIndexInBatch();
                    int groupIndex = 0;
                    // Restores the tab strip changed by SelectedFolderIndex: every tab visible
                    // with its normal text, and only the tab at _activeGroupIndex selected.
                    foreach (TabContentItem ti in _tabItemControls)
                    {
                        ti.UseAlternateTabButtonText = false;
                        ti.TabVisible = Visibility.Visible;
                        if (groupIndex == _activeGroupIndex)
                        {
                            ti.TabSelected = true;
                        }
                        else
                        {
                            ti.TabSelected = false; 
                        }
                        ++groupIndex;
                    }
                    // Hide the Switch Product Tab
                    _switchProductTab.TabVisible = Visibility.Collapsed;

                    // Polls for the first folder thumbnail only on first entry, at SystemIdle
                    // priority so it waits behind UI work.
                    if (_firstEntry)
                    {
                        _folderCountTimer = new DispatcherTimer(DispatcherPriority.SystemIdle);
                        _folderCountTimer.Interval = new TimeSpan(0, 0, 0, 0, TN_REFRESH_TICK_MS);
                        _folderCountTimer.Tick += new EventHandler(_folderCountTimer_Tick);
                        _folderCountTimer.Start();
                    }

                }
                else if (_currentState == FORM_STATE_VIEWS.ProductView)
                {
                    // The layouts tab appears only once a folder's images are shown.
                    _switchProductTab.TabVisible = Visibility.Visible;
                }

                if (ShowViewStateChanged != null)
                {
                    _logger.LogInfo("ShowViewStateChanged is not null.  Setting to state {0}.", StateView.ToString());
                    ShowViewStateChanged(_currentState);
                }
                else
                {
                    _logger.LogErr("ShowViewStateChanged is NULL!");
                }
            }

            get
            {
                return _currentState;
            }
        }

        private void SaveSelectedIndexInBatch()
        {
            // A -1 index is never written, so a batch keeps the last real selection; the field is
            // reset to -1 in all cases.
            if (_currentBatch != null && _tnSelectedIndex != -1)
            {
                _currentBatch.SelectedIndex = _tnSelectedIndex;
            }
            _tnSelectedIndex = -1;
        }

        /// <summary>
        /// Gets/Sets the thumbnail item.
        /// </summary>
        public TnItem SelectedThumbNailItem
        {
            get
            {
                return _selectedThumbNailItem;
            }
            set
            {
                // A product selection sets only the product and a video selection only the video;
                // a null item clears both.
                _selectedThumbNailItem = value;

                if (_selectedThumbNailItem != null)
                {
                    if (_selectedThumbNailItem.ThumbNailType == TnType.Product)
                    {
                        TnProduct product = _selectedThumbNailItem as TnProduct;
                        if (product != null)//defensive coding
                        {
                            SelectedThumbNailProduct = product;
                        }
                    }
                    else if (_selectedThumbNailItem.ThumbNailType == TnType.Video)
                    {
                        TnVideo video = _selectedThumbNailItem as TnVideo;
                        if (video != null)//defensive coding
                        {
                            SelectedThumbNailVideo = video;
                        }
                    }
                }
                else
                {
                    SelectedThumbNailProduct = null;
                    SelectedThumbNailVideo = null;
                }

                NotifyPropertyChanged("SelectedThumbNailItem");
            }
        }

        /// <summary>
        /// Gets/Sets the product item.
        /// </summary>
        public TnProduct SelectedThumbNailProduct
        {
            get
            {
                return _selectedThumbNailProduct;
            }
            set
            {
                // A non-null product is refreshed in the form matching the popup, published to
                // State and gets rebuilt edit buttons; null skips all of that.
                _selectedThumbNailProduct = value;

                if (_selectedThumbNailProduct != null)
                {
                    if(LargeViewPopupOpen)
                    {
                        value.RefreshProductImage();
                    }
                    else
                    {
                        value.RefreshCropImage();
                    }

                    // GetCurrentImage and the edit screens read these entries, so they must be set
                    // before any edit is launched.
                    State["image-to-edit"] = SelectedThumbNailProduct.GetProductItem.ItemDataSupplier;
                    State["item-to-edit"] = SelectedThumbNailProduct.GetProductItem;
                    State["CURRENTPRODUCTID"] = SelectedThumbNailProduct.GetProductItem.ProductID;

                    InitEditButtonControls();
                }

                // Every selection change resets the framing to the full image; if a product and
                // layout are both chosen this also schedules the resolution check.
                LayoutRoi = new Rect(0, 0, 1, 1);

                NotifyPropertyChanged("SelectedThumbNailProduct");
            }
        }

        /// <summary>
        /// Gets/Sets the product item.
        /// </summary>
        public TnVideo SelectedThumbNailVideo
        {
            get
            {
                return _selectedThumbNailVideo;
            }
            set
            {
                _selectedThumbNailVideo = value;
                NotifyPropertyChanged("SelectedThumbNailVideo");
            }
        }

        /// <summary>
        /// Sets/Gets the current product.  This is the product that may end up in the final collection.
        /// </summary>
        public string CurrentProductType
        {
            get
            {
                return _currentProductType;
            }

            set
            {
                // The two size properties are derived from the product type, so both are
                // re-notified when it changes.
                _currentProductType = value;
                NotifyPropertyChanged("MetricOrEnglishCurrentProductSize");
                NotifyPropertyChanged("TotalAreaText");
            }
        }

        public string TotalAreaTextStart
        {
            get { return "MultiPanelProductXL.TotalArea"; }
        }

        public TextCategory TextCategoryEnum
        {
            get { return TextCategory.Product; }
        }


        /// <summary>
        /// Name that the Form Controller exposes to allow TnProduct directly access to Media Store info regarding metric vs English.
        /// </summary>
        public string MetricOrEnglishCurrentProductSize
        {
            get
            {
                // Looks up, from the current product type, the key for a metric or English size
                // text.
                return MediaSupport.Instance.GetMetricOrEnglishKey(_currentProductType);
            }
        }

        /// <summary>
        /// Gets the text for size description of the product.
        /// </summary>
        public string TotalAreaText
        {
            get
            {
                string result = "";
                if (CurrentProductModel != null)
                {
                    // Uses the chosen layout's width and height, formatted for the current
                    // language culture; with no product chosen the text is empty.
                    ILayout layoutRef = CurrentProductModel.IMultiPanelProductInstance.MultiPanel.Layouts[CurrentProductModel.LayoutIndex];
                    ProductAreaConverter converter = new ProductAreaConverter();
                    result = converter.Convert(new object[] { "MultiPanel.ProductArea", layoutRef.Width, layoutRef.Height },
                        typeof(string), null, new CultureInfo(Velneto.RetailPlatform.Media.Languages.CurrentCultureCode)).ToString();
                }
                return result;
            }
        }

        public bool PreviousRequiresNavigation()
        {
            // Evaluates to true only in FolderView, so Previous leaves the form from the folder
            // list and from any other view just returns to the folders.
            if (StateView != FORM_STATE_VIEWS.FolderView ||
                (StateView == FORM_STATE_VIEWS.VideoExtractionView && !FunctioningInBatchScannerMode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get the read-only collection of thumbnails.
        /// </summary>
        public IEnumerable ItemThumbnails
        {
            get
            {
                return _itemThumbnails;
            }
        }

        /// <summary>
        /// Check if a particular grouper is valid for use.
        /// </summary>
        /// <param name="group">The grouper being considered.</param>
        /// <returns>bool - true if allowed, else false</returns>
        private bool IsGrouperAllowed(IGroup group)
        {
            bool isAllowed = true;

            // In scanner mode only the "All" grouper passes, so the images are not split into
            // groups; otherwise every grouper is allowed.
            if (FunctioningInBatchScannerMode)
            {
                if (group.Name != GroupSortAlgBase.ALL_GROUPER_ALG_NAME)
                {
                    //In a batch scan use scenario we want to disable all groupers so that no grouping occurs.
                    return false;
                }
            }

            return isAllowed;
        }

        /// <summary>
        /// Gets whether grouping according to "All" is allowed.
        /// </summary>
        private bool IsGroupByAllAllowed
        {
            get
            {
                if (_device is IIPRCaptureDevice)
                {
                    int transferLimit = (_device as IIPRCaptureDevice).ImageTransferLimit;
                    // A transfer limit of 0 means no limit; for example, with a limit of 500 and
                    // 620 sources the "All" tab is not offered.
                    return transferLimit == 0 ? true : _sourceCount <= transferLimit;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Gets whether grouping according to "album" is currently allowed.
        /// </summary>
        private bool IsGroupByAlbumAllowed
        {
            get
            {
                bool groupByAlbumAllowed = false;
                try
                {
                    if (_device is IIPRCaptureDevice)
                    {
                        // True only when the album bit is set in the device's search focus flags;
                        // non-IPR devices and any exception give false.
                        groupByAlbumAllowed
                            = (SearchCriteriaTypes.eSearchByAlbum
                            == ((SearchCriteriaTypes.eSearchByAlbum
                            & (_device as IIPRCaptureDevice).TheSearchCriteria.SearchFocus)));
                    }
                }
                catch (Exception e)
                {
                    _logger.LogWarn("Exception in IsGroupByAlbumAllowed: {0}", e.ToString());
                }

                return groupByAlbumAllowed;
            }
        }

        #region Navigation methods
        /// <summary>
        /// Delegates to the "Previous" action
        /// </summary>
        public override void HandlePrevious()
        {
            // Outside FolderView, Previous returns to the folder list; from FolderView everything
            // held is cleared before the base navigation leaves the form.
            if (!PreviousRequiresNavigation())
            {
                StateView = FORM_STATE_VIEWS.FolderView;
            }
            else
            {
                ClearOutEverything();
                base.HandlePrevious();
            }
        }

        /// <summary>
        /// Delegates to the "StartOver" action
        /// </summary>
        public override bool HandleStartOver()
        {
            // Start over and timeout clear all held batches, collections and timers before the
            // base handling.
            ClearOutEverything();
            return base.HandleStartOver();
        }

        /// <summary>
        /// Delegates to the "Timout" action
        /// </summary>
        public override void HandleTimeout()
        {
            ClearOutEverything();
            base.HandleTimeout();
        }

        /// <summary>
        /// Delegates to the "Next/Continue" action
        /// </summary>
        public override void HandleAction()
        {
            // The cached flag comes from the last IsResolutionOk read; when the warning is
            // showing, the user must confirm before continuing.
            if (this._isResWarnVisible.Equals(Visibility.Visible))
            {
                MessageBoxModel messageBox = new MessageBoxModel();
                messageBox.ContentText = MediaSupport.Instance.GetTextString("FormPhotoIDZoopCrop.LowResWarning");
                messageBox.Type = MessageWindowType.CancelOK;
                messageBox.OkText = "Common.IncludePicture";
                messageBox.CancelText = "FormOrderSummary.ChangeOrderLabel";
                // OK reruns the continue path through ContinueCommand, while Cancel leaves the
                // user on the form.
                messageBox.OkCommand = ContinueCommand;
                ShowMessageBox(messageBox);
            }
            else
            {
                ContinuePressed();
            }
        }

        private void ContinuePressed()
        {
            // The product is stored before the render queue is disposed and the base navigates on.
            StoreProductInState();
            // Setting null disposes the queue; the getter creates a fresh one on the next use.
            ConcurrentRenderQ = null;
            base.HandleAction();
        }        

        private IProductItem SelectedProductItem { get; set; }

        private void StoreProductInState()
        {
            // Both a chosen layout and a selected image are needed to build the product; with no
            // layout nothing is stored.
            if (CurrentProductModel != null)
            {
                if (CurrentProductModel.IMultiPanelProductInstance != null && SelectedThumbNailProduct != null)
                {
                    MultiPanelProductInstance mp = CurrentProductModel.IMultiPanelProductInstance as MultiPanelProductInstance;
                    ProductEdits input = SelectedThumbNailProduct.GetProductItem.ItemDataSupplier as ProductEdits;
                    // Converts the current framing rectangle into the product input's region of
                    // interest, with the same position and size.
                    Roi mRoi = new Roi(new System.Drawing.RectangleF((float)LayoutRoi.TopLeft.X, (float)LayoutRoi.TopLeft.Y, (float)LayoutRoi.Size.Width, (float)LayoutRoi.Size.Height));
                    
                    // Store the original ROI to reset it later.
                    _resetForRoi = input.RegionOfInterest;

                    // Set the ROI here for the product.
                    mp.MultiPanel.SelectedLayoutIndex = CurrentProductModel.LayoutIndex;
                    mp.MultiPanel.Input = input;
                    mp.MultiPanel.Input.RegionOfInterest = mRoi;

                    // Quantity is set to 1 here and back to 0 in ResetRegionOfInterest.
                    mp.Quantity = 1;
                    // Replaces any image added on an earlier continue, so the product holds just
                    // the current image.
                    if (mp.NumberOfItemsInProduct > 0 && SelectedProductItem != null)
                    {
                        mp.RemoveProductItem(SelectedProductItem);
                    }
                    mp.AddProductItem(SelectedThumbNailProduct.GetProductItem);
                    SelectedProductItem = SelectedThumbNailProduct.GetProductItem;
                    // Copies the workflow's service type, when present, onto the product as its
                    // service level attribute.
                    if (State.Contains("service-type"))
                    {
                        mp.SetAttribute("serviceLevel", State["service-type"]);
                    }
                    // SetProductInfoFromState reads this entry to re-highlight the chosen product
                    // on return.
                    State["selected-product"] = mp;



                    // The same instance that EnteringForm removes from _mike when the user returns
                    // without an edit.
                    _mike.AddProduct(mp);

                    // The layout tiles are dropped once the product is stored;
                    // SetProductInfoFromState rebuilds them on the next entry.
                    ProductSelectedIndex = -1;
                    ProductModelCollection.Clear();
                    ProductModelCollection = null;
                }
                State["layout-index"] = CurrentProductModel.LayoutIndex;
                SaveSelectedIndexInBatch();
            }
        }

        private string CreateNewInputSourceCollection(MIKE mike, Hashtable sessionState)
        {
            // The collection name is a configured prefix plus the number of existing collections;
            // with the default prefix and two existing, the result is "source-collection2".
            string newInputSourceCollection = Cfg.GetString("InputSource",
                "SourceCollectionString",
                "source-collection");

            // When the enumeration returns null the count is taken as 0.
            string availableInputSourceCollections = "0";
            string[] strCurInputSourceCols = mike.EnumInputSourceCollections();
            if (strCurInputSourceCols != null)
            {
                availableInputSourceCollections = strCurInputSourceCols.Length.ToString();
            }

            newInputSourceCollection += availableInputSourceCollections;
            // Recorded in session state so later steps use the new collection as the current one.
            sessionState["current-input-source-collection"] = newInputSourceCollection;

            // The image source list is preserved unless "MaintainImageSource" is present and not
            // "true", compared case-insensitively.
            bool preserveList = true;

            // The workflow may ask not to preserve the image source list.
            if (State.Contains("MaintainImageSource"))
            {
                preserveList = ((string)State["MaintainImageSource"]).ToLower().Equals("true");
            }

            // Creates the collection on _mike for the current device.
            mike.CreateInputSourceCollection(newInputSourceCollection, preserveList, true, _device);

            _logger.LogInfo("New grouped input source collection batchapp was created: " + newInputSourceCollection);

            return newInputSourceCollection;
        }

        /// <summary>
        /// Initialize the grouping object.
        /// </summary>
        private void GetSourceCountAndGroupers()
        {
            // The device is looked up fresh on every entry from the identifier in session state.
            _device = (ICaptureDevice)DeviceManager.Instance.GetDevice(CurrentDeviceIdentifier);
            _device2 = _device as IFileCaptureDevice2;
            int numSources = _device.NumberOfSources;
            ArrayList sourcesList = new ArrayList();
            for (int ii = 0; ii < numSources; ii++)
            {
                sourcesList.Add(_device.GetSource(ii));
            }

            // Counts only sources IncludeSource accepts; the count limits the "All" tab for IPR
            // devices.
            _sourceCount = NumberOfSourceFilesInGroup(sourcesList);
            _imageThreshold = Cfg.GetInt("AppObjectsSettings\\FormSelectInputsByGroup", "NumberOfImagesThreshold", 100);

            if (_device2 != null)
            {
                // Takes the smaller of the device's potential and usable grouper counts; with
                // zero, _groupers and _activeGroupIndex are left unchanged.
                _numGroupers = Math.Min(_device2.NumPotentialGroupAlgs, _device2.NumUsableGroupAlgs);

                if (_numGroupers > 0)
                {
                    // Copies the usable groupers and then filters them, so in scanner mode only
                    // the "All" grouper is kept.
                    _groupers = (IGroup[])_device2.UsableGroupAlgs.ToArray(typeof(IGroup));
                    _groupers = GetRealUsableGroupAlgs();
                    _activeGroupIndex = 0;
                }
            }
        }

        /// <summary>
        /// Determines whether a given source is supported
        /// </summary>
        private bool IncludeSource(ISource src)
        {
            bool result = false;
            // The first matching rule decides: "Image" accepts ImageSource, "Video" needs both
            // video flags, "Audio" needs the audio flag and "All" accepts anything.
            foreach (string sourceType in _sourceTypes)
            {
                if (sourceType.Equals("Image") && src is ImageSource)
                {
                    result = true;
                    break;
                }
                else if (sourceType.Equals("Video") && _allowVideoSources && _videoSourceSupported && src is VideoSource)
                {
                    result = true;
                    break;
                }
                else if (sourceType.Equals("Audio") && _audioSourceSupported && src is AudioSource)
                {
                    result = true;
                    break;
                }
                else if (sourceType.Equals("All"))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Give a list of sources, figger out how many of those sources actually represent a group of supported
        /// sources.
        /// </summary>
        /// <param name="sources">An ArrayList of sources.</param>
        private int NumberOfSourceFilesInGroup(ArrayList sources)
        {
            // For example, with types "Image" and a folder of 10 images and 2 videos, the count is
            // 10.
            int count = 0;
            foreach (ISource source in sources)
            {
                if (IncludeSource(source))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Kicks off the actual grouping algorithm.  If the grouper has not yet been run then it will first start a thread to run the grouper.
        /// </summary>
        /// <param name="args">Arguments to be passed through.</param>
        private void BeginGrouping(object args)
        {
            // The active tab's grouper is chosen here; HandleGroupEvent and ProcessGroupComplete
            // use this field.
            _grouper = _groupers[_activeGroupIndex];

            // A grouper that has not run yet shows determinate progress and reports back through
            // HandleGroupEvent, which finishes on a pool thread.
            if (_grouper.RootGroup == null)
            {
                ProgressValue = 0;
                BusyMessage = MediaSupport.Instance.GetTextString("FormSelectInputByGroupChoices.Sorting");
                IndeterminateProgress = false;
                ViewBusy = true;
                // The handler is removed again by HandleGroupEvent when grouping completes, so
                // each run attaches it once.
                _grouper.GroupEvent += new GroupEventHandler(HandleGroupEvent);
                _grouper.Group();
            }
            else
            {
                IndeterminateProgress = true;
                BusyMessage = MediaSupport.Instance.GetTextString("Common.PreparingImages");
                ViewBusy = true;
                // A grouper that already ran reuses its root group and builds or restores the
                // folders at once.
                _currentGroup = _rootGroup = _grouper.RootGroup;
                CreateFolderGroupEntry();
            }
        }

        /// <summary>
        /// Just collec the root group and call method to make Folders.
        /// Nested and called in a thread by GroupCompleteCallback().
        /// </summary>
        /// <param name="args"></param>
        private void ProcessGroupComplete(object args)
        {
            // Runs on a thread pool thread queued by HandleGroupEvent; with no root group, no
            // folders are created.
            _currentGroup = _rootGroup = _grouper.RootGroup;
            if (_rootGroup == null)
            {
                return;
            }
            CreateFolderGroupEntry();
        }

        /// <summary>
        /// Handles navigation between tabs
        /// </summary>
        /// <param name="o">Transition target</param>
        private void GroupTabSelected(object o)
        {
            TabContentItem tabContentItem = o as TabContentItem;
            if (tabContentItem != null)
            {
                // Tapping the tab already selected does nothing.
                if (tabContentItem.TabSelected == true)
                {
                    return;
                }
                foreach (TabContentItem item in _tabItemControls)
                {
                    item.TabSelected = false;
                }
                tabContentItem.TabSelected = true;
                // The layouts tab opens layout selection regardless of the current view.
                if (tabContentItem.TabTag != null
                    && tabContentItem.TabTag.ToString() == "MultiPanelProductXL.LayoutsTab")
                {
                    StateView = FORM_STATE_VIEWS.ProductSelectionView;
                    return;
                }
                // Leaving layout selection returns to the view that fits the selected thumbnail:
                // the product list if none, edits for a product and extraction for a video.
                if (StateView == FORM_STATE_VIEWS.ProductSelectionView)
                {
                    if( SelectedThumbNailItem == null )
                    {
                        StateView = FORM_STATE_VIEWS.ProductView;
                        return;
                    }
                    if (SelectedThumbNailItem.ThumbNailType == TnType.Product)
                    {
                        StateView = FORM_STATE_VIEWS.ProductEditsView;
                        return;
                    }
                    if (SelectedThumbNailItem.ThumbNailType == TnType.Video)
                    {
                        StateView = FORM_STATE_VIEWS.VideoExtractionView;
                        return;
                    }
                }
                else if (StateView == FORM_STATE_VIEWS.FolderView)
                {
                    // In the folder list a grouper tab switches grouping; re-entering FolderView
                    // reselects the tab that matches the new active index.
                    _activeGroupIndex = tabContentItem.TabIndex;
                    BeginGrouping(null);
                    StateView = FORM_STATE_VIEWS.FolderView;
                }
                else if (!tabContentItem.UseAlternateTabButtonText)
                {
                    // In other views a grouper tab that is not showing a folder name also switches
                    // grouping and returns to the folder list.
                    _activeGroupIndex = tabContentItem.TabIndex;
                    BeginGrouping(null);
                    StateView = FORM_STATE_VIEWS.FolderView;
                }

            }
        }

        /// <summary>
        /// Gets the array of "real" (non-null) grouping algorithms.
        /// </summary>
        /// <returns>An array of grouping algorithms.</returns>
        private IGroup[] GetRealUsableGroupAlgs()
        {
            // Keeps the order of the usable groupers, dropping those IsGrouperAllowed rejects.
            ArrayList trueGroupers = new ArrayList();
            foreach (IGroup grouper in this._groupers)
            {
                if (IsGrouperAllowed(grouper))
                {
                    trueGroupers.Add(grouper);
                }
            }

            return (IGroup[])trueGroupers.ToArray(typeof(IGroup));
        }

        /// <summary>
        /// Initialize the collection of TabContentItem objects that comprise the collection of grouping tabs.
        /// </summary>
        private void InitGroupTabCollection()
        {
            int index = 0;
            // Tabs are built once while the collection is empty; ClearOutEverything empties it so
            // the next entry rebuilds them.
            if (_tabItemControls.Count == 0)
            {
                foreach (IGroup grouper in _groupers)
                {
                    // The "All" grouper gets no tab when the IPR transfer limit is exceeded, and
                    // the album grouper none unless the device searches by album.
                    if (grouper.Name == GroupSortAlgBase.ALL_GROUPER_ALG_NAME
                        && IsGroupByAllAllowed == false)
                    {
                        continue;
                    }
                    if (grouper.Name == GROUP_BY_ALBUM && IsGroupByAlbumAllowed == false)
                    {
                        continue;
                    }

                    TabContentItem tabItem = new TabContentItem();
                    // TabIndex is the grouper's position in _groupers, which BeginGrouping indexes.
                    tabItem.TabIndex = Array.IndexOf(_groupers, grouper);
                    // Uses a phone-specific text key when a translation for it exists.
                    tabItem.TabButtonText = PhoneSpecificKeyIfTranslationExists("GroupNameXL." + grouper.Name);
                    tabItem.AutomationName = "GroupNameXL." + grouper.Name;
                    tabItem.TabIndex = Array.IndexOf(_groupers, grouper);
                    // The first visible grouper tab starts selected, whatever its position in
                    // _groupers.
                    tabItem.TabSelected = index == 0;
                    tabItem.TabVisible = Visibility.Visible;
                    tabItem.Command = GroupTabSelectedCommand;

                    _tabItemControls.Add(tabItem);
                    index++;
                }

                // The layouts tab is appended after the grouper tabs, hidden; GroupTabSelected
                // recognises it by its TabTag.
                _switchProductTab = new TabContentItem();
                _switchProductTab.TabIndex = index;

                _switchProductTab.TabButtonText = "MultiPanelProductXL.LayoutsTab";
                _switchProductTab.AutomationName = "_switchProduct";
                _switchProductTab.TabTag = "MultiPanelProductXL.LayoutsTab";
                _switchProductTab.TabIndex = index;
                // It starts selected only when no grouper tab was added.
                _switchProductTab.TabSelected = index == 0;
                _switchProductTab.TabVisible = Visibility.Collapsed;
                _switchProductTab.Command = GroupTabSelectedCommand;

                _tabItemControls.Add(_switchProductTab);
                
                // Reassigning the same collection raises the TabItems change notification for the
                // view.
                TabItems = _tabItemControls;
            }
        }

        /// <summary>
        /// General method to generate the initial list of folders for the first tab view the user sees when entering the form.
        /// </summary>
        private void CreateFolderGroupEntry()
        {
            // Folders for a grouper are built once and cached; later visits to the same tab reuse
            // them.
            if (!_groupDictionary.ContainsKey(_activeGroupIndex))
            {
                _groupDictionary.Add(_activeGroupIndex, new List<TnFolder>());
                CreateGroupFolderModels(_currentGroup);
            }
            // A List of TnFolder is published, which SelectedFolderIndex and _kickoff_Tick cast
            // to.
            FolderTabItems = _groupDictionary[_activeGroupIndex];
            ProgressValue = 100;
            ViewBusy = false;
            // Allows the folder count timer to stop once the first folder thumbnail has loaded.
            _folderGroupCreated = true;
        }

        /// <summary>
        /// Take the group information and convert it into TnFolder objects.  Adds the TnFolder objects to the _folderModelCollection.
        /// </summary>
        /// <param name="groupInfo">The group cookie cutter.</param>
        private void CreateGroupFolderModels(IGroupInfo groupInfo)
        {
            // Walks the group tree depth first, parent before children; a group adds a folder only
            // when it has at least one accepted source.
            if (groupInfo.NumberOfSources > 0)
            {
                if (GroupContainsDesiredSources(groupInfo.SourceList))
                {
 	                // The shared render queue is initialised once, from the first renderable
 	                // source of the first folder that qualifies.
 	                if (!ConcurrentRenderQ.IsInitialized)
                    {                       
                        ConcurrentRenderQ.Init(GetInputSourceToRender(groupInfo.SourceList));
                    }

                    // Every folder renders through the same queue, and large thumbnails are
                    // requested.
                    TnFolder folderModel = new TnFolder(groupInfo);
                    folderModel.RenderQ = ConcurrentRenderQ;
                    folderModel.LargeVersion = true;
                    _groupDictionary[_activeGroupIndex].Add(folderModel);
                }
            }

            // Subgroups are visited even when the parent added no folder.
            ArrayList subGroupInfo = groupInfo.SubGroups;
            foreach (IGroupInfo subInfo in subGroupInfo)
            {
                CreateGroupFolderModels(subInfo);
            }
        }

        /// <summary>
        /// Determine if a certain set of sources are actually ones we want to display (ie., allowed types) and contain one or more elements.
        /// </summary>
        /// <param name="sources">The sources</param>
        /// <returns>true if real sources, false if filtered</returns>
        private bool GroupContainsDesiredSources(ArrayList sources)
        {
            // True as soon as one source is accepted; an empty list gives false.
            bool result = false;
            foreach (ISource source in sources)
            {
                if (IncludeSource(source))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        private void InitBatchInformation(int tabIndex, int groupIndex, ISource[] sources)
        {
            ISession theSession = SessionManager.Instance.GetTaskSession(State.TaskId);
            Hashtable sessionState = (Hashtable)theSession.GetBusinessObject("session-state");
            // The batch cache lives in State so it outlives this controller between entries.
            if (!State.Contains("large-image-set-batch-information"))
            {
                _largeImageSetBatch = new LargeImageSetBatchInformation();
                State["large-image-set-batch-information"] = _largeImageSetBatch;
            }
            else
            {
                _largeImageSetBatch = State["large-image-set-batch-information"] as LargeImageSetBatchInformation;
            }

            // In scanner mode the batch for tab 0, folder 0 is rebuilt from the current collection
            // on each call, replacing any cached one.
            if (sessionState != null && sessionState.ContainsKey("current-input-source-collection") && FunctioningInBatchScannerMode)
            {
                string inputSourceCollection = sessionState["current-input-source-collection"].ToString();
                _currentBatch = CreateBatchInformation(inputSourceCollection);
                if (_largeImageSetBatch.ContainsGroup(0,0))
                {
                    _largeImageSetBatch.ClearGroupInformation(0,0);
                }
			    _largeImageSetBatch.AddInformationForGroup(0, 0, _currentBatch);
            }

            // A cached batch is reused and its collection becomes the current one again, so
            // earlier edits and selection are kept.
            if (_largeImageSetBatch.ContainsGroup(tabIndex, groupIndex))
            {
                _currentBatch = _largeImageSetBatch.GetInformationForGroup(tabIndex, groupIndex) as ItemBatchInformation;
                sessionState["current-input-source-collection"] = _currentBatch.InputSourceCollection;
            }
            else
            {
                // Otherwise a new collection is created, the folder's sources are added to it and
                // the new batch starts with no selection.
                string newInputSourceCollection = CreateNewInputSourceCollection(_mike, sessionState);

                _mike.AddSources(sources, newInputSourceCollection, (string)State["application-name"]);
                _currentBatch = CreateBatchInformation(newInputSourceCollection);
                _currentBatch.SelectedIndex = -1;
                _logger.LogInfo("ItemBatchInformation contains {0} products.", _currentBatch.Count);
                _largeImageSetBatch.AddInformationForGroup(tabIndex, groupIndex, _currentBatch);

                // The stale image index from an earlier batch is removed so it is not applied to
                // the new one.
                State.Remove("context-image-index");
            }
        }

        /// <summary>
        /// currently we assume an IScanCaptureDevice or an IDocumentScanCaptureDevice 
        /// means a SBSW
        /// </summary>
        private bool FunctioningInBatchScannerMode
        {
            get
            {
                // Resolves the device lazily so the check works before GetSourceCountAndGroupers
                // has run.
                if (null == _device)
                {
                    _device = (ICaptureDevice)DeviceManager.Instance.GetDevice(CurrentDeviceIdentifier);
                }
                if (null != _device)
                {
                    // True only for scan and document scan capture devices; a null device gives
                    // false.
                    if (_device is IScanCaptureDevice 
                        || _device is IDocumentScanCaptureDevice)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Batch for a single product item, used to hand one video to the extraction workflow.
        /// </summary>
        protected virtual ItemBatchInformation CreateBatchInformation(IProductItem prodItem)
        {
            return new ItemBatchInformation(State, prodItem);
        }

        /// <summary>
        /// Batch over a whole input source collection, used for folder contents.
        /// </summary>
        protected virtual ItemBatchInformation CreateBatchInformation(string inputSourceCollection)
        {
            return new ItemBatchInformation(State, inputSourceCollection);
        }

        #endregion

        #region Edit panel activity

        /// <summary>
        /// Same effect as SetEditButtonOptions.
        /// </summary>
        public void SetViewableEditButtonNames(string[] edits)
        {
            _editOptNames = edits;
        }

        private void BlockNextEditUntilCurrentEditFinishes()
        {
            // The first press starts a one-shot timer for the current interval and sets the block
            // flag; the tick clears both.
            if (_blockEditTimer == null)
            {
                _blockEditTimer = new DispatcherTimer(DispatcherPriority.Normal);
                _blockEditTimer.Interval = new TimeSpan(0, 0, 0, 0, _blockEditTimerInterval);
                _blockEditTimer.Tick += new EventHandler(_blockColorEffectsTimer_Tick);
                _blockEditTimer.Start();

                _blockEditToFinishLastEdit = true;
            }
            else
            {
                // When the timer already exists the window grows by 350 ms per call; for example,
                // 350 becomes 700.
                _blockEditTimerInterval += 350;
                _blockEditTimer.Interval = new TimeSpan(0, 0, 0, 0, _blockEditTimerInterval);
                _blockEditToFinishLastEdit = true;
            }
        }

        /// <summary>
        /// Gets the number of edit buttons to show, at most MAX_EDIT_BUTTONS.
        /// </summary>
        private int NumberOfEditButtonItems
        {
            get
            {
                // For example, six configured names give four buttons; null or empty gives none.
                if (_editOptNames != null && _editOptNames.Length > 0)
                {
                    if (_editOptNames.Length < MAX_EDIT_BUTTONS)
                    {
                        return _editOptNames.Length;
                    }
                    else
                    {
                        return MAX_EDIT_BUTTONS;
                    }
                }
                return 0;
            }
        }

        private void InitEditButtonControls()
        {
            // The popup is refreshed first so its visible edit count is current for the MoreEdits
            // checks below.
            PrepareMoreEditsPopup();

            ObservableCollection<object> editSource = new ObservableCollection<object>();
            bool initMode = false;
            // Init mode builds the buttons from the configured names; otherwise the cached buttons
            // are reused.
            if (EditButtonSources == null)
            {
                initMode = true;
                ObservableCollection<object> allEditItems = new ObservableCollection<object>();
                for (int i = 0; i < NumberOfEditButtonItems; i++)
                {
                    string editName = _editOptNames[i];
                    EditOptions opt = EditOptions.None;
                    try
                    {
                        // A name that does not parse as an EditOptions value falls back to None.
                        opt = (EditOptions)Enum.Parse(typeof(EditOptions), editName);
                    }
                    catch { }

                    // SubscribeToEditControlHelperEvents replaces the helper with a new instance
                    // and attaches to that one, which is the one kept in the field.
                    if (_editControlHelper == null)
                    {
                        _editControlHelper = new EditControlHelper();
                        SubscribeToEditControlHelperEvents();
                    }

                    ContentItem_EditButton editItem = _editControlHelper.GetEditButtonInfo(opt, SelectedThumbNailProduct, State);

                    if (editItem != null && editItem.IsVisible)
                    {
                        // The MoreEdits button is not shown when the popup would have no items.
                        if (opt.Equals(EditOptions.MoreEdits) && ((MoreEditsPopupViewModel)MoreEditsPopupController).NumVisibleEditItems == 0)
                        {
                            continue;
                        }
                        editSource.Add(editItem);
                    }
                    if (editItem != null)
                    {
                        // The cache keeps every button allowed in the user mode, visible or not,
                        // so later rebuilds can re-query them per product.
                        if (initMode && editItem.IsAvailablePerUserMode())
                        {
                            allEditItems.Add(editItem);
                        }
                    }

                }
                EditButtonSources = allEditItems;
            }
            else
            {
                // The cached buttons are reused in order; MoreEdits is again skipped when the
                // popup is empty.
                foreach (var obj in EditButtonSources)
                {
                    ContentItem_EditButton eb = (ContentItem_EditButton)obj;
                    if ((eb.Code == EditOptions.MoreEdits) && (((MoreEditsPopupViewModel)MoreEditsPopupController).NumVisibleEditItems == 0))
                    {
                        continue;
                    }
                    // Buttons flagged to follow the selected product are re-queried and shown only
                    // if now visible; the others are reused unchanged.
                    if (((ContentItem_EditButton)obj).ReconfigurePerSelectedProduct)
                    {
                        if (_editControlHelper == null)
                        {
                            _editControlHelper = new EditControlHelper();
                            SubscribeToEditControlHelperEvents();
                        }

                        ContentItem_EditButton editItem = _editControlHelper.GetEditButtonInfo(eb.Code, SelectedThumbNailProduct, State);

                        if (editItem != null && editItem.IsVisible)
                        {
                            editSource.Add(editItem);
                        }
                    }
                    else
                    {
                        editSource.Add(obj);
                    }
                }
            }
            // Replacing the collection raises EditControls so the view rebinds the button row.
            EditControls = editSource;
        }

        /// <summary>
        /// Set up the MoreEdits popup.
        /// </summary>
        private void PrepareMoreEditsPopup()
        {
            // The first call initialises the popup for the selected product; later calls refresh
            // its items.
            if (!_moreEditsPopupInitialized)
            {
                ((MoreEditsPopupViewModel)MoreEditsPopupController).Init(SelectedThumbNailProduct, State);
                _moreEditsPopupInitialized = true;
            }
            else
            {
                ((MoreEditsPopupViewModel)MoreEditsPopupController).RefreshMoreEditsItems(SelectedThumbNailProduct, State);
            }
        }

        private ObservableCollection<object> EditButtonSources
        {
            get
            {
                return _editButtonSources;
            }
            set
            {
                _editButtonSources = value;
            }
        }

        #endregion

        /// <summary>
        /// Use the DataProvider to update the thumbnail collection so we can switch pages between images.
        /// </summary>
        private void LoadThumbNails()
        {
            // When folder grouping did not initialise the queue, it is initialised from the
            // batch's first item.
            if (!ConcurrentRenderQ.IsInitialized)
            {
                ConcurrentRenderQ.Init(_currentBatch.GetIRenderable(0));
            }

            // The provider reads from the current batch, so InitBatchInformation must have run
            // first.
            _thumbnailProvider = new TnProductItemDataProvider(_currentBatch, ConcurrentRenderQ);
            

            // This will allow us to add in new TnVideo objects that signal an impending file read attempt.
            _itemThumbnails = new ObservableCollection<object>((List<object>)_thumbnailProvider.FetchAll());

            Thumbnails = _itemThumbnails;

            // Runs on the worker thread when called from InitBatchAndLoadThumbnails, and on the UI
            // thread from SelectRootFolder.
            ViewBusy = false;
        }

        /// <summary>
        /// Automatically select the root folder ( which is index 0).
        /// </summary>
        private void SelectRootFolder()
        {
            // The scanner path opens the first folder synchronously, without the background worker
            // SelectedFolderIndex uses.
            List<TnFolder> folders = FolderTabItems as List<TnFolder>;
            folders[0].IsSelected = true;
            // The batch key is the active tab and folder 0.
            InitBatchInformation(_activeGroupIndex, 0, folders[0].Sources);
            StateView = FORM_STATE_VIEWS.ProductView;
            IndeterminateProgress = true;
            BusyMessage = MediaSupport.Instance.GetTextString("Common.PreparingImages");
            ViewBusy = true;
            LoadThumbNails();
        }

        /// <summary>
        /// Gets/Sets the selected folder index
        /// </summary>
        public int SelectedFolderIndex
        {
            get
            {
                // Returns the first selected folder, or -1 when none is selected or the folder
                // list is not a List of TnFolder.
                List<TnFolder> folders = FolderTabItems as List<TnFolder>;
                int selectedIndex = -1;
                if (folders != null)
                {
                    for (int ii = 0; ii < folders.Count; ii++)
                    {
                        if (folders[ii].IsSelected)
                        {
                            selectedIndex = ii;
                            break;
                        }

                    }
                }
                return selectedIndex;
            }
            set
            {
                List<TnFolder> folders = FolderTabItems as List<TnFolder>;

                if (folders != null)
                {
                    // Has an effect only in FolderView; in other states the assignment is ignored.
                    if (StateView == FORM_STATE_VIEWS.FolderView)
                    {
                        foreach (TnFolder folder in folders)
                        {
                            folder.IsSelected = false;
                        }

                        // An out-of-range value, -1 included, leaves every folder deselected and
                        // loads nothing.
                        if (value >= 0 && value < folders.Count)
                        {
                            folders[value].IsSelected = true;
                            IndeterminateProgress = true;
                            BusyMessage = MediaSupport.Instance.GetTextString("Common.PreparingImages");
                            ViewBusy = true;

                            // Batch setup and thumbnail loading run off the UI thread; the
                            // completion handler switches to ProductView.
                            _backgroundWorker = new BackgroundWorker();
                            _backgroundWorker.WorkerReportsProgress = false;
                            _backgroundWorker.WorkerSupportsCancellation = false;
                            _backgroundWorker.DoWork += new DoWorkEventHandler(InitBatchAndLoadThumbnails);
                            _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(InitBatchAndLoadThumbnailsCompleted);

                            // The argument order is fixed: InitBatchAndLoadThumbnails reads the
                            // index first and the sources second.
                            ArrayList args = new ArrayList();
                            args.Add(value);
                            args.Add(folders[value].Sources);
                            
                            _backgroundWorker.RunWorkerAsync(args);


                            // Tabs other than the selected one collapse while a folder is open,
                            // and StateView restores them on returning to FolderView.
                            foreach (TabContentItem tci in _tabItemControls)
                            {
                                if (tci.TabTag != null && tci.TabTag.ToString() == "PrintsAndEnlargementForm.Selected")
                                {
                                    tci.TabVisible = Visibility.Visible;
                                }
                                else if (!tci.TabSelected)
                                {
                                    tci.TabVisible = Visibility.Collapsed;
                                }
                                else if (tci.TabSelected)
                                {
                                    //make the selected tab say the sub folder
                                    //title of the selected tabs page so we can navigate back
                                    tci.AlternateTabButtonText = folders[value].FolderName;
                                    tci.UseAlternateTabButtonText = true;
                                    tci.TabVisible = Visibility.Visible;
                                }
                                else
                                {
                                    tci.TabVisible = Visibility.Visible;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for the back to folders button selection.
        /// </summary>
        public void BackToFoldersClicked()
        {
            // Entering FolderView clears the selection and saves the thumbnail index in the batch.
            StateView = FORM_STATE_VIEWS.FolderView;
        }

        /// <summary>
        /// Event handler for the extract video frame button selection.
        /// </summary>
        public void ExtractVideoClicked()
        {
            //check if codec/format is supported?
            if(!IsVideoFrameExtractionSupported(SelectedThumbNailItem.Index) || !SelectedThumbNailItem.Selectable)
            {
                // Format and codec are filled into the message; either is empty when the item is
                // not a valid video source.
                string format = VideoFormat(SelectedThumbNailItem.Index);
                string codec = VideoCodec(SelectedThumbNailItem.Index);
                string messageContent = MediaSupport.Instance.GetTextStringSubst("FormVideoExtraction.UnSupportedVideoFormat", new string[]{format, codec});
                _logger.LogWarn("Video format is unsupported: format - {0} , codec - {1}", format, codec);
                _messageBoxModel.ContentText = messageContent;
                _messageBoxModel.Type = MessageWindowType.CancelOK;
                ShowMessageBox(_messageBoxModel);
                return;
            }
            //create item batch, pass in product item
            ItemBatchInformation iteminfo = CreateBatchInformation(_currentBatch[SelectedThumbNailItem.Index]);
            // The single-item batch selects that item so the extraction screen opens on it.
            iteminfo.SelectedIndex = iteminfo.GetProductItemIndex(_currentBatch[SelectedThumbNailItem.Index]);
            //add to state
            State["context-itembatch-info"] = iteminfo;
            //add index to state for puting the new product in current batch
            State["context-image-index"] = SelectedThumbNailItem.Index;
            //call workflow
            this.Navigate("extractVideo");
        }

        /// <summary>
        /// This method checks whether the index passed refers to a product item that is a video source and that it supports
        /// extraction.
        /// </summary>
        /// <param name="index">The index of the item of interest.</param>
        public virtual bool IsVideoFrameExtractionSupported(int index)
        {
            bool result = false;
            try
            {
                // Indexes past the batch count give false; any exception is logged and also gives
                // false.
                if (index < _currentBatch.Count)
                {
                    IProductItem pi = _currentBatch.GetProductItem(index, 0);
                    // Only items valid for output whose source is a VideoSource reporting frame
                    // extraction support pass.
                    if (pi != null && pi.ItemIsValidForOutput && pi.InputSource.Source is VideoSource)
                    {
                        //check codec/format
                        IVideoSource vs = pi.InputSource.Source as IVideoSource;
                        if( vs != null )
                        {
                            if( vs.FrameExtractionSupported )
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
            catch( Exception e )
            {
                _logger.LogErr("Error figuring out if the video supports video extraction...return false! {0}", e.ToString());
            }
            return result;
        }

        protected virtual string VideoFormat(int index)
        {
            // Uses the same guards as IsVideoFrameExtractionSupported and returns an empty string
            // when they fail.
            string result = "";
            try
            {
                if (index < _currentBatch.Count)
                {
                    IProductItem pi = _currentBatch.GetProductItem(index, 0);
                    if (pi != null && pi.ItemIsValidForOutput && pi.InputSource.Source is VideoSource)
                    {
                        //check codec/format
                        IVideoSource vs = pi.InputSource.Source as IVideoSource;
                        if ( vs != null )
                        {
                            result = vs.Format;
                        }
                    }
                }
           }
            catch( Exception e )
            {
                _logger.LogErr("There was a problem setting the video format...return an empty string {0}", e.ToString());
            }
            return result;
        }

        protected virtual string VideoCodec(int index)
        {
            // Uses the same guards and returns an empty string on failure, so the message still
            // shows.
            string result = "";
            try
            {
                if (index < _currentBatch.Count)
                {
                    IProductItem pi = _currentBatch.GetProductItem(index, 0);
                    if (pi != null && pi.ItemIsValidForOutput && pi.InputSource.Source is VideoSource)
                    {
                        //check codec/format
                        IVideoSource vs = pi.InputSource.Source as IVideoSource;
                        if ( vs != null )
                        {
                            result = vs.Codec;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogErr("There was a problem setting the video codec...return an empty string {0}", e.ToString());
            }

            return result;
        }

        /// <summary>
        /// If matching insertIndex found in state and matches expected index of selected video in current batch, adds all but the video product back into the 
        /// current batch at the end, in the order they were extracted.
        /// </summary>
        public void AddProductsFromVideoExtraction()
        {
            //check state for insertIndex and returned itembatchinformation
            if (State.Contains("context-itembatch-info"))
            {
                // This entry is present only after returning from the extraction workflow started
                // by ExtractVideoClicked; a thumbnail must be selected.
                ItemBatchInformation iteminfo = (ItemBatchInformation)State["context-itembatch-info"];
                
                //get products from returned item batch
                List<IProductItem> productList = new List<IProductItem>();
                int selectedIndex = 0;
                for (int i = 0; i < iteminfo.NumberOfProducts; i++)
                {
                    IProductItem tmp = iteminfo[i];
                    int tmpItemIndex = _currentBatch.GetProductItemIndex(iteminfo[i], selectedIndex);
                    // The item at the selected video's own index is left out, so only newly
                    // extracted frames are added.
                    if (tmpItemIndex != SelectedThumbNailItem.Index)
                    {
                        productList.Add(tmp);
                    }
                }
                
                //insert next to last locally
                _currentBatch.InsertNewProductItems(productList, SelectedThumbNailItem.Index);
                //call thumb provider to get TnProduct for indexes
                ArrayList tmpList = new ArrayList(productList.Count);
                // Collects the batch indexes the new items landed at.
                for (int i = 0; i < productList.Count; i ++)
                {
                    tmpList.Add(_currentBatch.GetProductItemIndex(productList[i]));
                }
                // Thumbnails are inserted in ascending order so each insert lands at its final
                // position; for example, items at 4 and 5 are inserted at 4, then 5.
                tmpList.Sort();
                for (int i = 0; i < tmpList.Count; i ++)
                {
                    InsertNewProductFromVideo((int)tmpList[i]);
                }
                // Renumbering and the refresh event happen only when something was added; the
                // state entry is removed in either case.
                if (tmpList.Count > 0)
                {
                    RefreshThumbnailIndexes();
                    RefreshThumbnails();
                }
                //clean up state
                State.Remove("context-itembatch-info");
            }
        }

        private void RefreshThumbnailIndexes()
        {
            // Each thumbnail's Index is set to its position, so indexes stay aligned with the list
            // after inserts; for example, five items get 0 to 4.
            IList thumbList = Thumbnails as IList;
            int i = 0;
            foreach (TnItem tn in thumbList)
            {
                tn.Index = i;
                i ++;
            }
        }
        /// <summary>
        /// Actual call to return a thumbnail for a frame extracted item.
        /// </summary>
        /// <param name="index"></param>
        public void InsertNewProductFromVideo(int index)
        {
            //fetch returned index of newly created product
            try{
            // Fetches the thumbnail for the single new batch item at this index and inserts it at
            // the same list position.
            IList<object> thumbnailItem = _thumbnailProvider.FetchRange(index, 1);
            if (thumbnailItem[0] is TnProduct)
            {
                TnProduct tn = thumbnailItem[0] as TnProduct;
                IList thumbnailList = Thumbnails as IList;
                tn.Index = index;
                tn.LargeVersion = true;
                // A non-product result is not inserted; any exception is logged and nothing is
                // inserted.
                thumbnailList.Insert(index, thumbnailItem[0]);
            }
            }catch(Exception e){
                _logger.LogErr("newProd at index is not a tnProd:  " + e);
                return;
            }
        }

        /// <summary>
        /// Gets the phone-specific variant of the key if a translation exists for it.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string PhoneSpecificKeyIfTranslationExists(string key)
        {
            // The phone value is read from State once and cached for later calls.
            if (!LookedForPhoneYet)
            {
                if (State.Contains("Phone"))
                {
                    Phone = (string)State["Phone"];
                }
                LookedForPhoneYet = true;
            }

            if (Phone != null)
            {
                string phoneString = key + "." + Phone;
                // A key counts as translated when the lookup returns something other than the key
                // itself; for example, "GroupNameXL.Date" becomes "GroupNameXL.Date." plus the
                // phone value only if that has text.
                if (MediaSupport.Instance.GetTextString(phoneString) != phoneString)
                {
                    key = phoneString;
                }
            }
            return key;
        }

        private string Phone { get; set; }

        private bool LookedForPhoneYet { get; set; }

        protected virtual IRenderable GetInputSourceToRender(ArrayList sources)
        {
            // Returns the first image or video source, or null if the list has neither.
            IRenderable theSource = null;
            //loop through list to find the first supported image folder
            foreach (ISource source in sources)
            {
                if (source is ImageSource || source is VideoSource)
                {
                    theSource = source as IRenderable;
                    break;
                }
            }
            return theSource;
        }

        /// <summary>
        /// Rendering queue getter.  Creates the collection if return value is currently null. 
        /// Note:  assigning a value other than null is not permitted.
        /// </summary>
        private ConcurrentRenderQueue ConcurrentRenderQ
        {
            get
            {
                // Created lazily so folders and thumbnails share one queue until ContinuePressed
                // or ClearOutEverything discards it.
                if (_concurrentRenderQ == null)
                {
                    _concurrentRenderQ = new ConcurrentRenderQueue();
                }
                return _concurrentRenderQ;
            }
            set
            {
                // Assigning null disposes and drops the queue; a non-null value throws, since the
                // property manages its own instance.
                if (value == null && _concurrentRenderQ != null)
                {
                    _concurrentRenderQ.Dispose();
                    _concurrentRenderQ = null;
                }
                else if (value != null)
                {
                    throw new ArgumentException("Assignment of non-null value to this property is not allowed.  This property mainitains its own instance.");
                }
            }
        }

        /// <summary>
        /// Gets the current image being edited.
        /// </summary>
        public virtual IRenderable GetCurrentImage()
        {
            // Returns what the SelectedThumbNailProduct setter stored under "image-to-edit".
            IRenderable img = (IRenderable)State["image-to-edit"];
            return img;
        }

        private int LayoutIndex { get; set; }

        private MultiPanelProductInstance SelectedMultiPanel { get; set; }

        private List<IMultiPanelProductInstance> IMultiPanelProductInstanceList { get; set; }

        public ObservableCollection<ProductModel> ProductModelCollection { get; set; } 

        protected virtual void SetProductInfoFromState()
        {
            // A new collection is built on each entry; StoreProductInState and ClearOutEverything
            // drop the old one.
            ProductModelCollection = new ObservableCollection<ProductModel>();

            // The loop below reads the "Products" list and the selected product from State, so
            // both entries are expected here.
            if (State != null && State.Contains("Products"))
            {
                IMultiPanelProductInstanceList = (List<IMultiPanelProductInstance>)State["Products"];
            }
            if (State != null && State.Contains("selected-product"))
            {
                SelectedMultiPanel = (MultiPanelProductInstance)State["selected-product"];
            }
            if (State != null && State.Contains("layout-index"))
            {
                LayoutIndex = (int)State["layout-index"];
            }

            ProductModel productModel;
            int i = 0;
            // One tile is created per layout of each product; for example, products with 3 and 2
            // layouts give 5 tiles numbered 0 to 4.
            foreach (IMultiPanelProductInstance panel in IMultiPanelProductInstanceList)
            {
                for (int j = 0; j < panel.MultiPanel.Layouts.Count; j++)
                {
                    productModel = new ProductModel();
                    productModel.LayoutIndex = j;
                    productModel.IMultiPanelProductInstance = panel;
                    productModel.SelectProductCommand = this.SelectProductCommand;
                    productModel.ImageKey = "MultiPanelProductXL.PanelImage";
                    productModel.TextKey = panel.ProductID;
                    productModel.PanelLayout = CreatePanelLayout(panel.MultiPanel.Layouts[j].Panels);
                    productModel.PanelList = panel.MultiPanel.Layouts[j].Panels;
                    ProductModelCollection.Add(productModel);

                    // The tile matching the stored product ID and layout index becomes selected;
                    // for example, the second product's layout 1 is tile 4.
                    if (productModel.IMultiPanelProductInstance.ProductID.Equals(SelectedMultiPanel.ProductID) && (productModel.LayoutIndex == LayoutIndex))
                    {
                        ProductSelectedIndex = i;
                    }

                    i ++;
                }
            }
            NotifyPropertyChanged("ProductModelCollection");
        }


        public int ProductSelectedIndex
        {
            get { return _selectedProductIndex; }
            set
            {
                _selectedProductIndex = value;
                NotifyPropertyChanged("ProductSelectedIndex");
            }
        }

        public int TnSelectedIndex
        {
            get { return _tnSelectedIndex; }
            set
            {
                // -1 and unchanged values are ignored, so restoring a batch with no selection
                // keeps the current index.
                if (value != -1 && value != _tnSelectedIndex)
                {
                    _tnSelectedIndex = value;
                    NotifyPropertyChanged("TnSelectedIndex");
                }
            }
        }

        /// <summary>
        /// Gets the device identifier
        /// </summary>
        protected virtual string CurrentDeviceIdentifier
        {
            get
            {
                string deviceIdentifier = string.Empty;

                try
                {
                    ISession theSession = SessionManager.Instance.GetTaskSession(State.TaskId);
                    Hashtable sessionState = (Hashtable)theSession.GetBusinessObject("session-state");

                    // Falls back to the last selected device when the current one is an empty
                    // string, and writes it back; any exception yields an empty identifier.
                    deviceIdentifier = (string)sessionState["current-capture-device"];

                    if (deviceIdentifier == "" && sessionState.ContainsKey("last-selected-capture-device"))
                    {
                        deviceIdentifier = (string)sessionState["last-selected-capture-device"];
                        sessionState["current-capture-device"] = deviceIdentifier;
                    }
                }
                catch (Exception e)
                {
                    _logger.LogErr("get_CurrentDeviceIdentifier - exception.{0}{1}", Environment.NewLine, e);
                }

                return deviceIdentifier;
            }
        }

        /// <summary>
        /// Given the user mode and configuration information, determine which file types we need to allow for to get the correct workflow behavior.
        /// </summary>
        private void InitFromStateData()
        {
            if (State.Contains("input-file-types") && (State["input-file-types"] != null))
            {
                string file_types = State["input-file-types"].ToString();
                // Replaces the default "Image" list; the flags below are recomputed from the new
                // list.
                _sourceTypes = file_types.Split(new char[] { ',' });
            }
            _videoSourceSupported = false;
            _audioSourceSupported = false;
            // "All" enables both video and audio; for example, "Image,Video" enables video only.
            for (int i = 0; i < _sourceTypes.Length; i++)
            {
                if (_sourceTypes[i].Equals("Video") || _sourceTypes[i].Equals("All"))
                {
                    _videoSourceSupported = true;
                }
                if (_sourceTypes[i].Equals("Audio") || _sourceTypes[i].Equals("All"))
                {
                    _audioSourceSupported = true;
                }
            }

            //get picture frame extraction user-mode value
            UserModeSetting vidExtractionUserMode = new UserModeSetting("UM_VIDEO_EXTRACTION_ENABLED");
            bool vidExtractionMenuItemHiddenValue = vidExtractionUserMode.Hidden;
            bool vidExtractUserModeEnabled = vidExtractionUserMode.IsEnabled("UM_VIDEO_EXTRACTION_ENABLED");

            //if vid extraction is enabled in user mode, we are doing a video extraction.
            if (vidExtractUserModeEnabled && !vidExtractionMenuItemHiddenValue)
            {
                // Video sources are allowed when the video extraction user mode is enabled and not
                // hidden, or otherwise when the media type is "CD".
                _allowVideoSources = true;
            }
            else if (State.Contains("media-type") && (State["media-type"] != null))
            {
                string media_type = State["media-type"].ToString();
                if (media_type.Equals("CD"))
                {
                    _allowVideoSources = true;
                }
            }

            // The same get-or-create as in InitBatchInformation, so the cache exists from the
            // start of the entry.
            if (!State.Contains("large-image-set-batch-information"))
            {
                _largeImageSetBatch = new LargeImageSetBatchInformation();
                State["large-image-set-batch-information"] = _largeImageSetBatch;
            }
            else
            {
                _largeImageSetBatch = State["large-image-set-batch-information"] as LargeImageSetBatchInformation;
            }
        }

        /// <summary>
        /// Clear all data and objects held
        /// </summary>
        private void ClearOutEverything()
        {
            // Cached batches are cleared and removed from State, so the next entry starts with
            // fresh collections.
            if (_largeImageSetBatch != null)
            {
                _largeImageSetBatch.ClearALL();
            }
            State.Remove("large-image-set-batch-information");

            if (_groupDictionary != null)
            {
                _groupDictionary.Clear();
            }

            if (_tabItemControls != null)
            {
                _tabItemControls.Clear();
            }

            // Collections are emptied before the references are dropped so bound views lose their
            // items as well.
            if (_itemThumbnails != null)
            {
                _itemThumbnails.Clear();
            }

            if (_thumbnails != null)
            {
                (_thumbnails as IList).Clear();
            }

            if (_currentFolderItems != null)
            {
                (_currentFolderItems as IList).Clear();
            }

            if (_folderTabItems != null)
            {
                (_folderTabItems as IList).Clear();
            }

            if(ProductModelCollection != null)
            {
                ProductModelCollection.Clear();
            }

            _largeImageSetBatch = null;
            _thumbnails = null;
            _itemThumbnails = null;
            _currentFolderItems = null;
            _folderTabItems = null;
            _currentBatch = null;
            _thumbnailProvider = null;
            _selectedThumbNailItem = null;
            _selectedThumbNailProduct = null;
            _switchProductTab = null;
            ProductModelCollection = null;
            // With the folder list already null this assignment does nothing.
            SelectedFolderIndex = -1;
            // Disposes the shared render queue.
            ConcurrentRenderQ = null;

            //make sure timers are stopped
            if (_kickoff != null)
            {
                // Each timer is stopped and detached so it cannot tick after the form is left.
                _kickoff.Stop();
                _kickoff.Tick -= new EventHandler(_kickoff_Tick);
                _kickoff.Dispose();
                _kickoff = null;
            }

            if (_folderCountTimer != null)
            {
                _folderCountTimer.Stop();
                _folderCountTimer.Tick -= new EventHandler(_folderCountTimer_Tick);
                _folderCountTimer = null;
            }

            if (_blockEditTimer != null)
            {
                _blockEditTimer.Stop();
                _blockEditTimer.Tick -= new EventHandler(_blockColorEffectsTimer_Tick);
                _blockEditTimer = null;
            }
        }

        #region sub controller event handling
        void SubscribeToSubControllerEvents()
        {
            // Detaching first makes repeated entries attach each handler only once.
            UnSubscribeFromSubControllerEvents();

            ((ColorEffectsPopupViewModel)ColorEffectsPopupController).ColorEffectCommitted += ColorEffectApplied;

            // Reading the popup properties creates the view models if needed, so the subscriptions
            // always reach an instance.
            MoreEditsPopupController.NavigationRequired += this.EditsNavigationRequired;     
        }

        void UnSubscribeFromSubControllerEvents()
        {
            if (_colorEffectsPopupViewModel != null)
            {
                _colorEffectsPopupViewModel.ColorEffectCommitted -= ColorEffectApplied;
            }

            if (_moreEditsPopupViewModel != null)
            {
                _moreEditsPopupViewModel.NavigationRequired -= this.EditsNavigationRequired;
            }

        }

        void SubscribeToEditControlHelperEvents()
        {
            // A new helper replaces the field and this one is subscribed, so the helper created by
            // the caller is replaced.
            _editControlHelper = new EditControlHelper();

            _editControlHelper.NavigationRequired += this.EditsNavigationRequired;
            _editControlHelper.RotatePictureRequested += this.RotatePicturePressed;
            _editControlHelper.MoreEditsRequested += this.MoreEditsPressed;
            _editControlHelper.ColorEffectsEditRequested += this.ColorEffectsPressed;
        }

        void UnSubscribeFromEditControlHelperEvents()
        {
            _editControlHelper = new EditControlHelper();

            _editControlHelper.NavigationRequired -= this.EditsNavigationRequired;
            _editControlHelper.RotatePictureRequested -= this.RotatePicturePressed;
            _editControlHelper.MoreEditsRequested -= this.MoreEditsPressed;
            _editControlHelper.ColorEffectsEditRequested -= this.ColorEffectsPressed;
        }
        #endregion

        public IEnumerable FolderTabItems
        {
            get
            {
               return _folderTabItems;
            }
            set
            {
                // Holds the List of TnFolder for the active tab from _groupDictionary.
                _folderTabItems = value;
                NotifyPropertyChanged("FolderTabItems");
            }
        }

        public ObservableCollection<object> EditControls
        {
            get
            {
                return _editControls;
            }
            set
            {
                _editControls = value;
                NotifyPropertyChanged("EditControls");
            }
        }

        public ObservableCollection<object> TabItems
        {
            get
            {
                return _tabItemControls;
            }
            set
            {
                // Setting the tabs replaces the field that the grouping code iterates, so both
                // views see the same collection.
                _tabItemControls = value;
                NotifyPropertyChanged("TabItems");
            }
        }

        /// <summary>
        /// Get/Set the busyMessage
        /// </summary>
        public string BusyMessage
        {
            get
            {
                return _busyMessage;
            }
            set
            {
                _busyMessage = value;
                NotifyPropertyChanged("BusyMessage");
            }
        }

        /// <summary>
        /// Get/Set the viewBusy
        /// </summary>
        public bool ViewBusy
        {
            get
            {
                return _viewBusy;
            }
            set
            {
                _viewBusy = value;
                NotifyPropertyChanged("ViewBusy");
            }
        }

        /// <summary>
        /// Get/Set the indeterminateProgress
        /// </summary>
        public bool IndeterminateProgress
        {
            get
            {
                return _indeterminateProgress;
            }
            set
            {
                _indeterminateProgress = value;
                NotifyPropertyChanged("IndeterminateProgress");
            }
        }

        public int ProgressValue
        {
            get
            {
                return _progressValue;
            }
            set
            {
                _progressValue = value;
                NotifyPropertyChanged("ProgressValue");
            }
        }

        public IEnumerable Thumbnails
        {
            get
            {
                return this._thumbnails;
            }
            set
            {
                _thumbnails = value;
                NotifyPropertyChanged("Thumbnails");
            }
        }

        public string SelectedImageLook
        {
            get { return "MultiPanelProductXL.StepOne"; }
        }

        public string CroppedImageLook
        {
            get { return "MultiPanelProductXL.StepTwo"; }
        }

        public string PreviewImageLook
        {
            get { return "MultiPanelProductXL.StepThree"; }
        }

        private void _kickoff_Tick(object sender, EventArgs e)
        {
            List<TnFolder> folders = FolderTabItems as List<TnFolder>;
            if (folders == null)
            {
                // Grouping is still running; try again on the next tick.
                return;
            }

            // Once the folder list exists the timer is stopped and disposed, so this runs once.
            if (_kickoff != null)
            {
                _kickoff.Stop();
                _kickoff.Tick -= new EventHandler(_kickoff_Tick);
                _kickoff.Dispose();
                _kickoff = null;
            }

            // Opens the first folder only if nothing is selected and folders exist; an empty list
            // just stops the timer.
            if (SelectedThumbNailItem == null && folders.Count > 0)
            {
                SelectRootFolder();
            }
        }

        /// <summary>
        /// Handles group tick events (which are interspersed throughout the grouping operations).
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="args">GroupingEventArgs</param>
        protected virtual void HandleGroupEvent(object sender, EventArgs args)
        {
            try
            {
                GroupEventArgs gEventArgs = args as GroupEventArgs;
                if (gEventArgs == null)
                {
                    _logger.LogWarn("Unknown event args received in HandleGroupEvent().");
                    return;
                }

                // We need to provide some indication of progress to screen so user feels that we're doing something during grouping (when there are like ~100s);  thankfully,
                // we get a GroupEventArgs.GroupEventType_Progress every 10 items (in Velneto.RetailPlatform.Input.Grouping.Group.HandleSourceExposed() when we say:
                // ProgressPercentage = (int)((float)_numSourcesExposed / _numSources * 100);

                if (gEventArgs._groupEventType == GroupEventArgs.GroupEventType.Progress)
                {
                    // Progress arrives as a percentage and drives the determinate bar shown by
                    // BeginGrouping.
                    ProgressValue = gEventArgs._progress;
                }
                else if (gEventArgs._groupEventType == GroupEventArgs.GroupEventType.Complete)
                {
                    // Remove self as listener, then treat it as a group event.
                    _grouper.GroupEvent -= new GroupEventHandler(HandleGroupEvent);
                    // Completion detaches this handler and finishes folder creation on a pool
                    // thread.
                    System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ProcessGroupComplete));
                }
            }
            catch (Exception e)
            {
                _logger.LogErr("HandleGroupEvent caught an exception : " + e.ToString());
                // Exceptions are logged and rethrown to the grouper that raised the event.
                throw e;
            }
        }

        private void InitBatchAndLoadThumbnails(object sender, DoWorkEventArgs args)
        {
            // The list holds the folder index first and its sources second, as built by the
            // SelectedFolderIndex setter.
            ArrayList argsList = args.Argument as ArrayList;
            int groupIndex = (int)argsList[0];
            ISource[] folders = argsList[1] as ISource[];
            // The batch key uses the tab active when the worker runs.
            int tabIndex = _activeGroupIndex;
            InitBatchInformation(tabIndex, groupIndex, folders);

            LoadThumbNails();
        }

        private void InitBatchAndLoadThumbnailsCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            // The worker is used once: handlers are detached and it is disposed, so
            // SelectedFolderIndex creates a new one each time.
            _backgroundWorker.DoWork -= new DoWorkEventHandler(InitBatchAndLoadThumbnails);
            _backgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(InitBatchAndLoadThumbnailsCompleted);
            _backgroundWorker.Dispose();
            _backgroundWorker = null;

            // Raised through the synchronization context captured when the worker started, so the
            // view switch happens there.
            StateView = FORM_STATE_VIEWS.ProductView;

            // Restores the thumbnail selection saved in the batch; a new batch's -1 is ignored by
            // the setter.
            TnSelectedIndex = _currentBatch.SelectedIndex;
        }

        private void _blockColorEffectsTimer_Tick(object sender, EventArgs e)
        {
            // The timer is one-shot: it stops itself, lifts the block and resets the window to 350
            // ms.
            if (_blockEditTimer == null)
            {
                return;
            }

            _blockEditTimer.Stop();
            _blockEditTimer.Tick -= new EventHandler(_blockColorEffectsTimer_Tick);
            _blockEditTimer = null;

            _blockEditToFinishLastEdit = false;
            _blockEditTimerInterval = 350;
        }

        private void ColorEffectApplied()
        {
            // Redraws the selected product after a colour effect is committed.
            SelectedThumbNailProduct.RefreshImage();
        }

        /// <summary>
        /// Event handler for rotate press action.
        /// </summary>
        private void RotatePicturePressed()
        {
            if (SelectedThumbNailProduct == null)
            {
                return;
            }
            // Presses during the block window are ignored so a new rotate does not start before
            // the last one finishes.
            if (!_blockEditToFinishLastEdit)
            {
                SelectedThumbNailProduct.RotateImage();
                BlockNextEditUntilCurrentEditFinishes();
            }
        }

        /// <summary>
        /// Event handler for showing the "More edits" popup.
        /// </summary>
        private void MoreEditsPressed()
        {
            if (SelectedThumbNailProduct != null)
            {
                ((MoreEditsPopupViewModel)MoreEditsPopupController).ShowPopup(SelectedThumbNailProduct, State);
            }
        }

        /// <summary>
        /// Event handler for opening color effects options.
        /// </summary>
        private void ColorEffectsPressed()
        {
            if (!_blockEditToFinishLastEdit)
            {
                ((ColorEffectsPopupViewModel)ColorEffectsPopupController).ShowPopup(GetCurrentImage(), _currentBatch);
                // Colour effects block for 1000 ms instead of the default 350.
                _blockEditTimerInterval = 1000;
                BlockNextEditUntilCurrentEditFinishes();
            }
        }

        /// <summary>
        /// Event handler for launching an edit from the More Edits popup.
        /// </summary>
        /// <param name="launchName">The name of the edit to launch.</param>
        private void EditsNavigationRequired(string launchName)
        {
            // Nothing happens with no selected product or a blank launch name.
            if (SelectedThumbNailProduct != null && !string.IsNullOrWhiteSpace(launchName))
            {
                // Let's remove the crop from the edit chain so adding text can get a proper pre-existing crop rect.
                // This is a stop gap for paf and poc since they automatically apply a crop.
                if (launchName == "addText" || launchName == "modifyText")
                {
                    IEditImage editingImage = SelectedThumbNailProduct.GetProductItem.ItemDataSupplier as IEditImage;
                    IEditFormHelper tmpEditHelper = null;
                    Roi initialCrop = null;
                    try
                    {
                        // need to only remove crop edit if cc does not exist
                        if (!editingImage.EditIsInChain(EditNames.CreativeComposeName))
                        {
                            // The crop region is read from the crop edit if present, otherwise
                            // from the product input crop, and that edit is removed.
                            if (editingImage.EditIsInChain(EditNames.CropName))
                            {
                                tmpEditHelper = editingImage.BeginEdit(EditNames.CropName, false);
                                initialCrop = tmpEditHelper.ReadNamedRoiParameter(ParameterNames.CropRegion);
                                editingImage.RemoveEdit(EditNames.CropName);
                            }
                            else
                            {
                                tmpEditHelper = editingImage.BeginEdit(EditNames.ProductInputCropName, false);
                                initialCrop = tmpEditHelper.ReadNamedRoiParameter(ParameterNames.CropRegion);
                                editingImage.RemoveEdit(EditNames.ProductInputCropName);
                            }
                            // Commits the removal; on an exception the edit is ended without
                            // committing.
                            editingImage.EndEdit(true);
                            tmpEditHelper = null;
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.LogWarn("An exception occurred while in FormPrintsAndEnlargementsXLController.AddTextPressed(), while attempting to remove crop from the edit chain in preparati" +
                            "on for adding text: {0}", e.ToString());
                        editingImage.EndEdit(false);
                        tmpEditHelper = null;
                    }

                    // "text-edit-viewport-roi" should not be reset unless we did not remove the crop from the image in FormPrintsAndEnlargementXLController.AddTextPressed()
                    if (!editingImage.EditIsInChain(EditNames.CreativeComposeName))
                    {
                        // The viewport is stored only when no creative compose edit exists; it is
                        // null if no crop was read.
                        State["text-edit-viewport-roi"] = initialCrop;
                    }
                }
                // Set the bool before the Navigate call so it can be ready to be used when the form is entered...
                _fromEditNavigation = true;

                // Navigates to the workflow step named by the launch name.
                this.Navigate(launchName);
            }
        }
        /// <summary>
        /// Layout for the preview image
        /// </summary>
        public PrintPanelLayoutDescription PreviewPanelLayout
        {
            get
            {
                return _previewPanelLayout;
            }
            set
            {
                _previewPanelLayout = value;
                // The crop view gets its own copy so the preview and crop layouts do not share
                // PrintPanel objects.
                CropPanelLayout = DeepPanelLayoutCopy(value);
                NotifyPropertyChanged("PreviewPanelLayout");
            }
        }

        /// <summary>
        /// Layout for the cropping image
        /// </summary>
        public PrintPanelLayoutDescription CropPanelLayout
        {
            get
            {
                return _cropPanelLayout;
            }
            set
            {
                _cropPanelLayout = value;
                NotifyPropertyChanged("CropPanelLayout");
            }
        }

        /// <summary>
        /// Helper method for panel layout.
        /// </summary>
        /// <param name="layout">Layout to be deep copied.</param>
        /// <returns>Returns a deep copy of the passed in layout.</returns>
        private PrintPanelLayoutDescription DeepPanelLayoutCopy(PrintPanelLayoutDescription layout)
        {
            PrintPanelLayoutDescription rtnPanel = null;
            // A null layout yields null.
            if (layout != null)
            {
                List<PrintPanel> panelsList = new List<PrintPanel>();
                PrintPanel printPanel;
                foreach (PrintPanel panel in layout.PrintPanels)
                {
                    // Each panel is rebuilt with the same print size, trimmed bounds and tag.
                    printPanel = new PrintPanel(panel.PrintSizeInches, panel.TrimmedAreaBoundsInches, panel.Tag);
                    panelsList.Add(printPanel);
                }
                rtnPanel = new PrintPanelLayoutDescription(panelsList);
            }
            return rtnPanel;
        }

        private void _testLayoutRoiTimer_Tick(object sender, EventArgs e)
        {
            if (_testLayoutRoiTimer == null)
            {
                return;
            }
            // One-shot timer: it stops and drops itself before testing the framing.
            _testLayoutRoiTimer.Stop();
            _testLayoutRoiTimer.Tick -= new EventHandler(_testLayoutRoiTimer_Tick);
            _testLayoutRoiTimer = null;
            try
            {
                // Applies the framing to the multi-panel product for a trial, then asks the view
                // to re-read IsResolutionOk; exceptions are ignored.
                if (CurrentProductModel != null)
                {
                    MultiPanelProductInstance mp = CurrentProductModel.IMultiPanelProductInstance as MultiPanelProductInstance;
                    ProductEdits input = SelectedThumbNailProduct.GetProductItem.ItemDataSupplier as ProductEdits;
                    Roi mRoi = new Roi(new System.Drawing.RectangleF((float)LayoutRoi.TopLeft.X, (float)LayoutRoi.TopLeft.Y, (float)LayoutRoi.Size.Width, (float)LayoutRoi.Size.Height));

                    // Store the original ROI so we can reset it later...
                    _resetForRoi = input.RegionOfInterest;

                    // Set the ROI here for the product...
                    mp.MultiPanel.SelectedLayoutIndex = CurrentProductModel.LayoutIndex;
                    mp.MultiPanel.Input = input;
                    mp.MultiPanel.Input.RegionOfInterest = mRoi;

                    // Reading IsResolutionOk also restores the saved region, so the trial framing
                    // does not persist.
                    NotifyPropertyChanged("IsResolutionOk");
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Get '/Set the layoutRoi
        /// </summary>
        public Rect LayoutRoi
        {
            get
            {
                return _layoutRoi;
            }
            set
            {
                // Equal rectangles are ignored, so repeated bindings do not reschedule the check.
                if (!value.Equals(_layoutRoi))
                {
                    _layoutRoi = value;
                    if (SelectedThumbNailProduct != null && CurrentProductModel != null)
                    {
                        // The timer is created once per pending check and dropped by its tick.
                        if (_testLayoutRoiTimer == null)
                        {
                            _testLayoutRoiTimer = new DispatcherTimer(DispatcherPriority.Normal);
                            _testLayoutRoiTimer.Tick += new EventHandler(_testLayoutRoiTimer_Tick);
                        }
                        // The check runs 300 ms later, and only when a product and a layout are
                        // both chosen.
                        _testLayoutRoiTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
                        _testLayoutRoiTimer.Start();
                    }
                    NotifyPropertyChanged("LayoutRoi");
                }
            }
        }

        /// <summary>
        /// Gets the resolution of the composition.
        /// </summary>
        public Visibility IsResolutionOk
        {
            get
            {
                _isResWarnVisible = Visibility.Hidden;
                // The warning shows when the chosen layout reports ResolutionOK false; with no
                // layout chosen it stays hidden.
                if (CurrentProductModel != null && !CurrentProductModel.IMultiPanelProductInstance.MultiPanel.Layouts[CurrentProductModel.LayoutIndex].ResolutionOK)
                {
                    _isResWarnVisible = Visibility.Visible;
                }
                // The getter also restores the saved region of interest and sets the product's
                // quantity to 0.
                ResetRegionOfInterest();

                return _isResWarnVisible;
            }
        }

        private void ResetRegionOfInterest()
        {
            // Both a selected product and a chosen layout are needed; otherwise nothing is
            // changed.
            if (SelectedThumbNailProduct != null && CurrentProductModel != null)
            {
                ProductEdits input = SelectedThumbNailProduct.GetProductItem.ItemDataSupplier as ProductEdits;
                MultiPanelProductInstance mp = CurrentProductModel.IMultiPanelProductInstance as MultiPanelProductInstance;

                // Reset the region of interest on the multipanel instance
                input.RegionOfInterest = _resetForRoi;
                // Writes the saved region back through the multi-panel product for the chosen
                // layout.
                mp.MultiPanel.SelectedLayoutIndex = CurrentProductModel.LayoutIndex;
                mp.MultiPanel.Input = input;
                mp.MultiPanel.Input.RegionOfInterest = _resetForRoi;

                // Make sure it is not anomalous...
                mp.Quantity = 0;
            }
        }

        public string ResolutionWarning
        {
            get { return "TnProduct.WarningGlyph"; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                try
                {
                    // Exceptions thrown by property change handlers are swallowed so a failing
                    // binding cannot break the setter that raised it.
                    PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
                catch { }
            }
        }
    }
}
