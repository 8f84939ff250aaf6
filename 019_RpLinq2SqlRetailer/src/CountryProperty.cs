/*
 * Maps rows of the dbo.CountryProperty table and answers whether a country uses metric
 * measurements. The first call to CountryUsesMetric reads every row flagged
 * "MeasurementsAreImperial" = "true" into a static set. Later calls check only that set and do not
 * query the database again. The mapped properties raise changing and changed events so that LINQ
 * to SQL can track edits to a loaded row.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Collections.Generic;

namespace RpLinq2SqlRetailer
{
	[Serializable]
	[Table(Name = "dbo.CountryProperty")]
	public class CountryProperty
		: INotifyPropertyChanging, 
			INotifyPropertyChanged
	{
		/// <summary>
		/// Stays null until the first read of CountriesWhoUseImpericalMeasurements. After that it
		/// holds the country codes for the life of the process, so later database edits are not
		/// seen.
		/// </summary>
		private static HashSet<string> msCountriesWhoUseImpericalMeasurements = null;
		private static HashSet<string> CountriesWhoUseImpericalMeasurements
		{
			get
			{
				//	Load the HashSet if not already loaded
				if (msCountriesWhoUseImpericalMeasurements == null)
				{
					// Ignores case on lookup, so "us" matches a stored "US".
					HashSet<string> cwumHashSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
					// Uses the parameterless constructor and disposes the context as soon as the
					// set is filled.
					using (RetailerDbClassesDataContext datacontext = new RetailerDbClassesDataContext())
					{
						// Both the name and the value are compared without regard to case, so a
						// value of "TRUE" also counts as imperial.
						var iQueryCwum  = from cp in datacontext.CountryProperties
															where (    (string.Compare(cp.PropertyName, "MeasurementsAreImperial", true) == 0)
																	    && (string.Compare(cp.PropertyValue, "true", true) == 0)
															    )
															        select cp.CountryCode;

						foreach (string cn in iQueryCwum)
						{
							cwumHashSet.Add(cn);
						}
					}
					// Assigned only after the set is fully built. If the query throws, the field
					// stays null and the next access runs the query again.
					msCountriesWhoUseImpericalMeasurements = cwumHashSet;
				}

				return (msCountriesWhoUseImpericalMeasurements);
			}
		}

		/// <summary>
		/// Using country code passed-in, query the RetailerDB for whether this country
		/// uses metric measurements, i.e. it is not marked as using imperial measurements.
		/// </summary>
		/// <param name="country">
		/// Country code.  Required.
		/// </param>
		/// <returns>
		/// True if the country uses metric measurements.
		/// </returns>
		public static bool CountryUsesMetric(string country)
		{
			// A null or empty code is rejected rather than treated as metric.
			if (string.IsNullOrEmpty(country))
			{
				throw (new ArgumentNullException("country"));
			}
			// A code missing from the set counts as metric, so an unknown country such as "XX"
			// returns true.
			return (!CountriesWhoUseImpericalMeasurements.Contains(country));
		}
		
		private int _RecordId;
		
		private string _CountryCode;
		
		private string _PropertyName;
		
		private string _PropertyValue;
		
		private string _ApplicationId;
		
		public CountryProperty()
		{
		}
		
		/// <summary>
		/// The database assigns this identity value, and AutoSync.OnInsert copies it back into the
		/// object after an insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecordId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int RecordId
		{
			get
			{
				return this._RecordId;
			}
			set
			{
				if ((this._RecordId != value))
				{
					// Changing is raised before the field is written and Changed after it.
					// Assigning an equal value raises neither event.
					this.SendPropertyChanging();
					this._RecordId = value;
					this.SendPropertyChanged("RecordId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CountryCode", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PropertyName", DbType="NVarChar(255)")]
		public string PropertyName
		{
			get
			{
				return this._PropertyName;
			}
			set
			{
				if ((this._PropertyName != value))
				{
					this.SendPropertyChanging();
					this._PropertyName = value;
					this.SendPropertyChanged("PropertyName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PropertyValue", DbType="NVarChar(255)")]
		public string PropertyValue
		{
			get
			{
				return this._PropertyValue;
			}
			set
			{
				if ((this._PropertyValue != value))
				{
					this.SendPropertyChanging();
					this._PropertyValue = value;
					this.SendPropertyChanged("PropertyValue");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ApplicationId", DbType="NVarChar(128) NOT NULL")]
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

    #region INotifyPropertyChanged and INotifyPropertyChanging

		/// <summary>
		/// One shared instance with an empty property name, reused for every changing notification.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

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
	}
}
