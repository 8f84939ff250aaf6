namespace Velneto.PM.Views.FileSelection
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    using Velneto.PM.Views.FileSelection.Tasks;
    using Velneto.RetailPlatform.Gui.WPF;
    using Velneto.RetailPlatform.Logging;
    using Velneto.RetailPlatform.Media;

    /// <summary>
    /// Interaction logic for FileSelector.xaml
    /// </summary>
    public partial class FileSelector : FileSelectorControlBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSelector"/> class.
        /// </summary>
        public FileSelector()
        {
            // InitializeComponent must run first so the named count text block exists before the
            // setter writes to it; setting zero shows the count message from the start.
            this.InitializeComponent();
            this.NumberOfSelectedFiles = 0;
        }

        private void UploadFiles_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseUploadFiles(this);
        }

        private void ShowHideSelectedFiles_Click(object sender, RoutedEventArgs e)
        {
            this.ShowHideSelectedFiles();
        }

        private void SelectedFilesDone_Click(object sender, RoutedEventArgs e)
        {
            this.ShowHideSelectedFiles();
        }

        /// <summary>
        /// Canvas.Top equal to or beyond the control's height means the panel sits below the
        /// visible area, so this call slides it up; otherwise it slides it back down. With height
        /// 768 and panel height 300 the panel rises to 468.
        /// </summary>
        private void ShowHideSelectedFiles()
        {
            // are we showing or hiding
            double ypos = this.ActualHeight;
            if (this.ActualHeight <= Canvas.GetTop(this._selectedFilesContainer))
            {
                ypos = this.ActualHeight - this._selectedFilesContainer.Height;
            }
            
            // animate showing or hiding the selected files container
            var growAnimation = new DoubleAnimation();
            growAnimation.To = ypos;
            growAnimation.Duration = TimeSpan.FromSeconds(0.40);
            var quadraticEase = new SineEase();
            quadraticEase.EasingMode = EasingMode.EaseInOut;
            growAnimation.EasingFunction = quadraticEase;

            // The animation is started before the shield test below, so that test still reads the
            // panel's old top and agrees with the test above.
            this._selectedFilesContainer.BeginAnimation(Canvas.TopProperty, growAnimation);

            // fade in or out the semi opaque shield behind the selected files container
            double opacity = 0.0;
            // The shield must be made visible before its fade-in, because a hidden element stays
            // hidden while its opacity rises.
            if (this.ActualHeight <= Canvas.GetTop(this._selectedFilesContainer))
            {
                // we are about to become visible so make the thing visible
                this._selectedFilesShield.Visibility = Visibility.Visible;
                opacity = 0.7;
            }

            var shieldAnimation = new DoubleAnimation();
            shieldAnimation.To = opacity;
            shieldAnimation.Duration = TimeSpan.FromSeconds(0.40);
            // Only the fade-out hides the shield on completion; hiding it at once would cut the
            // fade short, and leaving it visible would keep it over the file list.
            if (opacity == 0.0)
            {
                shieldAnimation.Completed += new EventHandler(this._selectedFilesShieldHidingAnimation_Completed);
            }

            this._selectedFilesShield.BeginAnimation(Canvas.OpacityProperty, shieldAnimation);
        }

        private void _selectedFilesShieldHidingAnimation_Completed(object sender, EventArgs e)
        {
            // we are completely transparent so make the thing invisible
            this._selectedFilesShield.Visibility = Visibility.Hidden;
        }
        
        /// <summary>
        ///  Gets the 'Up to root' button.
        /// </summary>
        protected override RpButton UpToRootButton
        {
            get { return this._upToRoot; }
        }

        /// <summary>
        /// Gets the vertical scrolling <see cref="ScrollViewer"/> for the list of 
        /// folders.
        /// </summary>
        protected override ScrollViewer FoldersScrollViewer
        {
            get { return this._folders; }
        }

        /// <summary>
        ///  Gets the vertical scrolling <see cref="ScrollViewer"/> for the list 
        ///  of files.
        /// </summary>
        protected override ScrollViewer FilesScrollViewer
        {
            get { return this._files; }
        }

        /// <summary>
        ///  Gets the vertical scrolling <see cref="ScrollViewer"/> for the list 
        ///  of selected files.
        /// </summary>
        protected override ScrollViewer SelectedFilesScrollViewer
        {
            get { return this._selectedFiles; }
        }

        /// <summary>
        ///  Gets the <see cref="ItemsControl"/> for the list of files in a folder.
        /// </summary>
        protected override System.Windows.Controls.ItemsControl FilesListItemsControl
        {
            get { return this._filesList; }
        }

        /// <summary>
        /// Sets the number of selected files.
        /// </summary>
        /// <value>The number of selected files.</value>
        public int NumberOfSelectedFiles
        {
            // This property is being implemented because the binding to the MaxNumberOfFiles 
            // (i.e., just a standard dependancy property) caused the text to be display incorrectly.
            // {MaxNumberOfFiles} would be displayed (i.e., error in the placeholder script's format)
            set
            {
                this._selectedFilesCountMessage.Text = MediaSupport.Instance.GetTextStringSubst("FormGetFiles.SelectedFilesCount",
                                                                                                Convert.ToString(value));
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of files.
        /// </summary>
        /// <value>The maximum number of files.</value>
        public override int? MaxNumberOfFiles
        {
            get
            {
                return base.MaxNumberOfFiles;
            }

            set
            {
                // The setter can run before InitializeComponent has created the message block, so
                // a null block is skipped and only the base value is stored.
                if (this._maximumFilesCountMessage != null)
                {
                    // A null maximum means no limit, so the message is hidden and emptied.
                    if (value == null)
                    {
                        this._maximumFilesCountMessage.Visibility = Visibility.Hidden;
                        this._maximumFilesCountMessage.Text = "";
                    }
                    else
                    {
                        this._maximumFilesCountMessage.Visibility = Visibility.Visible;
                        this._maximumFilesCountMessage.Text = MediaSupport.Instance.GetTextStringSubst("FormGetFiles.MaximumFilesCount",
                                                                                                       Convert.ToString(value));
                    }
                }

                // The base value is stored on every path, including when the message block does
                // not yet exist.
                base.MaxNumberOfFiles = value;
            }
        }
    }
}
