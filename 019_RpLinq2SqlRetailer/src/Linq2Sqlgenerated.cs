/*
 * Maps rows of the dbo.CountrySubregion and dbo.PayPalAccountInfo tables to two LINQ to SQL entity
 * classes through Table and Column attributes. Each Column attribute names a private field in
 * Storage, which LINQ to SQL reads and writes directly when loading rows. Each public setter first
 * checks whether the value differs. Only if it does, it raises PropertyChanging, stores the field,
 * then raises PropertyChanged, so a change tracker can record the old value before the edit.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel;
using System;
namespace RpLinq2SqlRetailer
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.CountrySubregion")]
	public class CountrySubregion : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One static instance with an empty property name is reused for every changing
		/// notification, so handlers cannot tell from it which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _RecordId;
		
		private string _CountryCode;
		
		private string _Abbreviation;
		
		private string _Name;
		
    public event PropertyChangingEventHandler PropertyChanging;
		
    public event PropertyChangedEventHandler PropertyChanged;
		
		public CountrySubregion()
		{
		}
		
		/// <summary>
		/// IsDbGenerated means the database assigns this identity value on insert;
		/// AutoSync.OnInsert copies the generated value back into _RecordId after the row is
		/// submitted.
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
				// Assigning the current value raises no events. For strings, != compares contents,
				// so an equal but separate string counts as unchanged.
				if ((this._RecordId != value))
				{
					// Changing must fire before the field is overwritten so that listeners still
					// see the old value.
					this.SendPropertyChanging();
					this._RecordId = value;
					this.SendPropertyChanged("RecordId");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false mirrors the NOT NULL column, but the setter itself still accepts null;
		/// the rule is enforced only outside this class.
		/// </summary>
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
		
		/// <summary>
		/// Abbreviation and Name map to nullable columns, so null is a valid stored value for them.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Abbreviation", DbType="NVarChar(50)")]
		public string Abbreviation
		{
			get
			{
				return this._Abbreviation;
			}
			set
			{
				if ((this._Abbreviation != value))
				{
					this.SendPropertyChanging();
					this._Abbreviation = value;
					this.SendPropertyChanged("Abbreviation");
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
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		/// <summary>
		/// Raises the event only when at least one handler is attached; without the null check, an
		/// entity with no subscribers would throw on every property change.
		/// </summary>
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
				// A new args object is built for each call so the property name reaches the
				// handlers, unlike the shared changing args.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PayPalAccountInfo")]
	public class PayPalAccountInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _Id;
		
		private string _PayPalBusinessAccount;
		
		private string _PayPalPdtIdentityToken;
		
		private string _PayPalBusinessEmail;
		
		private bool _AllowPending;
		
    public event PropertyChangingEventHandler PropertyChanging;
		
    public event PropertyChangedEventHandler PropertyChanged;
		
		public PayPalAccountInfo()
		{
		}
		
		/// <summary>
		/// Id is the primary key but is not generated by the database, so it must be set before the
		/// row is inserted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", DbType="NVarChar(64) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PayPalBusinessAccount", DbType="NVarChar(64) NOT NULL", CanBeNull=false)]
		public string PayPalBusinessAccount
		{
			get
			{
				return this._PayPalBusinessAccount;
			}
			set
			{
				if ((this._PayPalBusinessAccount != value))
				{
					this.SendPropertyChanging();
					this._PayPalBusinessAccount = value;
					this.SendPropertyChanged("PayPalBusinessAccount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PayPalPdtIdentityToken", DbType="NVarChar(255)")]
		public string PayPalPdtIdentityToken
		{
			get
			{
				return this._PayPalPdtIdentityToken;
			}
			set
			{
				if ((this._PayPalPdtIdentityToken != value))
				{
					this.SendPropertyChanging();
					this._PayPalPdtIdentityToken = value;
					this.SendPropertyChanged("PayPalPdtIdentityToken");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PayPalBusinessEmail", DbType="NVarChar(255)")]
		public string PayPalBusinessEmail
		{
			get
			{
				return this._PayPalBusinessEmail;
			}
			set
			{
				if ((this._PayPalBusinessEmail != value))
				{
					this.SendPropertyChanging();
					this._PayPalBusinessEmail = value;
					this.SendPropertyChanged("PayPalBusinessEmail");
				}
			}
		}
		
		/// <summary>
		/// The field defaults to false in a new instance, so a row inserted without setting
		/// AllowPending stores false.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AllowPending", DbType="Bit NOT NULL")]
		public bool AllowPending
		{
			get
			{
				return this._AllowPending;
			}
			set
			{
				// On a new instance, setting AllowPending to false matches the default and raises
				// nothing.
				if ((this._AllowPending != value))
				{
					this.SendPropertyChanging();
					this._AllowPending = value;
					this.SendPropertyChanged("AllowPending");
				}
			}
		}
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			// Same pattern as the other class: handlers receive the sender and the changed
			// property's name.
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
