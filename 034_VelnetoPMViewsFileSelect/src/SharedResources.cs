using System;
using System.Windows;

namespace Velneto.PM.Views.FileSelect
{
    /// <summary>
    /// The styles and templates the file-selection controls share, loaded once from this assembly.
    /// </summary>
    public static class SharedResources
    {
        /// <summary>
        /// Component URIs into this assembly's XAML, relative to the application.
        /// </summary>
        public const string SharedResourcesUri = "/Velneto.PM.Views.FileSelect;component/SharedResources.xaml";
        public const string ScrollbarResourcesUri = "/Velneto.PM.Views.FileSelect;component/ScrollbarResources.xaml";

        private static ResourceDictionary _shared;

        public static ResourceDictionary GetSharedResources()
        {
            // Loaded on the first call and cached; later calls return the same dictionary.
            if (_shared == null)
            {
                _shared = GetResources(new Uri(SharedResourcesUri, UriKind.Relative));
            }
            return _shared;
        }

        public static ResourceDictionary GetResources(Uri uri)
        {
            // The cast throws when the XAML's root is not a ResourceDictionary.
            return (ResourceDictionary)Application.LoadComponent(uri);
        }
    }
}
