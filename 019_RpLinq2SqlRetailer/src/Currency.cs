/*
 * Reads currency definitions from the dbo.Currency table through LINQ to SQL and keeps them in a
 * static object cache. Three lookups find a currency by retailer, by application and locale (the
 * MSRP currency), or by its own id. Each first tries the cache under its own key prefix and
 * returns a fresh Currency rebuilt from a CachedCurrency snapshot on a hit. Otherwise it opens its
 * own DataContext, queries, caches a snapshot of what it finds and disposes the context in a
 * finally block. Which cache is used is decided once, from configuration.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Linq;
using System.Security.Cryptography;
using Velneto.RetailPlatform.SOA.Common;

namespace RpLinq2SqlRetailer
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.Currency")]
    [Serializable]
    public class Currency : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region CachingSupport

        /// <summary>
        /// A plain serializable copy of the seven mapped column values, without the entity's events
        /// or formatter; this is what the lookups store in the cache, and Currency(CachedCurrency)
        /// turns it back into an entity.
        /// </summary>
        [Serializable]
        public class CachedCurrency
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Symbol { get; set; }
            public int DecimalPlaces { get; set; }
            public string DecimalSeparator { get; set; }
            public string GroupSeparator { get; set; }
            public string Format { get; set; }

            public CachedCurrency(Currency c)
            {
                Id = c.Id;
                Name = c.Name;
                Symbol = c.Symbol;
                DecimalPlaces = c.DecimalPlaces;
                DecimalSeparator = c.DecimalSeparator;
                GroupSeparator = c.GroupSeparator;
                Format = c.Format;
            }
        }

        #endregion

        #region Mapped Columns

        /// <summary>
        /// Shared by every PropertyChanging raise on this type; it carries no property name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private string _Id;

        private string _Name;

        private string _Symbol;

        private int _DecimalPlaces;

        private string _DecimalSeparator;

        private string _GroupSeparator;

        private string _Format;

        public Currency()
        {
        }

        /// <summary>
        /// The primary key is a string the caller supplies, not one the database generates; the
        /// lookups match it against Retailer.Currency and Application.MSRPCurrency values.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Id", DbType = "NVarChar(80) NOT NULL", CanBeNull = false, IsPrimaryKey = true)]
        public string Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((this._Id != value))
                {
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Name", DbType = "NVarChar(255) NOT NULL", CanBeNull = false)]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                if ((this._Name != value))
                {
                    this.SendPropertyChanging();
                    this._Name = value;
                    this.SendPropertyChanged("Name");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Symbol", DbType = "NVarChar(10) NOT NULL", CanBeNull = false)]
        public string Symbol
        {
            get
            {
                return this._Symbol;
            }
            set
            {
                if ((this._Symbol != value))
                {
                    this.SendPropertyChanging();
                    this._Symbol = value;
                    this.SendPropertyChanged("Symbol");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DecimalPlaces", DbType = "Int NOT NULL")]
        public int DecimalPlaces
        {
            get
            {
                return this._DecimalPlaces;
            }
            set
            {
                if ((this._DecimalPlaces != value))
                {
                    this.SendPropertyChanging();
                    this._DecimalPlaces = value;
                    this.SendPropertyChanged("DecimalPlaces");
                }
            }
        }

        /// <summary>
        /// Both separators are single-character columns (NVarChar(1)) and are handed as strings to
        /// the CurrencyFormatter that Formatter builds.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DecimalSeparator", DbType = "NVarChar(1) NOT NULL", CanBeNull = false)]
        public string DecimalSeparator
        {
            get
            {
                return this._DecimalSeparator;
            }
            set
            {
                if ((this._DecimalSeparator != value))
                {
                    this.SendPropertyChanging();
                    this._DecimalSeparator = value;
                    this.SendPropertyChanged("DecimalSeparator");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_GroupSeparator", DbType = "NVarChar(1) NOT NULL", CanBeNull = false)]
        public string GroupSeparator
        {
            get
            {
                return this._GroupSeparator;
            }
            set
            {
                if ((this._GroupSeparator != value))
                {
                    this.SendPropertyChanging();
                    this._GroupSeparator = value;
                    this.SendPropertyChanged("GroupSeparator");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Format", DbType = "NVarChar(255) NOT NULL", CanBeNull = false)]
        public string Format
        {
            get
            {
                return this._Format;
            }
            set
            {
                if ((this._Format != value))
                {
                    this.SendPropertyChanging();
                    this._Format = value;
                    this.SendPropertyChanged("Format");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Public Constructors/Methods/Properties

        /// <summary>
        /// Rebuilds an entity from a cached snapshot through the property setters; the new object
        /// is not attached to any DataContext.
        /// </summary>
        public Currency(CachedCurrency c)
        {
            Id = c.Id;
            Name = c.Name;
            Symbol = c.Symbol;
            DecimalPlaces = c.DecimalPlaces;
            DecimalSeparator = c.DecimalSeparator;
            GroupSeparator = c.GroupSeparator;
            Format = c.Format;
        }

        /// <summary>
        /// Built on first read from the current separators and format, then reused for this
        /// instance; each cache hit returns a new Currency and so builds its own formatter.
        /// </summary>
        public ICurrencyFormatter Formatter
        {
            get
            {
                if (mCurrencyFormatter == null)
                {
                    mCurrencyFormatter = new CurrencyFormatter(DecimalSeparator, GroupSeparator, Format);
                }
                return mCurrencyFormatter;
            }
        }

        #endregion

        #region Static Members

        /// <summary>
        /// Returns null for an empty id or an unknown retailer, and throws when the retailer has no
        /// currency or names one missing from the table. Only a found currency is cached, under
        /// "RETAILER." plus the retailer id, e.g. "RETAILER.r42".
        /// </summary>
        public static Currency GetCurrency(string retailerId)
        {
            if (string.IsNullOrEmpty(retailerId)) return null;

            // A hit skips both the retailer lookup and the currency query, and returns a copy
            // rather than a shared instance.
            CachedCurrency c = ObjectCache.Get(RetailerKeyPrefix + retailerId) as CachedCurrency;
            if (c != null) return new Currency(c);

            RetailerDbClassesDataContext retailerDB = null;
            try
            {
                // Get the retailer
                var retailer = Retailer.GetRetailer(retailerId);
                // An unknown retailer is not cached, so each call for it repeats the lookup.
                if (retailer == null) return null;

                // A retailer that exists but has an empty Currency is treated as misconfigured and
                // throws, unlike a missing retailer, which returns null.
                if (string.IsNullOrEmpty(retailer.Currency))
                {
                    throw new Exception(string.Format("No Currency defined for retailer \"{0}\"", retailerId));
                }

                // Get the currency with the Id that matches the Retailer.Currency value 
                // This is just a naming convention as we don't have an FK mapping to the Currency table
                retailerDB = new RetailerDbClassesDataContext();
                var currency = from cy in retailerDB.Currencies
                               where cy.Id == retailer.Currency
                               select cy;
                var result = currency.FirstOrDefault();
                if (result == null)
                {
                    string err = string.Format("Currency \"{0}\" associated with retailer \"{1}\" is undefined", retailer.Currency, retailerId);
                    throw new Exception(err);
                }

                // The snapshot, not the entity, goes into the cache; the entity itself is returned
                // and its DataContext is disposed in the finally block.
                ObjectCache.Save(RetailerKeyPrefix + retailerId, new CachedCurrency(result));

                return result;
            }
            catch
            {
                throw;
            }
            finally
            {
                CloseDB(retailerDB);
            }
        }

        /// <summary>
        /// Same as the two-argument overload with a null locale, so it shares the cache entry of an
        /// empty-string locale.
        /// </summary>
        public static Currency GetMSRPCurrency(string applicationId)
        {
            return GetMSRPCurrency(applicationId, null);
        }

        public static Currency GetMSRPCurrency(string applicationId, string locale)
        {
            if (string.IsNullOrEmpty(applicationId)) return null;

            // Application id "shop" with locale "en-US" gives the key "APPLICATION.shop.en-US"; a
            // null and an empty locale both give "APPLICATION.shop." and share one entry.
            string key = ApplicationKeyPrefix + applicationId + "." + (locale != null ? locale : "");
            CachedCurrency c = ObjectCache.Get(key) as CachedCurrency;
            if (c != null) return new Currency(c);

            RetailerDbClassesDataContext retailerDB = null;
            try
            {
                // Get the local MSRP Currency used by catalog pricing information, based on locale
                retailerDB = new RetailerDbClassesDataContext();
                var msrpCurrencies = retailerDB.Applications.Where(a => a.ApplicationId == applicationId);
                // The query is passed by ref so this call can replace it with one narrowed by
                // locale; the first remaining application row is used.
                Application.AddLocaleWhereClause(locale, ref msrpCurrencies);
                var application = msrpCurrencies.FirstOrDefault();
                // No matching application gives null without caching, while an application with an
                // empty MSRPCurrency throws.
                if (application == null) return null;

                if (string.IsNullOrEmpty(application.MSRPCurrency))
                {
                    throw new Exception(string.Format("No MSRP Currency defined for application \"{0}\"", applicationId));
                }

                // Get the currency with the Id that matches the Application.MSRPCurrency value 
                // This is just a naming convention as we don't have an FK mapping to the Currency table
                var currency = from cy in retailerDB.Currencies
                               where cy.Id == application.MSRPCurrency
                               select cy;
                var result = currency.FirstOrDefault();
                if (result == null)
                {
                    string err = string.Format("MSRP Currency \"{0}\" associated with application \"{1}\" is undefined", application.MSRPCurrency, applicationId);
                    throw new Exception(err);
                }

                ObjectCache.Save(key, new CachedCurrency(result));

                return result;
            }
            catch
            {
                throw;
            }
            finally
            {
                CloseDB(retailerDB);
            }
        }

        public static Currency GetCurrencyUsingCurrencyId(string currencyId)
        {
            if (string.IsNullOrEmpty(currencyId)) return null;

            // Ids have their own "CURRENCY." key space, so a currency cached here is stored apart
            // from the same currency cached by retailer or by application.
            CachedCurrency c = ObjectCache.Get("CURRENCY." + currencyId) as CachedCurrency;
            if (c != null) return new Currency(c);

            RetailerDbClassesDataContext retailerDB = null;
            try
            {
                retailerDB = new RetailerDbClassesDataContext();
                var currency = from cy in retailerDB.Currencies
                               where cy.Id == currencyId
                               select cy;
                var result = currency.FirstOrDefault();

                // Unlike the other lookups, an unknown id is not an error: null is returned and
                // nothing is cached, so the next call queries again.
                if (result != null)
                {
                    ObjectCache.Save("CURRENCY." + currencyId, new CachedCurrency(result));
                }

                return result;
            }
            catch
            {
                throw;
            }
            finally
            {
                CloseDB(retailerDB);
            }
        }

        #endregion

        #region Private Static Members

        /// <summary>
        /// Called from every lookup's finally block, including when the context was never created;
        /// any exception from Dispose is swallowed so it cannot replace the lookup's own result or
        /// exception.
        /// </summary>
        private static void CloseDB(RetailerDbClassesDataContext retailerDB)
        {
            if (retailerDB != null)
            {
                try
                {
                    retailerDB.Dispose();
                }
                catch
                {
                    // do nothing
                }
            }
        }

        /// <summary>
        /// Read from the SOAPrivate/UseCache configuration value on first use and kept in a static
        /// field, so later configuration changes are not seen. A missing value means true, and a
        /// failing read throws a wrapped exception.
        /// </summary>
        private static bool UseCache
        {
            get
            {
                if (!mUseCache.HasValue)
                {
                    string section = "SOAPrivate";
                    string key = "UseCache";

                    try
                    {
                        if (Velneto.RetailPlatform.Config.Cfg.ValueExists(section, key))
                        {
                            mUseCache = Velneto.RetailPlatform.Config.Cfg.GetBool(section, key);
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Unexpected exception in Currency.UseCache()", e);
                    }

                    // If we can't read the cached value from config, cache it 
                    if (!mUseCache.HasValue)
                    {
                        mUseCache = true;
                    }
                }

                return mUseCache.Value;
            }
        }

        /// <summary>
        /// Created on first access and then shared by every lookup; UseCache chooses between the
        /// two cache classes, and the one created with the name "Currency" is used when caching is
        /// on.
        /// </summary>
        private static RPCommonDefs.IObjectCache ObjectCache
        {
            get
            {
                if (mCache == null)
                {
                    if (UseCache)
                    {
                        mCache = new NorveRex.Caching.ObjectCacheAppFabric("Currency");
                    }
                    else
                    {
                        mCache = new NorveRex.Caching.NullObjectCacheAppFabric("NullObjectCacheAppFabric");
                    }
                }

                return mCache;
            }
        }

        #endregion

        #region Private/Protected Members

        /// <summary>
        /// Static, so one cache instance serves all Currency lookups in the application domain.
        /// </summary>
        static private RPCommonDefs.IObjectCache mCache = null;

        private const string ApplicationKeyPrefix = "APPLICATION.";
        private const string RetailerKeyPrefix = "RETAILER.";
        /// <summary>
        /// Null means the configuration has not been read yet.
        /// </summary>
        static private bool? mUseCache = null;

        /// <summary>
        /// Per instance and filled by Formatter; it is not one of the mapped columns.
        /// </summary>
        private ICurrencyFormatter mCurrencyFormatter;
        
        #endregion
    }
}
