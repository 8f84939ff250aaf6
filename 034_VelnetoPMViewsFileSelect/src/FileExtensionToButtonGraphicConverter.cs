/*
 * Multi-value binding converter that turns a file path plus a wanted width and height into a
 * thumbnail ImageSource for image files, and into null for anything else. Only the file extension
 * decides whether a picture is loaded, and the decoding goes through RpBitmapImage. Failures
 * inside the try, including too few bound values, are caught and logged with each bound value, and
 * the result is null, so a bad file leaves the button without a graphic instead of breaking the
 * binding.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Shapes;

using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Gui.WPF;
using System.Windows.Controls;
using System.Text;
using System.Windows.Resources;
using System.IO;

namespace Velneto.PM.Views.FileSelect
{
    public class FileExtensionToButtonGraphicConverter : IMultiValueConverter
    {
        private ILoggingHelper _log = new LoggingHelper("FileExtensionToButtonGraphicConverter");

        /// <summary>
        /// Gets an ImageSource from a string file path.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private ImageSource GetFileImage(string fileName, double width, double height)
        {
            // new Uri needs an absolute path or URI; a relative name throws UriFormatException,
            // which Convert catches.
            RpBitmapImage bitmapImage = new RpBitmapImage(new Uri(fileName), width, height);
            return bitmapImage.Source;
        }

        #region IMultiValueConverter Members

        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ImageSource source = null;
            try
            {
                // Too few values is reported by throwing, which the catch below turns into a
                // logged null result.
                if(values.Length<3)
                {
                    throw new InvalidOperationException("The values must include three elements: file name[0], width[1], and height[2]");
                }
                // UnsetValue means the binding source has no value yet; returning null leaves the
                // graphic empty without logging anything.
                if (values[0] == DependencyProperty.UnsetValue)
                    return null;

                string fileName = values[0] as string;
                if (!string.IsNullOrEmpty(fileName))
                {
                    // The extension is compared without its dot and in lower case, so "Photo.JPG"
                    // yields "jpg" and matches.
                    string extension = System.IO.Path.GetExtension(fileName).TrimStart('.').ToLower();

                    switch (extension)
                    {
                        case "jpeg":
                        case "jpg":
                        case "bmp":
                        case "tiff":
                        case "tif":
                        case "png":

                            // Width and height are converted only for image files; a non-numeric
                            // value throws here and ends in the catch.
                            double width = System.Convert.ToDouble(values[1]);
                            double height = System.Convert.ToDouble(values[2]);
                            source = GetFileImage(fileName, width, height);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                source = null;
                StringBuilder sBldr = new StringBuilder();
                sBldr.AppendLine("Convert - exception. No thumbnail image will be returned for this file.");
                // Each bound value is written out, and a null one as NULL, so the log shows
                // exactly what the binding supplied.
                for(int i = 0; i<values.Length; i++)
                {
                    sBldr.AppendFormat("values[{0}] = '", i);
                    sBldr.Append(i<values.Length ? (values[i]!=null ? values[i].ToString() : "NULL") : "ARRAY ELEMENT DOES NOT EXIST");
                    sBldr.AppendLine("'");
                }
                sBldr.Append(ex.ToString());

                _log.LogErr(sBldr.ToString());
            }
            return source;
        }

        /// <summary>
        /// One-way only: turning an image back into a path and size is not supported.
        /// </summary>
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
