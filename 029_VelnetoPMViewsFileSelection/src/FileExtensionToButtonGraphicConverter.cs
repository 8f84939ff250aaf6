namespace Velneto.PM.Views.FileSelection
{
    using System;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Data;
    using Velneto.RetailPlatform.Gui.WPF;
    using Velneto.RetailPlatform.Logging;

    /// <summary>
    /// This value converter is used in binding expressions where we want to
    /// convert the file name and size to an appropriate <see cref="ImageSource"/>
    /// </summary>
    public class FileExtensionToButtonGraphicConverter : IMultiValueConverter
    {
        // logging
        private ILoggingHelper _log = new LoggingHelper("FileExtensionToButtonGraphicConverter");

        /// <summary>
        /// Creates the file image based on the file name and thumbnail size.
        /// </summary>
        /// <param name="fileName">Full path of the file.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>The image source for the file.</returns>
        private ImageSource GetFileImage(string fileName, double width, double height)
        {
            var retailImage = new RpBitmapImage(new Uri(fileName), width, height);
            return retailImage.Source;
        }

        /// <summary>
        /// Converts the file [values] into a <see cref="ImageSource" /> value.
        /// </summary>
        /// <param name="values">An array of values that have been produced by the binding source. Values must include three elements: File path, height, and with.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ImageSource imageSource = null;

            try
            {
                // validate values for correct format
                if (values.Length < 3)
                {
                    throw new InvalidOperationException("The values must include three elements: file name[0], width[1], and height[2]");
                }

                // An unset first value means the binding has not resolved yet, so no image is
                // shown and nothing is logged.
                if (values[0] == DependencyProperty.UnsetValue)
                {
                    return null;
                }

                // get file name from values and retrieve it's extension
                var fullFilePathName = values[0] as string;

                if (!String.IsNullOrEmpty(fullFilePathName))
                {
                    // The extension is matched without its dot and in lower case, so "Photo.JPG"
                    // matches "jpg". Any other extension returns no image without error.
                    var extension = Path.GetExtension(fullFilePathName).TrimStart('.').ToLower();

                    switch (extension)
                    {
                        case "jpeg":
                        case "jpg":
                        case "bmp":
                        case "tiff":
                        case "tif":
                        case "png":
                            {                                
                                // pull off the width and height values and convert them to doubles
                                var width = System.Convert.ToDouble(values[1]);
                                var height = System.Convert.ToDouble(values[2]);

                                // only if we have can display specified file do we create an image for the file
                                imageSource = this.GetFileImage(fullFilePathName, width, height);
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad path for the Uri or bad sizes, is logged and ends
                // in no image, so the binding never sees an exception.
                imageSource = null;

                // the converter must not fail, so log the problem and return no image
                var info = new StringBuilder();
                info.AppendLine("Convert - exception. No thumbnail image will be returned for this file.");
                // The loop only runs inside the array bounds, so each element is written as its
                // text or NULL.
                for (int i = 0; i < values.Length; i++)
                {
                    info.AppendFormat("values[{0}] = '", i);
                    info.Append((i < values.Length) ? ((values[i] == null) ? "NULL" : values[i].ToString()) : ("ARRAY ELEMENT DOES NOT EXIST"));
                    info.AppendLine("'");
                }

                info.Append(ex.ToString());

                this._log.LogErr(info.ToString());
            }
            
            return imageSource;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
