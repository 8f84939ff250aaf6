using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Velneto.RetailPlatform.Gui.WPF;
using Velneto.RetailPlatform.Media;
using System.Windows;

namespace Velneto.PM.Views.FileSelection
{
	public partial class FileSelector2 : FileSelectorControlBase2
	{
		public FileSelector2()
		{
			InitializeComponent();
			// This shows a count of 0 before any file is picked.
			NumberOfSelectedFilesChanged(0, null);
		}

		private void UploadFiles_Click(object sender, RoutedEventArgs e)
		{
			RaiseUploadFiles(this);
		}

		private void ShowHideSelectedFiles_Click(object sender, RoutedEventArgs e)
		{
			ShowHideSelectedFiles();
		}

		private void SelectedFilesDone_Click(object sender, RoutedEventArgs e)
		{
			ShowHideSelectedFiles();
		}
		/// <summary>
		/// This method shows/hides the selected files to the bottom of the browsing pane of the FileSelector
		/// </summary>
		private void ShowHideSelectedFiles()
		{
			// The tray starts with its top bound to ActualHeight, just below the visible area. A
			// top at or below that edge means it is hidden, so it slides up by its own height. For
			// example, 600 - 200 puts it at 400. Any other position slides it back down to 600.
			double topOffset = ActualHeight;
			// hides the bottom of the browse window
			if (ActualHeight <= Canvas.GetTop( _selectedFilesContainer))
			{
				// shows the bottom of the browse window
				topOffset = ActualHeight - _selectedFilesContainer.Height;
			}

			DoubleAnimation da = new DoubleAnimation();
			da.To = topOffset;
			da.Duration = TimeSpan.FromSeconds(0.4);
			SineEase ease = new SineEase();
			ease.EasingMode = EasingMode.EaseInOut;
			da.EasingFunction = ease;
			_selectedFilesContainer.BeginAnimation(Canvas.TopProperty, da);

			double opacityTo = 0;
			// showing the selectedFilesShield before fading it in
			if (ActualHeight <= Canvas.GetTop(_selectedFilesContainer))
			{
				// The shield must be visible before its opacity animates up, or the fade-in would
				// never show.
				_selectedFilesShield.Visibility = Visibility.Visible;
				opacityTo = 0.7;
			}

			DoubleAnimation da2 = new DoubleAnimation();
			da2.To = opacityTo;
			da2.Duration = TimeSpan.FromSeconds(0.4);
			// hiding the shield after the fade-out animation ends
			if (opacityTo == 0)
			{
				// At opacity 0 the black shield still takes touches, so it is set to Hidden only
				// after the fade-out ends.
				da2.Completed += _selectedFilesShieldHidingAnimation_Completed;
			}

			_selectedFilesShield.BeginAnimation(UIElement.OpacityProperty, da2);
		}

		private void _selectedFilesShieldHidingAnimation_Completed(object sender, EventArgs e)
		{
			_selectedFilesShield.Visibility = Visibility.Hidden;
		}

		#region Overrides of FileSelectorControlBase

		protected override RpButton UpOneLevelButton
		{
			get { return _upToRoot; }
		}

		protected override ScrollViewer FoldersScrollViewer
		{
			get { return _folders; }
		}

		protected override ScrollViewer FilesScrollViewer
		{
			get { return _files; }
		}

		protected override ScrollViewer SelectedFilesScrollViewer
		{
			get { return _selectedFiles; }
		}

		protected override ItemsControl FilesListItemsControl
		{
			get { return _filesList; }
		}
		#endregion

		protected override void NumberOfSelectedFilesChanged(int numSelectedFiles, IFile file)
		{
			// A limit of null, zero or less means no limit. Once the count goes past a positive
			// limit, the base class handles it and the count text keeps its last value.
			if (MaxNumberOfFiles != null && 0 < MaxNumberOfFiles && MaxNumberOfFiles < numSelectedFiles)
			{
				base.NumberOfSelectedFilesChanged(numSelectedFiles, file);
				return;
			}
			// The count can change off the UI thread, so the call is re-posted to the dispatcher
			// before the text block is touched.
			if (!Dispatcher.CheckAccess())
				Dispatcher.BeginInvoke(new Action<int,IFile>(NumberOfSelectedFilesChanged), numSelectedFiles, file);
			else
				_selectedFilesCountMessage.Text = MediaSupport.Instance.GetTextStringSubst("FormGetFiles.SelectedFilesCount", Convert.ToString(numSelectedFiles));
		}

		/// <summary>
		/// Use this property to set a number of files to be selected.
		/// Set MaxNumberOfFiles to null if no file number restriction is necessary.
		/// </summary>
		public override int? MaxNumberOfFiles
		{
			get{return base.MaxNumberOfFiles;}
			set
			{
				//If maximum number of files is not defined do not display maximum files count message.
				if (_maximumFilesCountMessage!=null)
				{
					// A limit below 1 is treated like null, so no maximum message is shown.
					if (!value.HasValue || value < 1)
					{
						_maximumFilesCountMessage.Visibility = Visibility.Hidden;
						_maximumFilesCountMessage.Text = "";
					}
					else
					{
						_maximumFilesCountMessage.Visibility = Visibility.Visible;
						_maximumFilesCountMessage.Text = MediaSupport.Instance.GetTextStringSubst("FormGetFiles.MaximumFilesCount", Convert.ToString(value));
					}
				}
				base.MaxNumberOfFiles = value;
			}
		}

	}
}
