/*
 * Fills the file-selection tab strip with four tabs, adding one every 175 ms so they appear in
 * turn, and then selects the first. The base class calls ActivateTabs once the model reports
 * IsInitialized. The data-context handler here passes the old and new FileSelectorModel to the
 * base so it can hook the new one. A thread-pool timer paces the additions, while each change to
 * Tabs is posted to the dispatcher because Tabs is bound UI state.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Gui.WPF;
using System.Windows;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// Interaction logic for FileContainersTabPanel.xaml
    /// </summary>
    public partial class FileContainersTabPanel : TabPanelBase
    {
        /// <summary>
        /// Interval between ticks: four tabs plus a final tick that selects the first means the
        /// strip completes about 4 × 175 = 700 ms after activation, plus dispatcher delay.
        /// </summary>
        private const int _TAB_ADDITION_DELAY_MS = 175;
        public const System.Windows.Threading.DispatcherPriority TabActivatePriority = System.Windows.Threading.DispatcherPriority.Loaded;

        public FileContainersTabPanel()
        {
            // Subscribed before InitializeComponent so a DataContext assigned while the XAML loads
            // is not missed.
            DataContextChanged += FileContainersTabPanel_DataContextChanged;
            InitializeComponent();
        }

        private void FileContainersTabPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A context that is not a FileSelectorModel arrives as null, which the base treats as
            // no model.
            OnDataContextChanged(e.OldValue as FileSelectorModel, e.NewValue as FileSelectorModel);
        }

        /// <summary>
        /// Show the tabs one at a time separated by a specified time interval.
        /// </summary>
        protected override void ActivateTabs()
        {
            List<Tab> tabs = new List<Tab>();
            tabs.Add(new Tab("GroupNameXL.GroupByFolder", Tab.TabID.GroupedByFolder));
            tabs.Add(new Tab("GroupNameXL.GroupByDate", Tab.TabID.GroupedByDate));
            tabs.Add(new Tab("XL_PictureGroup.ShowGroup", Tab.TabID.GroupedByPictureGroup));
            // The selected-files tab is the single static instance from the base, so its state is
            // shared across panels; it is added last.
            tabs.Add(SelectedFilesTab);

            #region show tabs in order one at a time
            // use a timer to show the tabs one at a time
            int count = 0;
            Timer t = null;
            // Due time 0 starts the timer at once, and it then fires every 175 ms on a pool
            // thread. The callback does nothing while the captured t is null, which is the case
            // after disposal.
            t = new Timer(delegate(object notUsed) {
                // stop the timer on null
                if (t == null)
                    return;

                Dispatcher.BeginInvoke(
                    new Action(delegate() {
                        // when there are no more tabs, shutdown the timer
                        if (tabs.Count <= count)
                        {
                            if (t != null)
                            {
                                t.Dispose();
                                t = null;
                            }
                            FileSelectorModel fsm = DataContext as FileSelectorModel;
                            if (fsm != null)
                                fsm.SelectedTab = Tabs[0];

                            return;
                        }

                        Tabs.Add(tabs[count]);
                        count++;
                    })
                    , TabActivatePriority);
            }, t, 0, _TAB_ADDITION_DELAY_MS);
            #endregion show tabs in order one at a time
        }
    }
}
