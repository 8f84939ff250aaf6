using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// A file's thumbnail (its DataContext is a ThumbnailOfFile). A touch toggles the file's
    /// selection and then raises FileSelectCommands.TouchFileThumbnail; the selection shows as a
    /// frame when ShowSelectionIndicator is set.
    /// </summary>
    public class ThumbnailControlOfFile : Button
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(ThumbnailControlOfFile),
                new PropertyMetadata(false, (d, e) => ((ThumbnailControlOfFile)d).UpdateIndicator()));

        public static readonly DependencyProperty ShowSelectionIndicatorProperty =
            DependencyProperty.Register("ShowSelectionIndicator", typeof(bool), typeof(ThumbnailControlOfFile),
                new PropertyMetadata(true, (d, e) => ((ThumbnailControlOfFile)d).UpdateIndicator()));

        private readonly Border _frame = new Border { BorderThickness = new Thickness(4) };

        public ThumbnailControlOfFile()
        {
            Image image = new Image { Stretch = Stretch.Uniform };
            image.SetBinding(Image.SourceProperty, new Binding("ThumbnailImageFileName"));
            _frame.Child = image;
            Content = _frame;
            Command = FileSelectCommands.TouchFileThumbnail;
            SetBinding(CommandParameterProperty, new Binding());
            UpdateIndicator();
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool ShowSelectionIndicator
        {
            get { return (bool)GetValue(ShowSelectionIndicatorProperty); }
            set { SetValue(ShowSelectionIndicatorProperty, value); }
        }

        protected override void OnClick()
        {
            ThumbnailOfFile thumbnail = DataContext as ThumbnailOfFile;
            if (thumbnail != null)
            {
                thumbnail.IsSelected = !thumbnail.IsSelected;
            }
            base.OnClick();
        }

        private void UpdateIndicator()
        {
            _frame.BorderBrush = IsSelected && ShowSelectionIndicator ? Brushes.Orange : Brushes.Transparent;
        }
    }

    /// <summary>
    /// The files of the open folder or album (the model's FilesThumbnails).
    /// </summary>
    public class FilesTabPanel : TabPanelBase
    {
        public FilesTabPanel()
        {
            ThumbnailList files = new ThumbnailList();
            files.SetBinding(DataContextProperty, new Binding("FilesThumbnails"));
            Content = files;
        }

        /// <summary>
        /// The open folder's files have no tabs of their own.
        /// </summary>
        protected override void ActivateTabs()
        {
        }
    }
}
