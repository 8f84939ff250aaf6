using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.AppObjects;
using Velneto.PM.WPF.CommonXL;
using Velneto.RetailPlatform.Imaging.ImageObjects;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.WPF.Models
{
    public enum MessageWindowType
    {
        OK,
        CancelOK
    }

    /// <summary>What a kiosk message window shows: text, kind, button texts and the OK command.</summary>
    public class MessageBoxModel
    {
        public string ContentText { get; set; }
        public MessageWindowType Type { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
        public ICommand OkCommand { get; set; }
    }

    /// <summary>One tab button of a tab strip.</summary>
    public class TabContentItem : INotifyPropertyChanged
    {
        private bool _tabSelected;
        private Visibility _tabVisible;
        private bool _useAlternateTabButtonText;

        public event PropertyChangedEventHandler PropertyChanged;

        public int TabIndex { get; set; }
        public string TabButtonText { get; set; }
        public string AlternateTabButtonText { get; set; }
        public string AutomationName { get; set; }
        public object TabTag { get; set; }
        public ICommand Command { get; set; }

        public bool TabSelected
        {
            get { return _tabSelected; }
            set { _tabSelected = value; Notify("TabSelected"); }
        }

        public Visibility TabVisible
        {
            get { return _tabVisible; }
            set { _tabVisible = value; Notify("TabVisible"); }
        }

        public bool UseAlternateTabButtonText
        {
            get { return _useAlternateTabButtonText; }
            set { _useAlternateTabButtonText = value; Notify("UseAlternateTabButtonText"); }
        }

        private void Notify(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>A button of a panel, with the command it runs.</summary>
    public class ContentItem
    {
        public ICommand Command { get; set; }
        public string TextKey { get; set; }
    }

    /// <summary>The edit buttons a picture screen can show (its EditOptionsNames attribute names them).</summary>
    public enum EditOptions
    {
        None,
        RotatePicture,
        ColorEffects,
        MoreEdits,
        AddText
    }

    public class ContentItem_EditButton : ContentItem
    {
        public EditOptions Code { get; set; }
        public bool IsVisible { get; set; }

        /// <summary>True when the button changes with the picture (adding text becomes modifying it).</summary>
        public bool ReconfigurePerSelectedProduct { get; set; }

        /// <summary>
        /// Any code other than None is available.
        /// </summary>
        public bool IsAvailablePerUserMode()
        {
            return Code != EditOptions.None;
        }
    }

    /// <summary>Builds the edit buttons; pressing one raises the request its screen handles.</summary>
    public class EditControlHelper
    {
        public event Action<string> NavigationRequired;
        public event Action RotatePictureRequested;
        public event Action MoreEditsRequested;
        public event Action ColorEffectsEditRequested;

        public ContentItem_EditButton GetEditButtonInfo(EditOptions option, TnProduct product, State state)
        {
            // The text key defaults to "EditButton." plus the option name, e.g.
            // "EditButton.RotatePicture". None gives a hidden button with no command.
            var button = new ContentItem_EditButton { Code = option, IsVisible = option != EditOptions.None, TextKey = "EditButton." + option };
            switch (option)
            {
                case EditOptions.RotatePicture:
                    // Raise reads the event when the button is pressed, so handlers subscribed
                    // after the button was built still run.
                    button.Command = new NoReferenceDelegateCommand(p => Raise(RotatePictureRequested));
                    break;
                case EditOptions.ColorEffects:
                    button.Command = new NoReferenceDelegateCommand(p => Raise(ColorEffectsEditRequested));
                    break;
                case EditOptions.MoreEdits:
                    button.Command = new NoReferenceDelegateCommand(p => Raise(MoreEditsRequested));
                    break;
                case EditOptions.AddText:
                    // The launch name is fixed when the button is built;
                    // ReconfigurePerSelectedProduct marks it for rebuilding per picture.
                    string launchName = state != null && state.Contains("text-edit-viewport-roi") ? "modifyText" : "addText";
                    button.TextKey = "EditButton." + launchName;
                    button.ReconfigurePerSelectedProduct = true;
                    button.Command = new NoReferenceDelegateCommand(p =>
                    {
                        // Copied to a local so an unsubscribe between the check and the call
                        // cannot leave it null.
                        var handler = NavigationRequired;
                        if (handler != null)
                            handler(launchName);
                    });
                    break;
            }
            return button;
        }

        private static void Raise(Action request)
        {
            if (request != null)
                request();
        }
    }

    /// <summary>A popup's model: ShowPopupRequested asks the view to open it.</summary>
    public class PopupViewModel
    {
        public event Action ShowPopupRequested;
        public event Action<string> NavigationRequired;

        public ObservableCollection<object> Items { get; private set; }

        public PopupViewModel()
        {
            Items = new ObservableCollection<object>();
        }

        protected void RequestShow()
        {
            var handler = ShowPopupRequested;
            if (handler != null)
                handler();
        }

        protected void RequestNavigation(string launchName)
        {
            var handler = NavigationRequired;
            if (handler != null)
                handler(launchName);
        }
    }

    /// <summary>The edits that don't fit on the edit button panel, each leaving for its edit screen.</summary>
    public class MoreEditsPopupViewModel : PopupViewModel
    {
        /// <summary>
        /// Index 0 adds text and index 1 modifies it.
        /// </summary>
        private static readonly string[] s_launchNames = { "addText", "modifyText" };

        public int NumVisibleEditItems
        {
            get { return Items.Count; }
        }

        public void Init(TnProduct product, State state)
        {
            RefreshMoreEditsItems(product, state);
        }

        /// <summary>Adding text when the picture has none yet, modifying it otherwise.</summary>
        public void RefreshMoreEditsItems(TnProduct product, State state)
        {
            // Cleared first, so a null product leaves the popup empty and NumVisibleEditItems at
            // 0.
            Items.Clear();
            if (product == null)
                return;
            string launchName = state != null && state.Contains("text-edit-viewport-roi") ? s_launchNames[1] : s_launchNames[0];
            Items.Add(new ContentItem { TextKey = "EditButton." + launchName, Command = new NoReferenceDelegateCommand(p => RequestNavigation(launchName)) });
        }

        public void ShowPopup(TnProduct product, State state)
        {
            // Rebuilt before showing, so the item matches the current picture's state.
            RefreshMoreEditsItems(product, state);
            RequestShow();
        }
    }

    /// <summary>
    /// The colour effects of the current picture; choosing one selects it and commits it
    /// (ColorEffectCommitted), so the screen redraws the picture.
    /// </summary>
    public class ColorEffectsPopupViewModel : PopupViewModel, ISingleSelection
    {
        private static readonly string[] s_effects = { "ColorEffects.None", "ColorEffects.BlackAndWhite", "ColorEffects.Sepia" };

        public event Action ColorEffectCommitted;

        /// <summary>
        /// Not range-checked; -1 or any out-of-range value makes SelectedItem null.
        /// </summary>
        public int SelectedIndex { get; set; }

        public object SelectedItem
        {
            get { return SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : null; }
            // IndexOf gives -1 for an item not in Items, which clears the selection.
            set { SelectedIndex = Items.IndexOf(value); }
        }

        public IRenderable Image { get; private set; }
        public ItemBatchInformation Batch { get; private set; }

        public void ShowPopup(IRenderable image, ItemBatchInformation batch)
        {
            Image = image;
            Batch = batch;
            // The items are built on the first show only; later shows reuse them and keep
            // SelectedIndex.
            if (Items.Count == 0)
            {
                foreach (string effect in s_effects)
                {
                    var item = new ContentItem { TextKey = effect };
                    // The item is declared inside the loop, so each command captures its own item.
                    item.Command = new NoReferenceDelegateCommand(p => Commit(item));
                    Items.Add(item);
                }
            }
            RequestShow();
        }

        private void Commit(ContentItem item)
        {
            // The item is selected before the event is raised, so handlers read the new selection.
            SelectedItem = item;
            var handler = ColorEffectCommitted;
            if (handler != null)
                handler();
        }
    }
}

namespace Velneto.PM.WPF.Converters
{
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>A text key to its text.</summary>
    public class TextKeyToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null becomes an empty string; any other value is used as a key through ToString.
            return value == null ? string.Empty : MediaSupport.Instance.GetTextString(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way binding only.
            throw new NotSupportedException();
        }
    }
}
