/*
 * Maps rows of the dbo.Application table through LINQ to SQL and offers static lookups that return
 * an application's locale list or an MSRPInfo, found by application id (with optional locale) or
 * by MSRP catalog id. Each lookup first checks a shared static object cache. On a miss it opens a
 * new data context, runs the query, caches any non-null result and disposes the context in a
 * finally block. The cache implementation is chosen once, on first use, from the "UseCache"
 * configuration setting. Property setters raise PropertyChanging and then PropertyChanged, and
 * only when the value actually changes.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Collections.Generic;
using RPCommonDefs;
using NorveRex.Caching;
using Velneto.RetailPlatform.Config;
 

namespace RpLinq2SqlRetailer
{
    /// <summary>
    /// Serializable entity mapped to dbo.Application; one application id can own several rows that
    /// differ by Locale, with NoLocaleDefault marking the row used when no locale is given.
    /// </summary>
    [Serializable()]
    [Table(Name = "dbo.Application")]
    public class Application : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Prefix for cached MSRPInfo entries, for example "MSRP.app1.fr-FR", "MSRP.app1." when
        /// there is no locale, or "MSRP.cat1" for catalog lookups.
        /// </summary>
        public const string MSRPKeyPrefix = "MSRP.";
        /// <summary>
        /// Prefix for cached locale lists, for example "AppLocales.app1".
        /// </summary>
        public const string AppLocalesKeyPrefix = "AppLocales.";

        // If this value is null it hasn't been read from config yet.
        private static bool? mUseCache = null;

        /// <summary>
        /// Created lazily by the ObjectCache property and then kept for the life of the process; no
        /// shown code resets it.
        /// </summary>
        private static IObjectCache mCache = null;
        private static string mConnectionString = null;

        /// <summary>
        /// A single instance is reused by every setter, because PropertyChanging here never names
        /// the property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        private int _RecordId;
        private string _ApplicationId;
        private string _MSRPCatalog;
        private string _MSRPCurrency;
        private bool _PricesIncludeTax;
        private string _Locale;
        private bool _NoLocaleDefault;
        private string _KdfsRetailer;
        private string _KdfsPartner;

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        #region Public_Methods

        /// <summary>
        /// Returns the list of locales configured for the application.  Returns null if not found.
        /// </summary>
        /// <param name="applicationId">Application identfier as returned by GetApplicationId()</param>
        /// <returns>list of locales</returns>
        public static List<string> GetApplicationLocales(string applicationId)
        {
            // Validation happens before the cache or the database is touched, and outside the try
            // block, so this ArgumentException reaches the caller unwrapped.
            if (string.IsNullOrEmpty(applicationId))
            {
                throw new ArgumentException("Parameter, applicationId, is required by Linq2SqlRetailer.Application.GetApplicationLocales", "applicationId");
            }
            // A non-null cached list is returned directly and no database context is created.
            List<string> appLocales = ObjectCache.Get(AppLocalesKeyPrefix + applicationId) as List<string>;
            if (appLocales != null) return appLocales;

            RetailerDbClassesDataContext retailerDB = null;
            try
            {
                retailerDB = RetailerDB;
                var appsLocales = from x in retailerDB.Applications
                           where (x.ApplicationId == applicationId)
                           select x.Locale;
                // get unique values
                var res = appsLocales.Distinct();
                // Count() runs a second query against the database. When the application has no
                // rows, null is returned and nothing is cached, so later calls query the database
                // again.
                if (res == null || res.Count() == 0)
                {
                    return null;
                }
                else
                {
                    appLocales = res.ToList();
                    // Sorted with the default string comparer before caching, so callers always
                    // see the same order, for example ["de-DE", "en-US"].
                    appLocales.Sort();
                    ObjectCache.Save(AppLocalesKeyPrefix + applicationId, appLocales);
                    return appLocales;
                }
            }
            catch (Exception ex)
            {
                // Wraps any failure from the query or the cache with the method name and quoted
                // argument, for example Application.GetApplicationLocales("app1"), and keeps the
                // original as the inner exception.
                throw new Exception(string.Format("Application.GetApplicationLocales({0})", QuotedStringOrNull(applicationId)), ex);
            }
            finally
            {
                // Runs on every exit path, including the early null return and the cache-save
                // return.
                CloseDB(retailerDB);
            }
        }

        /// <summary>
        /// Return the sytem MSRPInfo for the specified application or null if none exists.
        /// </summary>
        /// <param name="applicationId">Application Id</param>
        /// <returns>MSRP Information (IsNull if none is found)</returns>
        public static MSRPInfo GetMSRPInfo(string applicationId)
        {
            // A null locale makes the lookup select the row flagged NoLocaleDefault.
            return GetMSRPInfo(applicationId, null);
        }

        /// <summary>
        /// Return the system MSRPInfo for the specified application or null if none exists.  
        /// </summary>
        /// <param name="applicationId">Application Id</param>
        /// <param name="locale">locale identifier</param>
        /// <returns>MSRP Information (IsNull if none is found)</returns>
        public static MSRPInfo GetMSRPInfo(string applicationId, string locale)
        {
            if (string.IsNullOrEmpty(applicationId))
            {
                throw new ArgumentException("Parameter, applicationId, is required by Linq2SqlRetailer.Application.GetMSRPInfo", "applicationId");
            }

# region Check cache
            // Null and empty locales share one key ending in ".", so both reuse the cached
            // default-row result.
            MSRPInfo msrp = ObjectCache.Get(MSRPKeyPrefix + applicationId + "." + ((string.IsNullOrEmpty(locale)) ? "" : locale)) as MSRPInfo;
            if (msrp != null)
            {
                return msrp;
            }
#endregion
            RetailerDbClassesDataContext retailerDB = null;
            try
            {
                retailerDB = RetailerDB;
                var apps = from x in retailerDB.Applications
                           where (x.ApplicationId == applicationId)
                           select x;

                // The locale filter is composed onto the query before it executes, so both
                // conditions go to SQL as a single query.
                AddLocaleWhereClause(locale, ref apps);

                // There is no ordering, so if several rows match, whichever row the database
                // returns first is used.
                Application app = apps.FirstOrDefault();
                if (app == null)
                {
                    // A missing row is not cached, so each later call for the same id queries the
                    // database again.
                    return null;
                }

                // Locale is copied from the matched row, so a default-row lookup reports the row's
                // own locale, which may be null.
                msrp = new MSRPInfo(app.MSRPCatalog, app.MSRPCurrency, app.PricesIncludeTax, app.KdfsRetailer, app.KdfsPartner, app.Locale);

                ObjectCache.Save(MSRPKeyPrefix + applicationId + "." + ((string.IsNullOrEmpty(locale)) ? "" : locale), msrp);

                return msrp;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Application.GetMSRPInfo({0})", QuotedStringOrNull(applicationId)), ex);
            }
            finally
            {
                CloseDB(retailerDB);
            }
        }

        /// <summary>
        /// Return the sytem MSRPInfo for the specified application using  MSRP Catalog 
        /// (since the system MSRP ApplicationId has been returned by GetApplicationId() already)
        /// </summary>
        /// <param name="catalogId">MSRP Catalog Id to use for lookup</param>
        /// <returns>MSRP Information (IsNull if none is found)</returns>
        public static MSRPInfo GetMSRPInfoUsingCatalogId(string catalogId)
        {

            if (string.IsNullOrEmpty(catalogId))
            {
                throw new ArgumentException("Parameter catalogId is required by Linq2SqlRetailer.Application.GetMSRPInfoUsingCatalogId", "catalogId");
            }

#region Check cache
            // Catalog keys have no locale part, for example "MSRP.cat1", and share the MSRP prefix
            // with the application-id keys.
            MSRPInfo msrp = ObjectCache.Get(MSRPKeyPrefix + catalogId) as MSRPInfo;
            if (msrp != null)
            {
                return msrp;
            } 
#endregion

            RetailerDbClassesDataContext retailerDB = null;
            try
            {
                retailerDB = RetailerDB;
                // Matches on catalog only, across all application ids and locales, and takes the
                // first matching row.
                var apps = from x in retailerDB.Applications
                           where (x.MSRPCatalog == catalogId)
                           select x;

                Application app = apps.FirstOrDefault();
                if (app == null)
                {
                    return null;
                }

                msrp = new MSRPInfo(app.MSRPCatalog, app.MSRPCurrency, app.PricesIncludeTax, app.KdfsRetailer, app.KdfsPartner, app.Locale);

                ObjectCache.Save(MSRPKeyPrefix + catalogId, msrp);

                return msrp;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Application.GetMSRPInfoUsingCatalogId({0})", QuotedStringOrNull(catalogId)), ex);
            }
            finally
            {
                CloseDB(retailerDB);
            }
        }

        /// <summary>
        /// Replaces the caller's query through ref. An empty or null locale keeps only rows with
        /// NoLocaleDefault set; otherwise it keeps rows whose Locale equals the argument exactly.
        /// </summary>
        public static void AddLocaleWhereClause(string locale, ref IQueryable<Application> query)
        {
            if (string.IsNullOrEmpty(locale))
            {
                query = from x in query
                        where x.NoLocaleDefault == true
                        select x;
            }
            else
            {
                query = from x in query
                        where x.Locale == locale
                        select x;
            }
        }

        #endregion

        #region Private_Methods


        /// <summary>
        /// Used in exception messages to tell null apart from text, for example null becomes null
        /// and abc becomes "abc".
        /// </summary>
        private static string QuotedStringOrNull(string s)
        {
            if (s == null)
            {
                return "null";
            }
            else return "\"" + s + "\"";
        }

        /// <summary>
        /// Disposes the per-call data context. Exceptions from Dispose are swallowed so that they
        /// cannot replace an exception already thrown inside the caller's try block.
        /// </summary>
        private static void CloseDB(RetailerDbClassesDataContext retailerDB)
        {
            if (retailerDB != null)
            {
                try
                {
                    retailerDB.Dispose();
                    retailerDB = null;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Raised before the field is assigned, always with the shared empty-name arguments.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Raised after the field is assigned, carrying the property's name.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Value of 'UseCache' configuration setting.
        /// True if the RetailerDB data should be cached; false  otherwise.
        /// </summary>
        private static bool UseCache
        {
            // Configuration is read only on the first call; the cached result in mUseCache is
            // returned on all later calls.
            get
            {
                string category = "SOAPrivate";
                string key = "UseCache";
                if (!mUseCache.HasValue)
                {
                    try
                    {
                        // Checking for existence first means a missing key falls through to the
                        // default instead of making GetBool fail.
                        if (Cfg.ValueExists(category, key))    // Don't throw an exception if it doesn't exist
                        {
                            mUseCache = Cfg.GetBool(category, key);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Unexpected exception in Application.UseCache()", ex);
                    }
                    // A missing key leaves mUseCache without a value, so caching defaults to on.
                    if (!mUseCache.HasValue)   // If the value wasn't found in config set it to true.
                    {
                        mUseCache = true;
                    }
                }
                return mUseCache.Value;
            }
        }


        /// <summary>
        /// The first access fixes the cache type for the rest of the process: ObjectCacheAppFabric
        /// when UseCache is true, otherwise NullObjectCacheAppFabric. Later configuration changes
        /// are not seen.
        /// </summary>
        private static IObjectCache ObjectCache
        {
            get
            {
                if (mCache == null)
                {
                    if (UseCache)
                    {
                        mCache = new ObjectCacheAppFabric("Application");
                    }
                    else
                    {
                        mCache = new NullObjectCacheAppFabric("NullObjectCacheAppFabric");
                    }
                }
                return mCache;
            }
        }

        private static string ConnectionString
        {
            get { return mConnectionString; }
        }

        /// <summary>
        /// Accessor to the RetailerDB DataContext
        /// </summary>
        private static RetailerDbClassesDataContext RetailerDB
        {
            // Each access builds a new data context that the caller owns and must release through
            // CloseDB. With no connection string, the parameterless constructor is used.
            get
            {
                if (!string.IsNullOrEmpty(ConnectionString))
                {
                    return new RetailerDbClassesDataContext(ConnectionString);
                }
                return new RetailerDbClassesDataContext();
            }
        }

        /// <summary>
        /// Identity key generated by the database and read back into the entity on insert.
        /// </summary>
        [Column(Storage = "_RecordId", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int RecordId
        {
            get { return this._RecordId; }
            set
            {
                // Setter pattern shared by every mapped property: an equal value raises no events,
                // otherwise Changing fires, then the field is assigned, then Changed fires with
                // the name.
                if (this._RecordId != value)
                {
                    this.SendPropertyChanging();
                    this._RecordId = value;
                    this.SendPropertyChanged("RecordId");
                }
            }
        }

        /// <summary>
        /// Required lookup key of up to 128 characters; several rows may share it, one for each
        /// locale.
        /// </summary>
        [Column(Storage = "_ApplicationId", DbType = "NVarChar(128) NOT NULL", CanBeNull = false)]
        public string ApplicationId
        {
            get { return this._ApplicationId; }
            set
            {
                if (this._ApplicationId != value)
                {
                    this.SendPropertyChanging();
                    this._ApplicationId = value;
                    this.SendPropertyChanged("ApplicationId");
                }
            }
        }

        /// <summary>
        /// Nullable; GetMSRPInfoUsingCatalogId matches on this column.
        /// </summary>
        [Column(Storage = "_MSRPCatalog", DbType = "NVarChar(128)")]
        public string MSRPCatalog
        {
            get { return this._MSRPCatalog; }
            set
            {
                if (this._MSRPCatalog != value)
                {
                    this.SendPropertyChanging();
                    this._MSRPCatalog = value;
                    this.SendPropertyChanged("MSRPCatalog");
                }
            }
        }

        [Column(Storage = "_MSRPCurrency", DbType = "NVarChar(80)")]
        public string MSRPCurrency
        {
            get { return this._MSRPCurrency; }
            set
            {
                if (this._MSRPCurrency != value)
                {
                    this.SendPropertyChanging();
                    this._MSRPCurrency = value;
                    this.SendPropertyChanged("MSRPCurrency");
                }
            }
        }

        /// <summary>
        /// Non-null bit that is copied into MSRPInfo.PricesIncludeTax.
        /// </summary>
        [Column(Storage = "_PricesIncludeTax", DbType = "Bit NOT NULL")]
        public bool PricesIncludeTax
        {
            get { return this._PricesIncludeTax; }
            set
            {
                if (this._PricesIncludeTax != value)
                {
                    this.SendPropertyChanging();
                    this._PricesIncludeTax = value;
                    this.SendPropertyChanged("PricesIncludeTax");
                }
            }
        }

        /// <summary>
        /// Nullable; AddLocaleWhereClause matches it exactly against the requested locale.
        /// </summary>
        [Column(Storage = "_Locale", DbType = "NVarChar(50)")]
        public string Locale
        {
            get { return this._Locale; }
            set
            {
                if (this._Locale != value)
                {
                    this.SendPropertyChanging();
                    this._Locale = value;
                    this.SendPropertyChanged("Locale");
                }
            }
        }

        /// <summary>
        /// Marks the row that locale-less MSRP lookups select.
        /// </summary>
        [Column(Storage = "_NoLocaleDefault", DbType = "Bit NOT NULL")]
        public bool NoLocaleDefault
        {
            get { return this._NoLocaleDefault; }
            set
            {
                if (this._NoLocaleDefault != value)
                {
                    this.SendPropertyChanging();
                    this._NoLocaleDefault = value;
                    this.SendPropertyChanged("NoLocaleDefault");
                }
            }
        }

        /// <summary>
        /// Nullable value passed into MSRPInfo as its KdfsRetailer.
        /// </summary>
        [Column(Storage = "_KdfsRetailer", DbType = "NVarChar(128)")]
        public string KdfsRetailer
        {
            get { return this._KdfsRetailer; }
            set
            {
                if (this._KdfsRetailer != value)
                {
                    this.SendPropertyChanging();
                    this._KdfsRetailer = value;
                    this.SendPropertyChanged("KdfsRetailer");
                }
            }
        }

        /// <summary>
        /// Nullable value passed into MSRPInfo as its KdfsPartner.
        /// </summary>
        [Column(Storage = "_KdfsPartner", DbType = "NVarChar(128)")]
        public string KdfsPartner
        {
            get { return this._KdfsPartner; }
            set
            {
                if (this._KdfsPartner != value)
                {
                    this.SendPropertyChanging();
                    this._KdfsPartner = value;
                    this.SendPropertyChanged("KdfsPartner");
                }
            }
        }

        #endregion

        #region Nested_Classes

        /// <summary>
        /// A class used to hold the result from the GetMSRPInfo method.
        /// </summary>
        [Serializable()]
        public class MSRPInfo
        {
            /// <summary>
            /// All values are set once by the constructor through private setters, so a cached
            /// MSRPInfo cannot be altered by its readers through these properties.
            /// </summary>
            public string CatalogName { get; private set; }
            public string CurrencyId { get; private set; }
            public bool PricesIncludeTax { get; private set; }
            public string KdfsRetailer { get; private set; }
            public string KdfsPartner { get; private set; }
            public string Locale { get; private set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="catalogname">Name of the MSRP Catalog, e.g. "Default"</param>
            /// <param name="pricesIncludeTax">Are the prices configured for this application inclusive of local taxes</param>
            /// <param name="locale">Optional locale defined by nullable colum in Application table</param>
            public MSRPInfo(string catalogname, string currencyid, bool pricesIncludeTax, string kdfsRetailerId = null, string kdfsPartnerId = null, string locale = null)
            {
                // The last three arguments are optional and default to null, so a caller can pass
                // only catalog, currency and tax flag.
                this.CatalogName = catalogname; this.CurrencyId = currencyid; this.PricesIncludeTax = pricesIncludeTax; this.KdfsRetailer = kdfsRetailerId; this.KdfsPartner = kdfsPartnerId; this.Locale = locale;
            }

        }
        #endregion Nested_Classes

    }
}
