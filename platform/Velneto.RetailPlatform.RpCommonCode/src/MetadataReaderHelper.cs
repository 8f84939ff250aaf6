using System.Collections.Generic;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace Velneto.RetailPlatform.RpCommonCode
{
    /// <summary>Reads metadata items of an image file by key.</summary>
    public static class MetadataReaderHelper
    {
        private const string USER_COMMENT_KEY = "SceneContent.UserComment.UserComment";

        /// <summary>
        /// The item's raw bytes as space-separated decimal values ("65 83 67 ..."); null when the
        /// image has no such item. Known key: SceneContent.UserComment.UserComment (EXIF 0x9286).
        /// </summary>
        public static string GetMetadataItem(string imagePath, string metadataKey)
        {
            if (metadataKey != USER_COMMENT_KEY)
                return null;
            IEnumerable<Directory> dirs = ImageMetadataReader.ReadMetadata(imagePath);
            ExifSubIfdDirectory exif = dirs.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            byte[] value = exif == null ? null : exif.GetByteArray(ExifDirectoryBase.TagUserComment);
            return value == null ? null : string.Join(" ", value.Select(b => b.ToString()).ToArray());
        }
    }
}
