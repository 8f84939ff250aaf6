/*
 * Maps the dbo.ClientApplication table as a LINQ to SQL entity and adds static lookups for an
 * application and for a matching version of it. Each lookup gets a fresh data context from
 * RetailerDB and sets load options so the related rows come back with the result. It then runs one
 * query, wraps any failure in an exception naming the call and its quoted arguments, and disposes
 * the context in a finally block. Instances raise PropertyChanging and PropertyChanged when mapped
 * values change. The versions EntitySet keeps each version's back-reference to its application in
 * step through attach and detach callbacks.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;

using RPCommonDefs;
using NorveRex.Caching;

#endregion

namespace RpLinq2SqlRetailer
{
    [Serializable]
    [Table(Name="dbo.ClientApplication")]
    public class ClientApplication : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private int _RecordId;

        private string _ClientApplicationId;

        private string _InfoURL;

        private EntitySet<ClientApplicationVersion> _ClientApplicationVersions;
        
        /// <summary>
        /// Returns null without opening a context when application is null or empty; otherwise
        /// returns the first row whose ClientApplicationId equals it, or null if none does.
        /// </summary>
        public static ClientApplication FindApplication( string application)
        {
            ClientApplication retVal = null;
                        
            DataLoadOptions options = new DataLoadOptions();
            // The context is disposed before returning, so the versions must be fetched with the
            // application here rather than loaded on first access later.
            options.LoadWith<ClientApplication>(item => item.ClientApplicationVersions);

            RetailerDbClassesDataContext retailerDB = null;

            try
            {
                if (!String.IsNullOrEmpty(application))
                {
                    retailerDB = RetailerDB;
                    // LoadOptions has to be set before the context runs any query, so it is
                    // assigned straight after the context is created.
                    retailerDB.LoadOptions = options;
                    retVal = (from ClientApplication appResult in retailerDB.ClientApplications
                              where appResult.ClientApplicationId == application
                              select appResult).FirstOrDefault();
                }

            }
            catch (Exception e)
            {
                // For application "abc" the message reads Application.FindApplication("abc"), and
                // the original exception is kept as InnerException.
                throw new Exception(String.Format("Application.FindApplication({0})", QuotedStringOrNull(application)), e);
            }
            finally
            {
                CloseDB(retailerDB);
            }

            return retVal;
        }        


        /// <summary>
        /// The stored VersionString is the LIKE pattern and the version argument is the text tested
        /// against it, so a row holding "1.2.%" matches a request for "1.2.7". With no ordering,
        /// which of several matching rows comes back is not fixed.
        /// </summary>
        public static ClientApplicationVersion FindApplicationVersion(string application, string version)
        {
            ClientApplicationVersion retVal = null;

            DataLoadOptions options = new DataLoadOptions();
            // Loads the owning application with the version so the caller can still reach it after
            // the context is disposed.
            options.LoadWith<ClientApplicationVersion>(item => item.ClientApplication);

            RetailerDbClassesDataContext retailerDB = null;

            try
            {
                if (!String.IsNullOrEmpty(application))
                {
                    retailerDB = RetailerDB;
                    retailerDB.LoadOptions = options;
                    retVal = (from a in retailerDB.ClientApplications
                              join b in retailerDB.ClientApplicationVersions on a.RecordId equals b.ClientApplicationRecordId
                              where a.ClientApplicationId == application
                                    && System.Data.Linq.SqlClient.SqlMethods.Like(version, b.VersionString)
                              select b)                                                                                                
                                        .FirstOrDefault<ClientApplicationVersion>();
                }
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("ClientApplication.FindApplicationVersion({0},{1})", QuotedStringOrNull(application), QuotedStringOrNull(version)), e);
            }
            finally
            {
                CloseDB(retailerDB);
            }

            return retVal;
        }

        private static string QuotedStringOrNull(string s)
        {
            // Gives null as the bare word null and any other string in double quotes, so an empty
            // argument shows as "" and can be told apart from null.
            return s == null ? "null" : '\"' + s + '\"';
        }

        /// <summary>
        /// Errors thrown by Dispose are swallowed, so cleanup in a finally block cannot replace the
        /// caller's result or the exception already being thrown.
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
        /// The cache is created on first read and the same instance is returned after that.
        /// </summary>
        private static IObjectCache ObjectCache
        {
            get
            {
                if (mCache == null)
                {
                    mCache = new ObjectCacheAppFabric("Application");
                }
                return mCache;
            }
        }

        private static String ConnectionString
        {
            get
            {
                return mConnectionString;
            }
        }

        /// <summary>
        /// Create DB object and set optional connection sring
        /// </summary>
        private static RetailerDbClassesDataContext RetailerDB
        {
            get
            {
                // Each read builds a new context, and the caller must dispose it. If no connection
                // string is set, the parameterless constructor supplies the default connection.
                return string.IsNullOrEmpty(ConnectionString) ?
                        new RetailerDbClassesDataContext() :
                        new RetailerDbClassesDataContext(ConnectionString);
            }
        }

        public ClientApplication()
        {
            // The callbacks run when a version is added to or removed from the set, setting or
            // clearing that version's ClientApplication.
            this._ClientApplicationVersions = new EntitySet<ClientApplicationVersion>(this.attach_ClientApplicationVersions, this.detach_ClientApplicationVersions);
        }

        /// <summary>
        /// The database generates this identity value, and AutoSync.OnInsert copies it back into
        /// the entity after an insert.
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
                // Change events fire only when the value really differs, so assigning the current
                // value does not mark the entity as modified.
                if ((this._RecordId != value))
                {
                    this.SendPropertyChanging();

                    this._RecordId = value;
                    this.SendPropertyChanged("RecordId");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientApplicationId", DbType="NVarChar(128) NOT NULL", CanBeNull=false)]
        public string ClientApplicationId
        {
            get
            {
                return this._ClientApplicationId;
            }
            set
            {
                if ((this._ClientApplicationId != value))
                {
                    this.SendPropertyChanging();

                    this._ClientApplicationId = value;
                    this.SendPropertyChanged("ClientApplicationId");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InfoURL", DbType="NVarChar(255)")]
        public string InfoURL
        {
            get
            {
                return this._InfoURL;
            }
            set
            {
                if ((this._InfoURL != value))
                {
                    this.SendPropertyChanging();

                    this._InfoURL = value;
                    this.SendPropertyChanged("InfoURL");
                }
            }
        }

        /// <summary>
        /// Links this row's RecordId to ClientApplicationRecordId on the version rows.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="ClientApplication_ClientApplicationVersion", Storage="_ClientApplicationVersions", ThisKey="RecordId", OtherKey="ClientApplicationRecordId")]
        public EntitySet<ClientApplicationVersion> ClientApplicationVersions
        {
            get
            {
                return this._ClientApplicationVersions;
            }
            set
            {
                // Assign replaces the set's contents but keeps the same EntitySet instance, so the
                // attach and detach callbacks stay wired.
                this._ClientApplicationVersions.Assign(value);
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                // One shared args object with an empty property name is reused, so the changing
                // notice does not say which property changed.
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

        private void attach_ClientApplicationVersions(ClientApplicationVersion entity)
        {
            // Raising the changing notice before the version's reference is altered lets change
            // tracking record the state from before the edit.
            SendPropertyChanging();
            entity.ClientApplication = this;
        }

        private void detach_ClientApplicationVersions(ClientApplicationVersion entity)
        {
            SendPropertyChanging();
            entity.ClientApplication = null;
        }

        private static IObjectCache mCache = null;

        private static String mConnectionString = null;

        /// <summary>
        /// Shared by every instance, and read-only in use, so it is allocated once.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

    }
}
