/*
 * Maps a row of dbo.ClientApplicationVersion for LINQ to SQL and links it to its owning
 * ClientApplication through both a foreign-key column and an EntityRef. The two are kept in step.
 * Assigning the ClientApplication property rewrites the key and updates the parent's
 * ClientApplicationVersions collection, while writing the key directly is refused once the
 * reference has been loaded or assigned.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace RpLinq2SqlRetailer
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ClientApplicationVersion")]
	public class ClientApplicationVersion : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _VersionId;
		
		private string _VersionString;
		
		private bool _Enabled;
		
		private int _ClientApplicationRecordId;
		
		private EntityRef<ClientApplication> _ClientApplication;

		public ClientApplicationVersion()
		{
			// Starts the reference unloaded and unassigned, so HasLoadedOrAssignedValue is false
			// until LINQ to SQL loads the parent or the property is set.
			this._ClientApplication = default(EntityRef<ClientApplication>);
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VersionId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int VersionId
		{
			get
			{
				return this._VersionId;
			}
			set
			{
				if ((this._VersionId != value))
				{
					this.SendPropertyChanging();
					this._VersionId = value;
					this.SendPropertyChanged("VersionId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VersionString", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string VersionString
		{
			get
			{
				return this._VersionString;
			}
			set
			{
				if ((this._VersionString != value))
				{
					this.SendPropertyChanging();
					this._VersionString = value;
					this.SendPropertyChanged("VersionString");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Enabled", DbType="Bit NOT NULL")]
		public bool Enabled
		{
			get
			{
				return this._Enabled;
			}
			set
			{
				if ((this._Enabled != value))
				{
					this.SendPropertyChanging();
					this._Enabled = value;
					this.SendPropertyChanged("Enabled");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientApplicationRecordId", DbType="Int NOT NULL")]
		public int ClientApplicationRecordId
		{
			get
			{
				return this._ClientApplicationRecordId;
			}
			set
			{
				if ((this._ClientApplicationRecordId != value))
				{
					// Once the parent reference holds a value, changing only the key would leave
					// the two disagreeing, so such a change must go through the ClientApplication
					// property instead.
					if (this._ClientApplication.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ClientApplicationRecordId = value;
					this.SendPropertyChanged("ClientApplicationRecordId");
				}
			}
		}
		
		/// <summary>
		/// Because DeleteOnNull is set, assigning null here marks this version row for deletion at
		/// the next SubmitChanges.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ClientApplication_ClientApplicationVersion", Storage="_ClientApplication", ThisKey="ClientApplicationRecordId", OtherKey="RecordId", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public ClientApplication ClientApplication
		{
			get
			{
				return this._ClientApplication.Entity;
			}
			set
			{
				ClientApplication previousValue = this._ClientApplication.Entity;
				// The second test lets a first assignment through even when it equals the current
				// value, e.g. null onto a never-loaded reference, so the reference becomes marked
				// as assigned.
				if (((previousValue != value) 
							|| (this._ClientApplication.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing the reference before removing this object from the old parent's
						// collection means that, if the removal sets this property back to null,
						// the setter sees no change and returns.
						this._ClientApplication.Entity = null;
						previousValue.ClientApplicationVersions.Remove(this);
					}
					this._ClientApplication.Entity = value;
					if ((value != null))
					{
						value.ClientApplicationVersions.Add(this);
						// The key is copied from the parent's RecordId at the moment of
						// assignment; a null parent resets it to 0.
						this._ClientApplicationRecordId = value.RecordId;
					}
					else
					{
						this._ClientApplicationRecordId = default(int);
					}
					this.SendPropertyChanged("ClientApplication");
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
