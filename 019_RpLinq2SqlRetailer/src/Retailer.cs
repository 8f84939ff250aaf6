/*
 * Maps rows of dbo.Retailer through LINQ to SQL and serves single retailers by id through a
 * process-wide object cache in front of the database. GetRetailer builds the key from
 * RetailerKeyPrefix and tries the cache. On a miss it queries through a fresh data context from
 * RetailerDB, saves a CachedRetailer snapshot, and disposes the context. The UseCache flag, the
 * cache object and the connection string live in static fields that are filled lazily on first
 * read and then shared by all callers. CachedRetailer and the Retailer(CachedRetailer) constructor
 * copy the same seventeen columns in both directions.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;
using System;

namespace RpLinq2SqlRetailer
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Retailer")]
	[Serializable]
	public partial class Retailer : INotifyPropertyChanging, INotifyPropertyChanged
	{

        /// <summary>
        /// Prefixed to each retailer id to form its cache key; for id "abc" the key is
        /// "RETAILER.abc".
        /// </summary>
        public const string RetailerKeyPrefix = "RETAILER.";

        // Optional connection string (default connection is used when not set)
        private static string mConnectionString = null;

        // Represent the serializable portion of a Retailer object
        [Serializable]
        public class CachedRetailer
        {
            /// <summary>
            /// Plain auto-properties without change events or mapping attributes hold the same
            /// seventeen values as the mapped columns, and this snapshot is what GetRetailer saves
            /// to the cache.
            /// </summary>
            public string Id { get; set; }
            public string Name { get; set; }
            public string LgGlyphURL { get; set; }
            public string SmGlyphURL { get; set; }
            public string Country { get; set; }
            public string Currency { get; set; }
            public string Destination { get; set; }
            public string RequiredCustomerInfo { get; set; }
            public bool? ShipToHome { get; set; }
            public string CLOLite { get; set; }
            public bool? PayOnline { get; set; }
            public decimal? CartMinimum { get; set; }
            public decimal? CartLimit { get; set; }
            public bool PricesIncludeTax { get; set; }
            public string Locale { get; set; }
            public bool InStore { get; set; }
            /// <summary>
            /// OptionalField lets binary deserialization accept data serialized without this field,
            /// leaving NoLocaleDefault false in that case.
            /// </summary>
            [field: System.Runtime.Serialization.OptionalField]
            public bool NoLocaleDefault { get; set; }

            // Constructors
            public CachedRetailer(Retailer r)
            {
                // Copies every mapped column of the Retailer. A column added to Retailer must be
                // added here and in the Retailer(CachedRetailer) constructor, or cache hits return
                // it at its default value.
                Id                 = r.Id;
                Name               = r.Name;
                LgGlyphURL         = r.LgGlyphURL;
                SmGlyphURL         = r.SmGlyphURL;
                Country            = r.Country;
                Currency           = r.Currency;
                Destination        = r.Destination;
                RequiredCustomerInfo = r.RequiredCustomerInfo;
                ShipToHome         = r.ShipToHome;
                CLOLite            = r.CLOLite;
                PayOnline          = r.PayOnline;
                CartMinimum        = r.CartMinimum;
                CartLimit          = r.CartLimit;
                PricesIncludeTax   = r.PricesIncludeTax;
                Locale             = r.Locale;
                InStore            = r.InStore;
                NoLocaleDefault    = r.NoLocaleDefault;
            }
        }

        // Property to determine whether caching is enabled
        static private bool? mUseCache = null;
        /// <summary>
        /// Read from the configuration section and key below on the first access, then kept in
        /// mUseCache for the life of the process.
        /// </summary>
        static private bool UseCache
        {
            get 
            {
                if (mUseCache == null)
                {
                    string sec = "SOAPrivate";
                    string key = "UseCache";

                    try
                    {
                        // A missing key leaves mUseCache null so the default below applies. If the
                        // lookup throws, mUseCache also stays null, so the next read of UseCache
                        // tries the configuration again.
                        if (Velneto.RetailPlatform.Config.Cfg.ValueExists(sec, key))
                        {
                            mUseCache = Velneto.RetailPlatform.Config.Cfg.GetBool(sec, key);
                        }
                    }
                    catch (Exception e)
                    {
                        // Wraps configuration failures so the caller sees which property failed,
                        // with the original exception inside.
                        throw new Exception("Unexpected exception in Retailer.UseCache()", e);
                    }

                    // Default is true (use Cache)
                    if (mUseCache == null)
                    {
                        // Caching stays on unless the configuration holds the key with a false
                        // value.
                        mUseCache = true;
                    }
                }

                return mUseCache.Value; 
            }
        }

        // Object cache for Retailer data
        static private RPCommonDefs.IObjectCache mCache = null;
        static private RPCommonDefs.IObjectCache ObjectCache
        {
            get
            {
                // Chosen once on first use from UseCache; the stored instance is kept even if the
                // configuration changes later.
                if (mCache == null)
                {
                    if (UseCache)
                    {
                        // Entries are kept in a cache constructed with the name "Retailer".
                        mCache = new NorveRex.Caching.ObjectCacheAppFabric("Retailer");
                    }
                    else
                    {
                        // With caching off another cache implementation is constructed, and
                        // GetRetailer still calls the same Get and Save on it.
                        mCache = new NorveRex.Caching.NullObjectCacheAppFabric("NullObjectCacheAppFabric");
                    }

                }

                return mCache;
            }
        }

        // Connection string in use
        static private string ConnectionString
        {
            get { return mConnectionString; }
        }

        // "Factory" to supply the data context
        static private RetailerDbClassesDataContext RetailerDB
        {
            // Each read builds a new data context, so the caller owns it and must dispose it, as
            // GetRetailer does through CloseDB.
            get
            {
                // Uses mConnectionString when it is non-empty; otherwise the parameterless data
                // context constructor supplies its own default connection.
                if (!string.IsNullOrEmpty(ConnectionString))
                {
                    return new RetailerDbClassesDataContext(ConnectionString);
                }
                else
                {
                    return new RetailerDbClassesDataContext();
                }
            }
        }


        // Constructor
        public Retailer()
        {
            // Runs the OnCreated hook; the Retailer(CachedRetailer) constructor does not call it.
            OnCreated();
        }

        // Constructor out of our serializable class
        public Retailer(CachedRetailer r)
        {
            // Assigns through the property setters, so each value that differs from the field's
            // default runs the change hooks and events; on an object still being constructed no
            // handlers are attached yet.
            Id                   = r.Id;
            Name                 = r.Name;
            LgGlyphURL           = r.LgGlyphURL;
            SmGlyphURL           = r.SmGlyphURL;
            Country              = r.Country;
            Currency             = r.Currency;
            Destination          = r.Destination;
            RequiredCustomerInfo = r.RequiredCustomerInfo;
            ShipToHome           = r.ShipToHome;
            CLOLite              = r.CLOLite;
            PayOnline            = r.PayOnline;
            CartMinimum          = r.CartMinimum;
            CartLimit            = r.CartLimit;
            PricesIncludeTax     = r.PricesIncludeTax;
            Locale               = r.Locale;
            InStore              = r.InStore;
            NoLocaleDefault      = r.NoLocaleDefault;
        }

        // Get the Retailer and maybe get it into cache
        static public Retailer GetRetailer(string retailerId)
        {
            // Null or empty ids return null before the cache or the database is touched.
            if (string.IsNullOrEmpty(retailerId))
            {
                return null;
            }

            string key = RetailerKeyPrefix + retailerId;


            // The as cast yields null both for a miss and for an entry of another type under the
            // same key, and either case falls through to the database.
            CachedRetailer cr = ObjectCache.Get(key) as CachedRetailer;

            if (cr != null)
            {
                // Every cache hit builds a new Retailer, so callers never share one instance.
                // NoLocaleDefault is carried by CachedRetailer like the other columns.
                return new Retailer(cr);
            }
            RetailerDbClassesDataContext retailerDB = null;
            try
            {
                // A new context is taken here and disposed in finally. With no catch, query
                // exceptions reach the caller unwrapped, unlike Mineable.Check.
                retailerDB = RetailerDB;
               
                var query = from r in retailerDB.Retailers
                            where r.Id == retailerId
                            select r;

                // Id is the primary key, so at most one row matches, and FirstOrDefault gives null
                // when none does.
                Retailer retailer = query.FirstOrDefault();

                // Only found retailers are cached, so an unknown id queries the database on every
                // call.
                if (retailer != null)
                {
                    ObjectCache.Save(key, new CachedRetailer(retailer));
                }

                // On a miss the caller gets the object produced by the query itself, not one
                // rebuilt from the saved snapshot.
                return retailer;
            }
            finally
            {
                CloseDB(retailerDB);
            }
        }

        /// <summary>
        /// Narrows a query in place by reassigning the ref argument; Where calls compose, so this
        /// condition is ANDed with earlier ones in the generated SQL. For example, locale "fr-FR"
        /// keeps rows whose Locale equals "fr-FR", while null or "" keeps only rows flagged
        /// NoLocaleDefault.
        /// </summary>
        static public void AddLocaleWhereClause(string locale, ref IQueryable<Retailer> query)
        {
            if (string.IsNullOrEmpty(locale))
            {
                query = query.Where(x => x.NoLocaleDefault == true);
            }
            else
            {
                query = query.Where(x => x.Locale == locale);
            }
        }

        // Helper
        private static void CloseDB(RetailerDbClassesDataContext retailerDB)
        {
            // Dispose errors go to debug output and are swallowed, so they cannot replace an
            // exception already propagating out of GetRetailer.
            if (retailerDB != null)
            {
                try
                {
                    retailerDB.Dispose();
                }
                catch { System.Diagnostics.Debug.WriteLine("retailerDB.Dispose failed."); }
            }
        }

		/// <summary>
		/// One shared argument with an empty property name serves every PropertyChanging call, so
		/// handlers cannot tell from it which property is changing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _Id;
		
		private string _Name;
		
		private string _LgGlyphURL;
		
		private string _SmGlyphURL;
		
		private string _Country;
		
		private string _Currency;
		
		private string _RequiredCustomerInfo;
		
		/// <summary>
		/// Nullable because the Bit column allows NULL, so null, false and true are three distinct
		/// states here and in PayOnline.
		/// </summary>
		private System.Nullable<bool> _ShipToHome;
		
		private string _Destination;
		
		private System.Nullable<bool> _PayOnline;
		
		/// <summary>
		/// Decimal(18,0) has scale zero, so this column and CartMinimum hold whole numbers only.
		/// </summary>
		private System.Nullable<decimal> _CartLimit;
		
		private bool _PricesIncludeTax;
		
		private string _Locale;
		
		private bool _NoLocaleDefault;
		
		private string _CLOLite;
		
		private System.Nullable<decimal> _CartMinimum;
		
		private bool _InStore;
		
    #region Extensibility Method Definitions
    /// <summary>
    /// Partial methods with no implementing declaration are dropped together with every call to
    /// them, so these hooks cost nothing unless another part of the class implements them.
    /// </summary>
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnIdChanging(string value);
    partial void OnIdChanged();
    partial void OnNameChanging(string value);
    partial void OnNameChanged();
    partial void OnLgGlyphURLChanging(string value);
    partial void OnLgGlyphURLChanged();
    partial void OnSmGlyphURLChanging(string value);
    partial void OnSmGlyphURLChanged();
    partial void OnCountryChanging(string value);
    partial void OnCountryChanged();
    partial void OnCurrencyChanging(string value);
    partial void OnCurrencyChanged();
    partial void OnRequiredCustomerInfoChanging(string value);
    partial void OnRequiredCustomerInfoChanged();
    partial void OnShipToHomeChanging(System.Nullable<bool> value);
    partial void OnShipToHomeChanged();
    partial void OnDestinationChanging(string value);
    partial void OnDestinationChanged();
    partial void OnPayOnlineChanging(System.Nullable<bool> value);
    partial void OnPayOnlineChanged();
    partial void OnCartLimitChanging(System.Nullable<decimal> value);
    partial void OnCartLimitChanged();
    partial void OnPricesIncludeTaxChanging(bool value);
    partial void OnPricesIncludeTaxChanged();
    partial void OnLocaleChanging(string value);
    partial void OnLocaleChanged();
    partial void OnNoLocaleDefaultChanging(bool value);
    partial void OnNoLocaleDefaultChanged();
    partial void OnCLOLiteChanging(string value);
    partial void OnCLOLiteChanged();
    partial void OnCartMinimumChanging(System.Nullable<decimal> value);
    partial void OnCartMinimumChanged();
    partial void OnInStoreChanging(bool value);
    partial void OnInStoreChanged();
    #endregion
		
		
		/// <summary>
		/// The primary key matched by GetRetailer's query; CanBeNull=false mirrors the NOT NULL
		/// column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", DbType="NVarChar(255) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// String != compares contents, so assigning an equal string held in another
				// instance raises nothing. Otherwise the order is hook, PropertyChanging, write,
				// PropertyChanged, hook, which lets a data context copy the original value before
				// it changes.
				if ((this._Id != value))
				{
					this.OnIdChanging(value);
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255)")]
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
					this.OnNameChanging(value);
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
					this.OnNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LgGlyphURL", DbType="NVarChar(255)")]
		public string LgGlyphURL
		{
			get
			{
				return this._LgGlyphURL;
			}
			set
			{
				if ((this._LgGlyphURL != value))
				{
					this.OnLgGlyphURLChanging(value);
					this.SendPropertyChanging();
					this._LgGlyphURL = value;
					this.SendPropertyChanged("LgGlyphURL");
					this.OnLgGlyphURLChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SmGlyphURL", DbType="NVarChar(255)")]
		public string SmGlyphURL
		{
			get
			{
				return this._SmGlyphURL;
			}
			set
			{
				if ((this._SmGlyphURL != value))
				{
					this.OnSmGlyphURLChanging(value);
					this.SendPropertyChanging();
					this._SmGlyphURL = value;
					this.SendPropertyChanged("SmGlyphURL");
					this.OnSmGlyphURLChanged();
				}
			}
		}
		
		/// <summary>
		/// NVarChar(2) limits the stored country to two characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Country", DbType="NVarChar(2)")]
		public string Country
		{
			get
			{
				return this._Country;
			}
			set
			{
				if ((this._Country != value))
				{
					this.OnCountryChanging(value);
					this.SendPropertyChanging();
					this._Country = value;
					this.SendPropertyChanged("Country");
					this.OnCountryChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Currency", DbType="NVarChar(80)")]
		public string Currency
		{
			get
			{
				return this._Currency;
			}
			set
			{
				if ((this._Currency != value))
				{
					this.OnCurrencyChanging(value);
					this.SendPropertyChanging();
					this._Currency = value;
					this.SendPropertyChanged("Currency");
					this.OnCurrencyChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RequiredCustomerInfo", DbType="NVarChar(255)")]
		public string RequiredCustomerInfo
		{
			get
			{
				return this._RequiredCustomerInfo;
			}
			set
			{
				if ((this._RequiredCustomerInfo != value))
				{
					this.OnRequiredCustomerInfoChanging(value);
					this.SendPropertyChanging();
					this._RequiredCustomerInfo = value;
					this.SendPropertyChanged("RequiredCustomerInfo");
					this.OnRequiredCustomerInfoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShipToHome", DbType="Bit")]
		public System.Nullable<bool> ShipToHome
		{
			get
			{
				return this._ShipToHome;
			}
			set
			{
				// The nullable comparison is lifted, so null to false counts as a change and
				// raises the events, while false to false does not.
				if ((this._ShipToHome != value))
				{
					this.OnShipToHomeChanging(value);
					this.SendPropertyChanging();
					this._ShipToHome = value;
					this.SendPropertyChanged("ShipToHome");
					this.OnShipToHomeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Destination", DbType="NVarChar(255)")]
		public string Destination
		{
			get
			{
				return this._Destination;
			}
			set
			{
				if ((this._Destination != value))
				{
					this.OnDestinationChanging(value);
					this.SendPropertyChanging();
					this._Destination = value;
					this.SendPropertyChanged("Destination");
					this.OnDestinationChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PayOnline", DbType="Bit")]
		public System.Nullable<bool> PayOnline
		{
			get
			{
				return this._PayOnline;
			}
			set
			{
				if ((this._PayOnline != value))
				{
					this.OnPayOnlineChanging(value);
					this.SendPropertyChanging();
					this._PayOnline = value;
					this.SendPropertyChanged("PayOnline");
					this.OnPayOnlineChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CartLimit", DbType="Decimal(18,0)")]
		public System.Nullable<decimal> CartLimit
		{
			get
			{
				return this._CartLimit;
			}
			set
			{
				if ((this._CartLimit != value))
				{
					this.OnCartLimitChanging(value);
					this.SendPropertyChanging();
					this._CartLimit = value;
					this.SendPropertyChanged("CartLimit");
					this.OnCartLimitChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PricesIncludeTax", DbType="Bit NOT NULL")]
		public bool PricesIncludeTax
		{
			get
			{
				return this._PricesIncludeTax;
			}
			set
			{
				if ((this._PricesIncludeTax != value))
				{
					this.OnPricesIncludeTaxChanging(value);
					this.SendPropertyChanging();
					this._PricesIncludeTax = value;
					this.SendPropertyChanged("PricesIncludeTax");
					this.OnPricesIncludeTaxChanged();
				}
			}
		}
		
		/// <summary>
		/// AddLocaleWhereClause compares this for exact equality when a locale is given.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Locale", DbType="NVarChar(50)")]
		public string Locale
		{
			get
			{
				return this._Locale;
			}
			set
			{
				if ((this._Locale != value))
				{
					this.OnLocaleChanging(value);
					this.SendPropertyChanging();
					this._Locale = value;
					this.SendPropertyChanged("Locale");
					this.OnLocaleChanged();
				}
			}
		}
		
		/// <summary>
		/// AddLocaleWhereClause selects rows by this flag when the locale is null or empty.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NoLocaleDefault", DbType="Bit NOT NULL")]
		public bool NoLocaleDefault
		{
			get
			{
				return this._NoLocaleDefault;
			}
			set
			{
				if ((this._NoLocaleDefault != value))
				{
					this.OnNoLocaleDefaultChanging(value);
					this.SendPropertyChanging();
					this._NoLocaleDefault = value;
					this.SendPropertyChanged("NoLocaleDefault");
					this.OnNoLocaleDefaultChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CLOLite", DbType="NVarChar(64)")]
		public string CLOLite
		{
			get
			{
				return this._CLOLite;
			}
			set
			{
				if ((this._CLOLite != value))
				{
					this.OnCLOLiteChanging(value);
					this.SendPropertyChanging();
					this._CLOLite = value;
					this.SendPropertyChanged("CLOLite");
					this.OnCLOLiteChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CartMinimum", DbType="Decimal(18,0)")]
		public System.Nullable<decimal> CartMinimum
		{
			get
			{
				return this._CartMinimum;
			}
			set
			{
				if ((this._CartMinimum != value))
				{
					this.OnCartMinimumChanging(value);
					this.SendPropertyChanging();
					this._CartMinimum = value;
					this.SendPropertyChanged("CartMinimum");
					this.OnCartMinimumChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InStore", DbType="Bit NOT NULL")]
		public bool InStore
		{
			get
			{
				return this._InStore;
			}
			set
			{
				if ((this._InStore != value))
				{
					this.OnInStoreChanging(value);
					this.SendPropertyChanging();
					this._InStore = value;
					this.SendPropertyChanged("InStore");
					this.OnInStoreChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised with the shared empty-name argument before every field write, and only when a
		/// handler is attached.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Raised after the write with the property name, using a new argument object each time.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
