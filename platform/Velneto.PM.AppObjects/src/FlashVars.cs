using Velneto.RetailPlatform.Media;

namespace Velneto.PM.AppObjects
{
    /// <summary>Movie lookups for the Flash viewer.</summary>
    public static class FlashVars
    {
        /// <summary>The path of the movie that the media key names.</summary>
        public static string GetMultiMedia(IMediaSupport mm, string key)
        {
            return mm.GetMultiMedia(key);
        }
    }
}
