/*
 * Maps rows of the dbo.ApplicationRetailerXref table for LINQ to SQL and offers static lookups
 * that turn those rows into read-only Info objects. Each lookup opens its own
 * RetailerDbClassesDataContext, runs the query, copies the needed columns into Info objects and
 * disposes the context in a finally block through Close, so no entity or context is handed to the
 * caller. Failures are rethrown wrapped in an Exception whose message names the method and its
 * arguments, formatted by QuotedStringOrNull. The instance side is the mapped entity, whose column
 * setters raise PropertyChanging and PropertyChanged only when a value actually differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;

namespace RpLinq2SqlRetailer
{
    [Table(Name = "dbo.ApplicationRetailerXref")]
    [Serializable]
    public class ApplicationRetailerXref : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every setter for the PropertyChanging event; the property name is left empty,
        /// and one instance is reused instead of being allocated for each change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Returns the row for one application and retailer pair as an Info, or null when no row
        /// matches; the first row the query yields is taken, with no ordering applied.
        /// </summary>
        public static ApplicationRetailerXref.Info GetInfo(string applicationId, string retailerId)
        {
            // Declared outside the try so the finally block can reach it; it stays null if the
            // constructor throws, and Close accepts null.
            RetailerDbClassesDataContext retailerDB = null;
            try
            {
                retailerDB = new RetailerDbClassesDataContext();

                // Query for info
                var xref = retailerDB.ApplicationRetailerXrefs.Where(x => string.Equals(x.ApplicationId, applicationId) && string.Equals(x.RetailerId, retailerId));
                // FirstOrDefault sends the query to the database here; until this point the Where
                // is only a deferred expression.
                var info = xref.FirstOrDefault();
                if (info == null) return null;

                // Create object to return.
                var xrefinfo = new ApplicationRetailerXref.Info(info.KdfsAppName, info.KdfsAppVer, info.KdfsRetailer, info.KdfsPartner, info.Branding, info.CreatorId, info.InvoiceComments);

                // Return it.
                return xrefinfo;
            }
            catch (Exception ex)
            {
                // Wraps any failure with the call and its arguments, for example
                // GetInfo("app1",null), and keeps the original as the inner exception.
                throw new Exception(
                    string.Format("ApplicationRetailerXref.GetInfo({0},{1})",
                        QuotedStringOrNull(applicationId),
                        QuotedStringOrNull(retailerId)), ex);
            }
            finally
            {
                Close(retailerDB);
            }
        }

        /// <summary>
        /// Looks up by application alone; when several retailers are linked to the application,
        /// whichever matching row the database returns first is used, since no ordering is given.
        /// </summary>
        public static ApplicationRetailerXref.Info GetInfo(string applicationId)
        {
            RetailerDbClassesDataContext retailerDB = null;
            try
            {
                retailerDB = new RetailerDbClassesDataContext();

                // Query for info
                var xref = retailerDB.ApplicationRetailerXrefs.Where(x => string.Equals(x.ApplicationId, applicationId));
                var info = xref.FirstOrDefault();
                if (info == null) return null;

                // Create object to return.
                var xrefinfo = new ApplicationRetailerXref.Info(
                    info.KdfsAppName,
                    info.KdfsAppVer,
                    info.KdfsRetailer,
                    info.KdfsPartner,
                    info.Branding, // brand
                    info.CreatorId,
                    info.InvoiceComments);

                // Return it.
                return xrefinfo;
            }
            catch (Exception ex)
            {
                throw new Exception(
                    string.Format("ApplicationRetailerXref.GetInfo({0})",
                        QuotedStringOrNull(applicationId)), ex);
            }
            finally
            {
                Close(retailerDB);
            }
        }

        /// <summary>
        /// Returns an Info for every retailer linked to the application, keyed by RetailerId, after
        /// narrowing by shipping and locale; when nothing matches, the result is an empty
        /// dictionary, not null.
        /// </summary>
        public static Dictionary<string, ApplicationRetailerXref.Info> GetInfos(string applicationId, string locale, bool inStoreOnly)
        {
            RetailerDbClassesDataContext retailerDB = null;
            try
            {
                retailerDB = new RetailerDbClassesDataContext();

                // Query all retailers for the requestor's locale that are associated with the requested application id.
                var xrefinfos = from xref in retailerDB.ApplicationRetailerXrefs
                                join retailer in retailerDB.Retailers on xref.RetailerId equals retailer.Id
                                where string.Equals(xref.ApplicationId, applicationId)
                                select new { xref, retailer.Locale, retailer.NoLocaleDefault, retailer.ShipToHome };

                // The optional filters are added to the query before it runs, so they become part
                // of the single SQL statement that executes when the loop below enumerates it.
                if (inStoreOnly)
                {
                    // Keeps only retailers whose ShipToHome is false, dropping the ones that ship
                    // to home.
                    xrefinfos = xrefinfos.Where(xr => xr.ShipToHome == false);
                }

                // Null and empty locale are treated alike: "" selects the retailers with
                // NoLocaleDefault set, while a value such as "en-US" selects the retailers whose
                // Locale equals it.
                if (string.IsNullOrEmpty(locale))
                {
                    // if no locale given, take the retailers marked as default for no locale
                    xrefinfos = xrefinfos.Where(xr => xr.NoLocaleDefault == true);
                }
                else
                {
                    // if locale given, filter on requested locale
                    xrefinfos = xrefinfos.Where(xr => xr.Locale == locale);
                }
                
                Dictionary<string, ApplicationRetailerXref.Info> dict = new Dictionary<string, Info>();

                // Enumeration needs the context still open, which is why the dictionary is filled
                // inside the try, before the finally block disposes it.
                foreach (var item in xrefinfos)
                {
                    string retailerKey = item.xref.RetailerId;

                    // Rows with a null or empty RetailerId are skipped and never appear in the
                    // result.
                    if (!string.IsNullOrEmpty(retailerKey))
                    {
                        ApplicationRetailerXref.Info xinfo = new ApplicationRetailerXref.Info(
                            item.xref.KdfsAppName,
                            item.xref.KdfsAppVer,
                            item.xref.KdfsRetailer,
                            item.xref.KdfsPartner, 
                            item.xref.Branding,
                            item.xref.CreatorId,
                            item.xref.InvoiceComments);

                        // Add throws when a RetailerId comes up twice; that exception is caught
                        // below and rethrown wrapped, so a duplicate fails the whole call instead
                        // of overwriting the earlier entry.
                        dict.Add(retailerKey, xinfo);
                    }
                }

                // Return it.
                return dict;
            }
            catch (Exception ex)
            {
                // The bool is formatted without quotes, giving for example
                // GetInfos("app1",null,True).
                throw new Exception(
                    string.Format("ApplicationRetailerXref.GetInfos({0},{1},{2})",
                        QuotedStringOrNull(applicationId),
                        QuotedStringOrNull(locale),
                        inStoreOnly), ex);
            }
            finally
            {
                Close(retailerDB);
            }
        }

        /// <summary>
        /// Holds one row's descriptive columns apart from the data context; its setters are
        /// private, so the values are fixed once a constructor has run.
        /// </summary>
        [Serializable]
        public class Info
        {
            public string KdfsAppName { get; private set; } //kdfsapp
            public string KdfsAppVer { get; private set; } //kdfsapp
            public string KdfsRetailer { get; private set; } //kdfsretailer
            public string KdfsPartner { get; private set; }
            public string Brand { get; private set; } //branding
            public string CreatorId { get; private set; } //creatorid
            public string InvoiceComments { get; private set; } //InvoiceComments

            // Constructor.
            public Info(string appname, string appver, string retailer, string brand, string creatorid, string invoicecomments )
            {
                this.KdfsAppName = appname;
                this.KdfsAppVer = appver;
                this.KdfsRetailer = retailer;
                this.KdfsPartner = null;
                this.Brand = brand;
                this.CreatorId = creatorid;
                this.InvoiceComments = invoicecomments;
            }
            public Info(string appname, string appver, string retailer, string partner, string brand, string creatorid, string invoicecomments )
            {
                this.KdfsAppName = appname;
                this.KdfsAppVer = appver;
                this.KdfsRetailer = retailer;
                this.KdfsPartner = partner;
                this.Brand = brand;
                this.CreatorId = creatorid;
                this.InvoiceComments = invoicecomments;
            }
        }

        /// <summary>
        /// Formats an argument for exception messages so null and empty can be told apart: null
        /// gives null, an empty string gives two quote marks, and abc gives abc in quotes.
        /// </summary>
        private static string QuotedStringOrNull(string s)
        {
            if (s == null)
                return "null";
            return "\"" + s + "\"";
        }

        /// <summary>
        /// Disposes the context and swallows any error from Dispose, so a failure while closing
        /// never replaces the value or exception already leaving the calling method.
        /// </summary>
        private static void Close(RetailerDbClassesDataContext retailerDB)
        {
            if (retailerDB != null)
            {
                try
                {
                    retailerDB.Dispose();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// A public parameterless constructor lets LINQ to SQL create instances when it
        /// materializes rows.
        /// </summary>
        public ApplicationRetailerXref()
        {
        }

        /// <summary>
        /// Backing fields named by each column's Storage setting; LINQ to SQL writes these directly
        /// when it loads rows, bypassing the setters and their events.
        /// </summary>
        private int _ApplicationRetailerXrefId;

        private string _ApplicationId;

        private string _RetailerId;

        private string _KdfsAppName;

        private string _KdfsAppVer;

        private string _Branding;

        private string _CreatorId;

        private string _InvoiceComments;

        private string _KdfsRetailer;

        private string _KdfsPartner;

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Identity primary key generated by the database; AutoSync.OnInsert copies the new value
        /// back into this property after an insert is submitted.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ApplicationRetailerXrefId", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int ApplicationRetailerXrefId
        {
            get
            {
                return this._ApplicationRetailerXrefId;
            }
            set
            {
                // The comparison means that assigning an unchanged value raises no events.
                if ((this._ApplicationRetailerXrefId != value))
                {
                    // Changing is raised before the field is written, and Changed after, so
                    // listeners see both the old and the new state.
                    this.SendPropertyChanging();
                    this._ApplicationRetailerXrefId = value;
                    this.SendPropertyChanged("ApplicationRetailerXrefId");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ApplicationId", DbType = "NVarChar(128)")]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RetailerId", DbType = "NVarChar(128)")]
        public string RetailerId
        {
            get
            {
                return this._RetailerId;
            }
            set
            {
                if ((this._RetailerId != value))
                {
                    this.SendPropertyChanging();
                    this._RetailerId = value;
                    this.SendPropertyChanged("RetailerId");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_KdfsAppName", DbType = "NVarChar(128)")]
        public string KdfsAppName
        {
            get
            {
                return this._KdfsAppName;
            }
            set
            {
                if ((this._KdfsAppName != value))
                {
                    this.SendPropertyChanging();
                    this._KdfsAppName = value;
                    this.SendPropertyChanged("KdfsAppName");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_KdfsAppVer", DbType = "NVarChar(128)")]
        public string KdfsAppVer
        {
            get
            {
                return this._KdfsAppVer;
            }
            set
            {
                if ((this._KdfsAppVer != value))
                {
                    this.SendPropertyChanging();
                    this._KdfsAppVer = value;
                    this.SendPropertyChanged("KdfsAppVer");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Branding", DbType = "NVarChar(64)")]
        public string Branding
        {
            get
            {
                return this._Branding;
            }
            set
            {
                if ((this._Branding != value))
                {
                    this.SendPropertyChanging();
                    this._Branding = value;
                    this.SendPropertyChanged("Branding");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_CreatorId", DbType = "NVarChar(255)")]
        public string CreatorId
        {
            get
            {
                return this._CreatorId;
            }
            set
            {
                if ((this._CreatorId != value))
                {
                    this.SendPropertyChanging();
                    this._CreatorId = value;
                    this.SendPropertyChanged("CreatorId");
                }
            }
        }

        /// <summary>
        /// NText values cannot be compared for equality in SQL Server, so this column is left out
        /// of the optimistic concurrency check on update.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_InvoiceComments", DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string InvoiceComments
        {
            get
            {
                return this._InvoiceComments;
            }
            set
            {
                if ((this._InvoiceComments != value))
                {
                    this.SendPropertyChanging();
                    this._InvoiceComments = value;
                    this.SendPropertyChanged("InvoiceComments");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_KdfsRetailer", DbType = "NVarChar(128)")]
        public string KdfsRetailer
        {
            get
            {
                return this._KdfsRetailer;
            }
            set
            {
                if ((this._KdfsRetailer != value))
                {
                    this.SendPropertyChanging();
                    this._KdfsRetailer = value;
                    this.SendPropertyChanged("KdfsRetailer");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_KdfsPartner", DbType = "NVarChar(128)")]
        public string KdfsPartner
        {
            get
            {
                return this._KdfsPartner;
            }
            set
            {
                if ((this._KdfsPartner != value))
                {
                    this.SendPropertyChanging();
                    this._KdfsPartner = value;
                    this.SendPropertyChanged("KdfsPartner");
                }
            }
        }

        /// <summary>
        /// Called by every setter before it writes; it does nothing when no handler is subscribed.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Raised after the write, with the name of the property that changed.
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
