using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Collections.Generic;

namespace RpLinq2SqlRetailer
{
	/// <summary>
	/// Inter-relationship between ApplicationIds and Country values.  When the Store App
	/// is started up, the appropriate Apps are matched with countries enabled for the country.
	/// </summary>
	[Serializable]
	[Table(Name = "dbo.ApplicationCountry")]
	public class ApplicationCountry
		: INotifyPropertyChanging, 
			INotifyPropertyChanged
	{
		#region Private and Protected data members

		/// <summary>
		/// Static null which if not a string of length zero, will be used in the connection string
		/// to connect with the database.  When not specified (string of length zero) then the
		/// configuration file will be used.
		/// </summary>
		private static string mConnectionString = null;

		#endregion

		#region Public Retail-domain specific helper methods

		/// <summary>
		/// Return the list of countries as ISO 3166-1 alpha-2 standard compliant country code 
		/// (ex. "US", "MEX", "FRA", "MAC", "BRA").
		/// </summary>
		/// <param name="appId">
		/// Application ID (ex. "DIY", "RetailStore").
		/// </param>
		/// <returns>
		/// List of countries.  Null if not found.
		/// </returns>
		public static List<string> GetCountries(string appId)
		{
			//	Validate inputs
			if (string.IsNullOrEmpty(appId))
			{
				// An empty or null application ID returns null, the same as an ID with no row.
				return (null);
			}
			
			// Declared outside the try so the finally block can dispose it; it stays null if
			// creating the context throws.
			RetailerDbClassesDataContext dc = null;
			try
			{
		  	// Each call gets a new data context, disposed in the finally block.
		  	dc = RetailerDB;
        
				var iQryApp = from ac in dc.ApplicationCountries
						          where ac.ApplicationId == appId
						          select ac;

        // ApplicationId is the primary key, so at most one row can match.
        ApplicationCountry appCountry = iQryApp.FirstOrDefault();
        
        //  Return null for not-found
        if (appCountry == null)
        {
        	return (null);
        }

				//	Validate
				if (string.IsNullOrEmpty(appCountry.Countries))
				{
					// A found row with an empty Countries column throws instead of returning null,
					// so a bad row is told apart from a missing application.
					throw (new Exception(string.Format("No Countries defined for appId \"{0}\"", appId)));
				}

				//	The only valid delimiters are ',' and ';'
				char [] splitChar = new char[] { ',',';' };
				
				//	Split the string by the delimiters and parse the results
				string [] countriesArray = appCountry.Countries.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
				
				//	Convert the results to a list and trim any extra whitespace
				List<string> countriesList = (from x in countriesArray select x.Trim()).ToList();
			 
				// Empty parts are removed before trimming, so "US, ,MX" gives "US", "" and "MX";
				// an entry of only spaces stays as an empty string. "US;MX,BR" gives "US", "MX"
				// and "BR".
				return (countriesList);
			}
			finally
			{
		  	CloseDB(dc);
			}
		}

		#endregion  Public Retail-domain speficic helper methods

		#region Private Methods

		/// <summary>
		/// Close the database connection and properly release the database connection resource.
		/// </summary>
    /// <param name="retailerDB">
    /// The database object to close.
    /// </param>
		private static void CloseDB(RetailerDbClassesDataContext retailerDB)
		{
			// A null context is skipped, which is the case when creating it failed.
			if (retailerDB != null)
			{
				try
				{ 
					// Errors from Dispose are swallowed so they never hide the result or the
					// exception of GetCountries.
					retailerDB.Dispose(); 
				}
				catch {}
			}
		}

		#endregion  Private Methods


    #region Auto-generated DataContext related methods
		
		/// <summary>
		/// Get the connection string is designated by the optional mConnectionString.
		/// If the connection string is empty, meaning string.IsNullOrEmpty(mConnectionString) then
		/// null is returned.
		/// </summary>
		private static string ConnectionString
		{
			// mConnectionString is never assigned in this class, so this is always null and the
			// configuration file is used.
			get { return (mConnectionString); }
		}
		
		/// <summary>
		/// Get the appropriate RetailerDB database object.  When a connection string is set, this
		/// function returns a RetailerDB with the supplied connection string.  Otherwise, the RetailerDB
		/// object is setup to pull the connection string from the configuration file.
		/// </summary>
		private static RetailerDbClassesDataContext RetailerDB
		{
			get
			{
				// Null and empty both fall back to the parameterless constructor.
				if (string.IsNullOrEmpty(ConnectionString))
				{
					return (new RetailerDbClassesDataContext());
				}
				else
				{
					return (new RetailerDbClassesDataContext(ConnectionString));
				}
			}
		}

    #endregion auto-generated DataContex related methods


		#region native LINQ to SQL code

		/// <summary>
		/// Shared args with an empty property name, sent for every change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _ApplicationId;
		
		private string _Countries;
		
		public ApplicationCountry()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ApplicationId", DbType="nvarchar(128)  NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string ApplicationId
		{
			get
			{
				return this._ApplicationId;
			}
			set
			{
				if ((this._ApplicationId != value))
				{
					this.SendPropertyChanging();
					this._ApplicationId = value;
					this.SendPropertyChanged("ApplicationId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Countries", DbType="nvarchar(MAX)  NOT NULL", CanBeNull=false)]
		public string Countries
		{
			get
			{
				return this._Countries;
			}
			set
			{
				if ((this._Countries != value))
				{
					this.SendPropertyChanging();
					this._Countries = value;
					this.SendPropertyChanged("Countries");
				}
			}
		}
		
    #region INotifyPropertyChanging and INotifyPropertyChanged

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
    
    #endregion native LINQ to SQL code
	}
}
