/*
 * Maps the dbo.Version table for LINQ to SQL: each row pairs a name in the object column, which is
 * the primary key, with a version string, and both are required and non-null. Setters raise
 * PropertyChanging and PropertyChanged only when the value differs, so a data context can track
 * edits.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace RpLinq2SqlRetailer
{
    [Table(Name = "dbo.Version")]
    public class Version : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
       
       
        public Version()
        {
        }

        private string _object;

        private string _version1;

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The C# keyword object needs the @ prefix to serve as a property name; Name maps it to
        /// the column object.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "object", Storage = "_object", DbType = "NVarChar(120) NOT NULL", CanBeNull = false, IsPrimaryKey = true)]
        public string @object
        {
            get
            {
                return this._object;
            }
            set
            {
                if ((this._object != value))
                {
                    this.SendPropertyChanging();
                    this._object = value;
                    this.SendPropertyChanged("@object");
                }
            }
        }

        /// <summary>
        /// The property version1 maps to the column version through Name, and to its field through
        /// Storage.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "version", Storage = "_version1", DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
        public string version1
        {
            get
            {
                return this._version1;
            }
            set
            {
                if ((this._version1 != value))
                {
                    this.SendPropertyChanging();
                    this._version1 = value;
                    this.SendPropertyChanged("version1");
                }
            }
        }

        /// <summary>
        /// Sends the shared empty-name argument before each write; it does nothing when no handler
        /// is subscribed.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Raised after the write, with the name each setter passes in.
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
