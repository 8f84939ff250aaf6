/*
 * Maps a file name to a resource tag for a button graphic, choosing the PDF, image or document tag
 * by extension and adding ".Selected" for a selected item. The single-value Convert reads the
 * selected flag from a "Selected" converter parameter. The multi-value Convert takes both the name
 * and the flag from the bound values. Both paths call DoConvert, and neither direction of
 * ConvertBack is supported.
 */
using System;
using System.IO;
using System.Windows.Data;

namespace Velneto.PM.Views.FileSelection
{
    public class FileExtensionToButtonGraphicTagConverter : IValueConverter, IMultiValueConverter
    {
        #region Private
        private const string _DOC_TAG = "FileSelection.Document";
        private const string _IMG_TAG = "FileSelection.Image";
        private const string _PDF_TAG = "FileSelection.PDF";
        /// <summary>
        /// Names with an unknown or missing extension fall back to the document tag.
        /// </summary>
        private const string _DEFAULT_TAG = _DOC_TAG;

        #region Methods
        private string DoConvert(string fileName, bool isSelected)
        {
            string uri = _DEFAULT_TAG;
            if (!string.IsNullOrEmpty(fileName))
            {
                // The extension is compared without its dot and in lower case, so "Scan.JPG" gives
                // "jpg" and the image tag; a name with no extension takes the default branch.
                string fileExt = Path.GetExtension(fileName).TrimStart(new char[] { '.' }).ToLower();
                switch (fileExt)
                {
                    case "pdf":
                        uri = _PDF_TAG;
                        break;
                    case "doc":
                        uri = _DOC_TAG;
                        break;
                    case "jpeg":
                    case "jpg":
                    case "bmp":
                    case "tiff":
                    case "tif":
                    case "png":
                        uri = _IMG_TAG;
                        break;
                    // We don't know what this file is.
                    default:
                        uri = _DEFAULT_TAG;
                        break;
                }
            }
            // For example, a selected "a.pdf" gives "FileSelection.PDF.Selected"; a null name
            // still gets the default tag plus the suffix.
            if (isSelected)
                uri += ".Selected";
            return uri;
        }
        #endregion Methods
        #endregion Private

        #region Public
        #region Methods
        #region ForSingleValue
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DoConvert(value as string, parameter != null && parameter is string && ((string)parameter).Equals("Selected"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion ForSingleValue

        #region ForMultiValue
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string fileName = null;
            bool? isSelected = null;
            // The last string and the last bool in the array win, and values of any other type,
            // including null, are ignored. When no bool is found, the item counts as not selected.
            foreach (object value in values)
            {
                if (value is string)
                {
                    fileName = value as string;
                    continue;
                }
                if (value is bool)
                {
                    isSelected = (bool)value;
                    continue;
                }
            }
            return DoConvert(fileName, isSelected.HasValue ? isSelected.Value : false);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion ForMultiValue
        #endregion Methods
        #endregion Public
    }
}
