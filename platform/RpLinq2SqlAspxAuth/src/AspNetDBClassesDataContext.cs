using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace RpLinq2SqlAspxAuth
{
    /// <summary>
    /// LINQ to SQL model of the ASP.NET membership database: the users, their profiles and the
    /// WebServiceControl table that takes a web service offline.
    /// </summary>
    [Database(Name = "aspnetdb")]
    public class AspNetDBClassesDataContext : DataContext
    {
        private static readonly MappingSource mappingSource = new AttributeMappingSource();

        public AspNetDBClassesDataContext(string connection)
            : base(connection, mappingSource)
        {
        }

        public Table<aspnet_User> aspnet_Users
        {
            get { return GetTable<aspnet_User>(); }
        }

        public Table<WebServiceControl> WebServiceControls
        {
            get { return GetTable<WebServiceControl>(); }
        }
    }

    [Table(Name = "dbo.aspnet_Users")]
    public class aspnet_User
    {
        private EntityRef<aspnet_Profile> _aspnet_Profile;

        [Column(IsPrimaryKey = true, DbType = "UniqueIdentifier NOT NULL")]
        public Guid UserId { get; set; }

        [Column(DbType = "UniqueIdentifier NOT NULL")]
        public Guid ApplicationId { get; set; }

        [Column(DbType = "NVarChar(256) NOT NULL", CanBeNull = false)]
        public string UserName { get; set; }

        [Association(Name = "aspnet_User_aspnet_Profile", Storage = "_aspnet_Profile", ThisKey = "UserId", OtherKey = "UserId", IsUnique = true, IsForeignKey = false)]
        public aspnet_Profile aspnet_Profile
        {
            get { return _aspnet_Profile.Entity; }
            set { _aspnet_Profile.Entity = value; }
        }
    }

    [Table(Name = "dbo.aspnet_Profile")]
    public class aspnet_Profile
    {
        [Column(IsPrimaryKey = true, DbType = "UniqueIdentifier NOT NULL")]
        public Guid UserId { get; set; }

        [Column(DbType = "NText NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string PropertyValuesString { get; set; }
    }

    /// <summary>One row per web service: whether it is offline, since when and until when.</summary>
    [Table(Name = "dbo.WebServiceControl")]
    public class WebServiceControl
    {
        [Column(IsPrimaryKey = true, DbType = "NVarChar(256) NOT NULL", CanBeNull = false)]
        public string ServiceName { get; set; }

        [Column(DbType = "Bit NOT NULL")]
        public bool Offline { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? OfflineSince { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? EstimatedAvailable { get; set; }
    }
}
