namespace NorveRex.Caching
{
	//
	// Manage the names of the caches that Cumulus Services will
	// use to store their cached application objects, AppHx and Data.
	// 
	public class CumulusCacheNames
	{
		/// <summary>
		/// These strings are used as cache names; renaming a value points callers at a different
		/// cache.
		/// </summary>
		public const string Applications					= "Application";
		public const string Currencies						= "Currency";
		public const string Retailers						= "Retailer";
		public const string PriceCatalogs					= "PriceCatalog";
		public const string ProductDescriptions				= "ProductDescription";
		public const string RetailerCatalogs				= "RetailerCatalog";
		public const string RetailerResponses				= "RetailerResponse";
		public const string ProductCodeMappings				= "ProductCodeMapping";
		public const string ContentSearchStarterCollections	= "ContentSearchStarterCollection";

	}
}
