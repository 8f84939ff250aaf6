using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;

namespace RpLinq2SqlRetailer
{
	/// <summary>
	/// Country codes, as defined by the 2 character ISO 3166-1 alpha-2 standard.
	/// 
	///		Each country contains a default locale (i.e. MEX returns es-MX).  The
	///		configuration database provides the default as part of the layout.
	///		
	///		New table unique to the Store App.  Ref:
	///		http://openlaszlo.org/ekit/index.php?title=I18N
	/// </summary>
	[Serializable]
	[Table(Name = "dbo.CountryLocale")]
	public class CountryLocale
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
		/// Return the default locale defined for the country code.
		/// </summary>
		/// <param name="countryCode">
		/// ISO 3166-1 alpha-2 standard compliant country code (ex. "US", "MEX", "FRA", "MAC", "BRA").  Required.
		/// </param>
		/// <returns>
		/// Locale of the country.  Null if the country code is not found.
		/// </returns>
		public static string GetLocale(string countryCode)
		{
			//	Validate inputs
			if (string.IsNullOrEmpty(countryCode))
			{
				// An empty or null code returns null, the same as a code not found, rather than
				// throwing.
				return (null);
			}
			
			// Declared outside the try so the finally block can dispose it; it stays null if
			// creating the context throws.
			RetailerDbClassesDataContext dc = null;
			try
			{
		  	// Each call gets a new data context, which CloseDB disposes in the finally block.
		  	dc = RetailerDB;
        
				var iQryLocale = from cl in dc.CountryLocales
						             where cl.CountryCode == countryCode
						             select cl;

        // CountryCode is the primary key, so at most one row can match.
        CountryLocale countryLocale = iQryLocale.FirstOrDefault();
        
        //  Return null for not-found
        if (countryLocale == null)
        {
        	return (null);
        }

				//	Validate
				if (string.IsNullOrEmpty(countryLocale.Locale))
				{
					// A found row with an empty locale throws instead of returning null, so
					// callers can tell a bad row from a missing country.
					throw (new Exception(string.Format("No Locale defined for countryCode \"{0}\"", countryCode)));
				}

				return (countryLocale.Locale);
			}
			finally
			{
		  	CloseDB(dc);
			}
		}

		/// <summary>
		/// Works reverse of GetLocale.  Given the locale, return the corresponding countryCode.
		/// </summary>
		/// <param name="locale">
		/// Locale string as defined in the table.  Required.
		/// </param>
		/// <returns>
		/// First countryCode found with a matching locale.
		/// Null if locale is not found.
		/// </returns>
		public static string GetFirstCountryCode (string locale)
		{
			//	Validate inputs
			if (string.IsNullOrEmpty(locale))
			{
				// An empty or null locale returns null, the same as a locale not found.
				return (null);
			}
			
			RetailerDbClassesDataContext dc = null;
			try
			{
		  	dc = RetailerDB;
        
				// More than one country can share a locale; with no ordering given, which code
				// FirstOrDefault returns is not fixed.
				var iQryLocale =  from cl in dc.CountryLocales
					               	where cl.Locale.Equals(locale)
						             	select cl.CountryCode;

				return (iQryLocale.FirstOrDefault());
			}
			finally
			{
		  	CloseDB(dc);
			}
		}

		/// <summary>
		/// Lookup in the CountryLocales database table for all locale's in the List and return
		/// all of the countries that are declared with this locale.
		/// </summary>
		/// <param name="locales">
		/// List of 2-character ISO-639-compliant culture string (i.e. "en-US", "es-MX", "fr", "fr-FR", "fr-CA", 
		/// "es-ES", "nb", "pt-PT", "pt-BR", "nl-NL", "it-IT", "it", "de", "de-DE", "en-GB").  Required.
		/// </param>
		/// <returns>
		/// Distinct list of countryCodes found with a matching locale.
		/// Null if no locale is found or on error.
		/// </returns>
		public static List<string> GetCountryCodes(List<string> locales)
		{
			//	Validate inputs
			if ((locales == null) || (locales.Count() == 0))
			{
				// An empty list returns null rather than an empty list, so callers test for null
				// only.
				return (null);
			}
			
			RetailerDbClassesDataContext dc = null;
			try
			{
		  	dc = RetailerDB;
        
				// The list is sent to SQL as an IN list of values, so every entry in it becomes
				// part of the query.
				var iQryCodes = from cl in dc.CountryLocales
					            	where locales.Contains(cl.Locale)
						            select cl.CountryCode;

        // Distinct runs in SQL; two countries sharing one locale still give two codes, but a code
        // is never repeated.
        var iQryCodesDistinct = iQryCodes.Distinct();
        
        //	No results -- return null.
        if ((iQryCodesDistinct == null) || (iQryCodesDistinct.Count() == 0))
        {
        	return (null);
        }

        return (iQryCodesDistinct.ToList());
			}

      catch (Exception ex)
      {
        //  The following item is left here on purpose for ease of inspection in Debugger
        string dbgMsg = ex.Message;
        // Any failure, including a lost connection, gives the same null as no match, so callers
        // cannot tell the two apart.
        return (null);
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
					// exception of the calling method.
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
		
		private string _CountryCode;
		
		private string _Locale;
		
		public CountryLocale()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CountryCode", DbType="NVarChar(50) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string CountryCode
		{
			get
			{
				return this._CountryCode;
			}
			set
			{
				if ((this._CountryCode != value))
				{
					this.SendPropertyChanging();
					this._CountryCode = value;
					this.SendPropertyChanged("CountryCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Locale", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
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
					this.SendPropertyChanging();
					this._Locale = value;
					this.SendPropertyChanged("Locale");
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
