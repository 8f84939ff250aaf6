using System;
using System.IO;
using System.Linq;
using System.Text;
using Velneto.RetailPlatform.RpUserCommentHelper;
using Xunit;

namespace Velneto.Tests.UserComment
{
    public class UserCommentTests
    {
        /// <summary>A JPEG whose EXIF sub-IFD holds only the UserComment (0x9286) with these bytes.</summary>
        private static string JpegWithUserComment(byte[] comment)
        {
            MemoryStream tiff = new MemoryStream();
            BinaryWriter w = new BinaryWriter(tiff);
            // TIFF header: "II" marks little-endian, then 42, then the first IFD at offset 8.
            w.Write(Encoding.ASCII.GetBytes("II")); w.Write((ushort)42); w.Write(8u);
            // IFD0 holds one LONG entry, 0x8769, pointing at the EXIF sub-IFD at 26 = 8 header + 2
            // count + 12 entry + 4 next-IFD offset.
            w.Write((ushort)1); w.Write((ushort)0x8769); w.Write((ushort)4); w.Write(1u); w.Write(26u); w.Write(0u);
            // The sub-IFD's single UNDEFINED entry puts the comment at 44 = 26 + 2 + 12 + 4, right
            // after this IFD.
            w.Write((ushort)1); w.Write((ushort)0x9286); w.Write((ushort)7); w.Write((uint)comment.Length); w.Write(44u); w.Write(0u);
            w.Write(comment);
            // IFD offsets count from the start of the TIFF data, which follows the "Exif\0\0"
            // prefix in APP1.
            byte[] app1 = Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff.ToArray()).ToArray();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            // SOI, then an APP1 segment whose big-endian length counts its own two bytes, then
            // EOI; the file holds no image data.
            File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, (byte)((app1.Length + 2) >> 8), (byte)(app1.Length + 2) }
                .Concat(app1).Concat(new byte[] { 0xFF, 0xD9 }).ToArray());
            return path;
        }

        [Fact]
        public void TheCommentBuiltForAnImageIsReadBackFromItsExif()
        {
            RpUserCommentHelper writer = new RpUserCommentHelper();
            writer.Version = "1.3";
            writer.Venue = "Pier 7";
            writer.MobileVideoUrl = "http://127.0.0.1/m.mp4";
            string path = JpegWithUserComment((byte[])writer.ConstructUserComment());

            RpUserCommentHelper reader = new RpUserCommentHelper();
            Assert.True(reader.ReadInUserComment(path));
            Assert.Equal("1.3", reader.Version);
            Assert.Equal("Pier 7", reader.Venue);
            Assert.Equal("http://127.0.0.1/m.mp4", reader.MobileVideoUrl);
            File.Delete(path);
        }

        [Fact]
        public void AUnicodeCommentIsReadWhole()
        {
            // The comment starts with the 8-byte character-code prefix, and the rest is UTF-16
            // little-endian text.
            byte[] header = { 0x55, 0x4E, 0x49, 0x43, 0x4F, 0x44, 0x45, 0x00 };
            byte[] text = Encoding.Unicode.GetBytes("<UserComment><Version>1.3</Version><Venue>Café</Venue></UserComment>");
            string path = JpegWithUserComment(header.Concat(text).ToArray());

            RpUserCommentHelper reader = new RpUserCommentHelper();
            Assert.True(reader.ReadInUserComment(path));
            // The non-ASCII letter shows that the text after the prefix is decoded as UTF-16 in
            // full.
            Assert.Equal("Café", reader.Venue);
            File.Delete(path);
        }
    }
}
