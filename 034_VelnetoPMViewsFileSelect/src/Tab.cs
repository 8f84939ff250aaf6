using Velneto.RetailPlatform.Media;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// One tab of the selector: its localised text (the TextData substituted into it, e.g. a
    /// count) and whether it is the selected one.
    /// </summary>
    public class Tab : ModelBase
    {
        /// <summary>
        /// The same numbers as FileSelectorModel's TabID constants.
        /// </summary>
        public enum TabID
        {
            GroupedByFolder = FileSelectorModel.TabIDSortByFileContainer,
            GroupedByDate = FileSelectorModel.TabIDSortByFileDate,
            GroupedByPictureGroup = FileSelectorModel.TabIDAllFiles,
            SelectedFiles = FileSelectorModel.TabIDSelectedFiles
        }

        private readonly string _textKey;
        private object _textData;
        private bool _isSelected;

        public Tab(string textKey, TabID id)
        {
            _textKey = textKey;
            ID = (int)id;
        }

        public int ID { get; private set; }

        public string Text
        {
            get
            {
                return _textData == null
                    ? MediaSupport.Instance.GetTextString(_textKey)
                    : MediaSupport.Instance.GetTextStringSubst(_textKey, _textData.ToString());
            }
        }

        public object TextData
        {
            set
            {
                _textData = value;
                RaisePropertyChanged("Text");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
