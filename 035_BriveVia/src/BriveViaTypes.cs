namespace BriveVia
{
    using System.Runtime.Serialization;

    /// <summary>The kind of a KFC region of interest.</summary>
    [DataContract(Namespace = "BriveVia")]
    public enum KFCType
    {
        [EnumMember]
        Unspecified
    }

    [DataContract(Namespace = "BriveVia")]
    public class DateVal
    {
        [DataMember] public int Year { get; set; }
        [DataMember] public int Month { get; set; }
        [DataMember] public int Day { get; set; }
    }

    [DataContract(Namespace = "BriveVia")]
    public class Price
    {
        [DataMember] public decimal Amount { get; set; }
        [DataMember] public string Currency { get; set; }
    }

    [DataContract(Namespace = "BriveVia")]
    public class Address
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Street { get; set; }
        [DataMember] public string City { get; set; }
        [DataMember] public string Region { get; set; }
        [DataMember] public string PostalCode { get; set; }
        [DataMember] public string Country { get; set; }
    }

    /// <summary>A rectangular region of an image, as FaceRoi and KfcRoi give it.</summary>
    [DataContract(Namespace = "BriveVia")]
    public class ROI
    {
        [DataMember] public float x { get; set; }
        [DataMember] public float y { get; set; }
        [DataMember] public float w { get; set; }
        [DataMember] public float h { get; set; }
    }

    /// <summary>A stored resource: its id and the URI it is served under.</summary>
    [DataContract(Namespace = "BriveVia")]
    public class Resource
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string BaseURI { get; set; }
    }
}
