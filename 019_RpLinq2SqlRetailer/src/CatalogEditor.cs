/*
 * Maps each row of the dbo.CatalogEditor table to an object for LINQ to SQL, with one property per
 * column. Every setter compares the new value with the stored one. Only when they differ does it
 * raise PropertyChanging before writing the field and PropertyChanged after, which is how the
 * DataContext's change tracker learns what to update.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace RpLinq2SqlRetailer
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.CatalogEditor")]
	public class CatalogEditor : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared, nameless args instance serves every PropertyChanging raise, so a listener
		/// learns that the entity is about to change but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _RecordId;
		
		private string _EditorId;
		
		private string _CatalogId;
		
		private string _CatalogName;

        public CatalogEditor()
        {
        }

		/// <summary>
		/// The database assigns this key on insert (IDENTITY), and AutoSync.OnInsert makes LINQ to
		/// SQL read the generated value back into this property after the insert, so a new object
		/// holds 0 until then.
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
					this.SendPropertyChanging();
					this._RecordId = value;
					this.SendPropertyChanged("RecordId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EditorId", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string EditorId
		{
			get
			{
				return this._EditorId;
			}
			set
			{
				if ((this._EditorId != value))
				{
					this.SendPropertyChanging();
					this._EditorId = value;
					this.SendPropertyChanged("EditorId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CatalogId", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string CatalogId
		{
			get
			{
				return this._CatalogId;
			}
			set
			{
				if ((this._CatalogId != value))
				{
					this.SendPropertyChanging();
					this._CatalogId = value;
					this.SendPropertyChanged("CatalogId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CatalogName", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string CatalogName
		{
			get
			{
				return this._CatalogName;
			}
			set
			{
				if ((this._CatalogName != value))
				{
					this.SendPropertyChanging();
					this._CatalogName = value;
					this.SendPropertyChanged("CatalogName");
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
