namespace Velneto.RetailPlatform.Media
{
    public static class Languages
    {
        /// <summary>The culture code of the language the texts are shown in.</summary>
        public static string CurrentCultureCode
        {
            get { return MediaSupport.Instance.CurrentLanguage; }
        }
    }
}
