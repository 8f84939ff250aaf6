using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BiometricIDServiceSchema
{
    /// <summary>The result of a biometric ID photo analysis as the service returns it.</summary>
    [DataContract(Namespace = "BiometricIDServiceSchema")]
    public class BiometricIDImage
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public bool Acceptable { get; set; }
        [DataMember] public string SourceImageResourceId { get; set; }
        [DataMember] public FailedAcceptanceCriteria FailedAcceptanceCriteria { get; set; }
    }

    /// <summary>The identifiers of the acceptance criteria a photo failed.</summary>
    [CollectionDataContract(Namespace = "BiometricIDServiceSchema", ItemName = "Criterion")]
    public class FailedAcceptanceCriteria : List<string>
    {
    }

    [DataContract(Namespace = "BiometricIDServiceSchema")]
    public class BiometricIDImageStub
    {
    }
}
