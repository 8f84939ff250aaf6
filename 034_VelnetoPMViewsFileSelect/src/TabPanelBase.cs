/*
 * Base for panels that show the file-selection tabs. It holds the Tabs collection, waits for the
 * model's IsInitialized change before asking the subclass to add tabs, and turns tab, thumbnail
 * and clear commands into changes on the FileSelectorModel in DataContext. Subclasses call
 * OnDataContextChanged with the old and new model, and the old one is deactivated and deleted
 * there. ActivateTabs must be overridden, because the base version throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velneto.PM.Views.FileSelect
{
    public class TabPanelBase : UserControl
    {
        public TabPanelBase()
        {
            // Merges the shared dictionary so that resources keyed there resolve in the panel's
            // XAML.
            Resources.MergedDictionaries.Add(SharedResources.GetSharedResources());

            // this needs to be created here so the tabs show up when the form is being viewed in visual studio
            Tabs = new ObservableCollection<Tab>();
        }

        #region delegates and events
        private void FileSelectorModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FileSelectorModel fsm = sender as FileSelectorModel;
            if (fsm == null)
                return;

            // A one-shot subscription: it is removed on the first IsInitialized change, whatever
            // the new value, so ActivateTabs runs once per hooked model.
            if (e.PropertyName == "IsInitialized")
            {
                // if the model is initialized then add the tabs
                fsm.PropertyChanged -= FileSelectorModel_PropertyChanged;
                ActivateTabs();
            }
        }
        #endregion delegates and events

        #region private fields
        public static readonly DependencyProperty TabsProperty =
            DependencyProperty.Register("Tabs",
            typeof(ObservableCollection<Tab>),
            typeof(TabPanelBase));

        /// <summary>
        /// Use a static so that it is shared between all subclasses.
        /// </summary>
        private static Tab _selectedFilesTab = null;
        /// <summary>
        /// Created on first use and shared by every panel in the process, starting with TextData 0.
        /// </summary>
        protected Tab SelectedFilesTab
        {
            get
            {
                if (_selectedFilesTab == null)
                {
                    _selectedFilesTab = new Tab("PrintsAndEnlargementForm.Selected", Tab.TabID.SelectedFiles);
                    _selectedFilesTab.TextData = 0;
                }
                return _selectedFilesTab;
            }
        }
        #endregion private fields

        #region private methods
        protected virtual void RemoveTabs()
        {
            Tabs.Clear();
        }

        protected virtual void ActivateTabs()
        {
            throw new NotSupportedException();
        }

        protected void OnDataContextChanged(FileSelectorModel oldModel, FileSelectorModel newModel)
        {
            // Tabs are cleared first, so a replaced model leaves no stale tabs, and a null new
            // model leaves the strip empty.
            RemoveTabs();

            if (oldModel != null)
            {
                oldModel.PropertyChanged -= FileSelectorModel_PropertyChanged;

                // The panel treats the outgoing model as its own to end: it is deactivated and
                // then deleted.
                oldModel.Deactivate();
                oldModel.Delete();
            }

            if (newModel != null)
            {
                // Removing before adding keeps one subscription if the same model arrives twice.
                newModel.PropertyChanged -= FileSelectorModel_PropertyChanged;
                newModel.PropertyChanged += FileSelectorModel_PropertyChanged;
            }
        }

        public ObservableCollection<Tab> Tabs
        {
            get { return GetValue(TabsProperty) as ObservableCollection<Tab>; }
            set { SetValue(TabsProperty, value); }
        }
        #endregion private methods
        
        #region command handlers
        public void OnSelectTab(object sender, ExecutedRoutedEventArgs e)
        {
            Tab tab = e.Parameter as Tab;
            if (tab == null)
                return;

            FileSelectorModel fsm = DataContext as FileSelectorModel;
            if (fsm != null)
                fsm.SelectedTab = tab;
        }

        public void OnTouchThumbnail(object sender, ExecutedRoutedEventArgs e)
        {
            Thumbnail thumbnail = e.Parameter as Thumbnail;
            if (thumbnail == null)
                return;

            FileSelectorModel fsm = DataContext as FileSelectorModel;
            if (fsm != null)
                fsm.SelectedFileContainerThumbnail = thumbnail;
        }

        public void OnTouchFileThumbnail(object sender, ExecutedRoutedEventArgs e)
        {
            ThumbnailOfFile thumbnail = e.Parameter as ThumbnailOfFile;
            if (thumbnail == null)
                return;

            FileSelectorModel fsm = DataContext as FileSelectorModel;
            if (fsm != null)
            {
                // IsSelected decides whether the thumbnail joins or leaves the selected-files
                // group.
                if (thumbnail.IsSelected)
                    fsm.SelectedFilesThumbnails.Add(thumbnail);
                else
                    fsm.SelectedFilesThumbnails.Remove(thumbnail);
            }
        }

        public void OnTouchClearAllSelected(object sender, ExecutedRoutedEventArgs e)
        {
            FileSelectorModel fsm = DataContext as FileSelectorModel;
            if (fsm == null)
                return;

            fsm.SelectedFilesThumbnails.DeselectAllItems();
            // The array is sized from ThumbnailsCount, which must equal the number of items in
            // Thumbnails for CopyTo to fit. Taking a copy lets Remove work on a fixed list rather
            // than the collection it changes.
            Thumbnail[] thumbnailsInTheseGroups = new Thumbnail[fsm.SelectedFilesThumbnails.ThumbnailsCount];
            fsm.SelectedFilesThumbnails.Thumbnails.CopyTo(thumbnailsInTheseGroups, 0);
            fsm.SelectedFilesThumbnails.Remove(thumbnailsInTheseGroups);
        }
        #endregion command handlers
    }
}
