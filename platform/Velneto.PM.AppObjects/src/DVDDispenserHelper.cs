using Velneto.RetailPlatform.Config;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// The media that the disc dispenser (DVD autoloader) holds: "CD", "DVD", "RetailerCD" or
    /// "ArchiveDVD", kept in DVDAutoloaderSettings\Media/MediaType (default "CD").
    /// </summary>
    public class DVDDispenserHelper
    {
        private const string MediaKey = @"DVDAutoloaderSettings\Media";

        public string MediaType
        {
            get { return Cfg.GetString(MediaKey, "MediaType", "CD"); }
            set { Cfg.SetString(MediaKey, "MediaType", value); }
        }
    }
}
