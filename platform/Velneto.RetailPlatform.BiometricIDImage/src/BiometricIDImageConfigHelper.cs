using System.Collections.Generic;
using Velneto.RetailPlatform.Config;

namespace Velneto.RetailPlatform.BiometricIDImage
{
    /// <summary>
    /// Reads the countries, their ID documents and the documents' photo acceptance criteria from
    /// the BiometricID settings: Countries\&lt;country&gt;\&lt;document&gt; with Name (Name_&lt;lang&gt;
    /// per language), Criteria and AgeBrackets\&lt;n&gt; (Name, and Criteria that override the document's).
    /// </summary>
    public static class BiometricIDImageConfigHelper
    {
        internal const string CountriesKey = @"BiometricID\Countries";

        public static Dictionary<string, List<BiometricIDDocumentType>> GetAvailableDocumentTypes(string lang)
        {
            Dictionary<string, List<BiometricIDDocumentType>> result = new Dictionary<string, List<BiometricIDDocumentType>>();
            // Result keys are the country subkey names; a country without documents maps to an
            // empty list.
            foreach (string country in Cfg.GetSubKeyNames(CountriesKey))
            {
                List<BiometricIDDocumentType> documents = new List<BiometricIDDocumentType>();
                foreach (string document in Cfg.GetSubKeyNames(CountriesKey + "\\" + country))
                {
                    string key = DocumentKey(country, document);
                    List<string> brackets = new List<string>();
                    foreach (string bracket in AgeBracketKeys(key))
                        brackets.Add(Cfg.GetString(bracket, "Name", ""));
                    // The display name falls back from Name_<lang> to Name to the document's key
                    // name.
                    documents.Add(new BiometricIDDocumentType
                    {
                        Id = document,
                        Name = Cfg.GetString(key, "Name_" + lang, Cfg.GetString(key, "Name", document)),
                        AgeBrackets = brackets
                    });
                }
                result[country] = documents;
            }
            return result;
        }

        public static IBiometricIDImage CreateBiometricIDImage()
        {
            return new RpBiometricIDImage();
        }

        internal static string DocumentKey(string country, string document)
        {
            // For country A and document B this gives BiometricID\Countries\A\B.
            return CountriesKey + "\\" + country + "\\" + document;
        }

        /// <summary>
        /// Brackets keep the order GetSubKeyNames returns. AgeBracketIndex indexes this same list,
        /// both here and in RpBiometricIDImage.
        /// </summary>
        internal static List<string> AgeBracketKeys(string documentKey)
        {
            List<string> keys = new List<string>();
            foreach (string bracket in Cfg.GetSubKeyNames(documentKey + @"\AgeBrackets"))
                keys.Add(documentKey + @"\AgeBrackets\" + bracket);
            return keys;
        }
    }
}
