using System.Globalization;

namespace Velneto.RetailPlatform.Input
{
    public static class LanguageHelper
    {
        /// <summary>
        /// The locale name ("de_DE") of a language given as "de-DE", "de_de" or "de"; with
        /// specific, a bare language becomes its usual country's locale ("de" gives "de_DE").
        /// Throws CultureNotFoundException for an unknown language.
        /// </summary>
        public static string ConvertToValidLCN(string language, bool specific)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo(language.Trim().Replace('_', '-'));
            if (specific && culture.IsNeutralCulture)
                culture = CultureInfo.CreateSpecificCulture(culture.Name);
            return culture.Name.Replace('-', '_');
        }
    }
}
