using Velneto.RetailPlatform.Config;

namespace Velneto.PM.AppObjects
{
    /// <summary>Which picture-DVD products are offered: PictureDVDSettings\Features/MovieEnabled, ArchiveEnabled.</summary>
    public static class PictureDVDHelper
    {
        private const string FeaturesKey = @"PictureDVDSettings\Features";

        public static bool PictureDVDMovieEnabled
        {
            get { return Cfg.GetBool(FeaturesKey, "MovieEnabled", false); }
            set { Cfg.SetString(FeaturesKey, "MovieEnabled", value ? "true" : "false"); }
        }

        public static bool PictureDVDArchiveEnabled
        {
            get { return Cfg.GetBool(FeaturesKey, "ArchiveEnabled", false); }
            set { Cfg.SetString(FeaturesKey, "ArchiveEnabled", value ? "true" : "false"); }
        }
    }

    /// <summary>The picture-DVD video format, "NTSC" or "PAL": PictureDVDSettings\Video/DVDFormat (default "NTSC").</summary>
    public class SetupPictureDVD
    {
        private const string VideoKey = @"PictureDVDSettings\Video";

        public string DVDFormat
        {
            get { return Cfg.GetString(VideoKey, "DVDFormat", "NTSC"); }
            set { Cfg.SetString(VideoKey, "DVDFormat", value); }
        }
    }
}
