/*
 * Maps rows of the dbo.Mineable table through LINQ to SQL and offers a static Check that asks
 * whether both an application row and a country row exist. Check opens its own data context,
 * counts the matching rows in one query, and hands the context to CloseDB in finally, so the
 * connection is released whether the query returns or throws. Each property setter runs the same
 * sequence: hook, PropertyChanging, field write, PropertyChanged, hook.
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
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Mineable")]
    [Serializable]
    public partial class Mineable : INotifyPropertyChanging, INotifyPropertyChanged
	{

        // Is this application retailer valid?
        public  static bool Check( string applicationId, string countryCode )
        {
            // Null or empty input returns false without opening a database connection.
            if ( string.IsNullOrEmpty( applicationId ) || string.IsNullOrEmpty( countryCode ) )
            {
                return false;
            }

            RetailerDbClassesDataContext retailerDB = null;

            try
            {
                retailerDB = new RetailerDbClassesDataContext();

                // A row qualifies when EntityId equals applicationId with EntityType 'A', or
                // equals countryCode with EntityType 'C'. For example, one 'A' row and one 'C' row
                // give a count of 2 and true, while only the application row gives 1 and false.
                var query = from x in retailerDB.Mineables where 
                             ( (x.EntityId == applicationId) && (x.EntityType == 'A') ) ||
                             ( (x.EntityId == countryCode ) && (x.EntityType == 'C') ) select x;

                // there should be exactly two records matching
                return ( query.Count() == 2 );
            }
            catch (Exception e)
            {
                // Any failure, connection errors included, is rethrown with both arguments in the
                // message and the original kept as InnerException.
                throw new Exception(string.Format("Mineable.Check(\"{0}\", \"{1}\")", applicationId, countryCode), e);
            }
            finally
            {
                CloseDB(retailerDB);
            }
        }

        // Helper
        private static void CloseDB(RetailerDbClassesDataContext retailerDB)
        {
            // The context is null when its construction threw before assignment, so there is
            // nothing to dispose.
            if (retailerDB != null)
            {
                try
                {
                    // A Dispose failure is only written to debug output and swallowed, so it
                    // cannot replace an exception already leaving Check.
                    retailerDB.Dispose();
                    retailerDB = null;
                }
                catch { System.Diagnostics.Debug.WriteLine("retailerDB.Dispose failed."); }
            }
        }

        /// <summary>
        /// One shared instance with an empty property name serves every PropertyChanging call, so
        /// setters allocate nothing for it; handlers cannot tell from it which property is
        /// changing.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
        private int _RecordId;
		
		private string _EntityId;
		
		private char _EntityType;
		
    #region Extensibility Method Definitions
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnRecordIdChanging(int value);
    partial void OnRecordIdChanged();
    partial void OnEntityIdChanging(string value);
    partial void OnEntityIdChanged();
    partial void OnEntityTypeChanging(char value);
    partial void OnEntityTypeChanged();
    #endregion
		
		
		/// <summary>
		/// The database assigns this identity key, and AutoSync.OnInsert has LINQ to SQL read the
		/// generated value back into the entity after an insert.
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
				// Writing the current value fires no events or hooks; otherwise PropertyChanging
				// is raised before the field changes, which lets a data context copy the original
				// value for change tracking.
				if ((this._RecordId != value))
				{
					this.OnRecordIdChanging(value);
					this.SendPropertyChanging();
					this._RecordId = value;
					this.SendPropertyChanged("RecordId");
					this.OnRecordIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntityId", DbType="NVarChar(128) NOT NULL", CanBeNull=false)]
		public string EntityId
		{
			get
			{
				return this._EntityId;
			}
			set
			{
				if ((this._EntityId != value))
				{
					this.OnEntityIdChanging(value);
					this.SendPropertyChanging();
					this._EntityId = value;
					this.SendPropertyChanged("EntityId");
					this.OnEntityIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntityType", DbType="NChar(1) NOT NULL")]
		public char EntityType
		{
			get
			{
				return this._EntityType;
			}
			set
			{
				if ((this._EntityType != value))
				{
					this.OnEntityTypeChanging(value);
					this.SendPropertyChanging();
					this._EntityType = value;
					this.SendPropertyChanged("EntityType");
					this.OnEntityTypeChanged();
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
	}
}
