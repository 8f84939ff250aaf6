/*
 * Declares a WCF service contract for biometric ID images: listing document types for a country
 * and language, creating and updating image records, producing a size-bounded preview, ordering
 * copies and fetching an image by resource id. Every operation declares BiometricIDImplFault as
 * its fault contract, so failures reach clients as typed SOAP faults. Two data-contract enums name
 * specific error codes and broader error classes.
 */
namespace RpBiometricIDServiceImpl
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using Velneto.RetailPlatform.BiometricIDImage;
    using BiometricIDServiceSchema;
    using System.Runtime.Serialization;

    /// <summary>
    /// Each EnumMember puts that name into the data contract by name, so renaming or removing a
    /// member breaks clients that exchange it.
    /// </summary>
    [DataContract]
    public enum BiometricIDImplError
    {
        [EnumMember]
        INTERNAL_ERROR,

        [EnumMember]
        OFFLINE,

        [EnumMember]
        INVALID_BIOMETRICIDIMAGE_ID,

        [EnumMember]
        NOT_AUTHORIZED,

        [EnumMember]
        INVALID_COUNTRY_CODE,

        [EnumMember]
        INVALID_CONTENT_TYPE,

        [EnumMember]
        NO_DATA,

        [EnumMember]
        SIZE_VERIFICATION_FAILURE,

        [EnumMember]
        UPLOAD_FAILURE,

        [EnumMember]
        INVALID_DOCUMENT_TYPE,

        [EnumMember]
        INVALID_AGE_BRACKET_INDEX,

        [EnumMember]
        BIOMETRICIDIMAGE_NOT_FOUND,

        [EnumMember]
        UNRECOGNIZED_BIOMETRICIDIMAGE_ID,

        [EnumMember]
        UNACCEPTABLE_BIOMETRICIDIMAGE
    }

    /// <summary>
    /// Coarser grouping than BiometricIDImplError, such as bad input versus resource not found.
    /// </summary>
    [DataContract]
    public enum BiometricIDErrorClass
    {
        [EnumMember]
        INTERNAL_ERROR,

        [EnumMember]
        RESOURCE_NOT_FOUND,

        [EnumMember]
        BAD_INPUT,

        [EnumMember]
        INVALID_OPERATION
    }

    /// <summary>
    /// ServiceKnownType registers types that the serializer must accept even though no operation
    /// signature names them directly.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof(BiometricIDImplError))]
    [ServiceKnownType(typeof(BiometricIDErrorClass))]
    [ServiceKnownType(typeof(BiometricIDImplFault))]
    [ServiceKnownType(typeof(BiometricIDImageStub))]
    public interface IBiometricIDServiceImpl
    {
        [OperationContract]
        [FaultContract(typeof(BiometricIDImplFault))]
        Dictionary<string, List<BiometricIDDocumentType>> AvailableDocumentTypes(string countryCode, string language);

        [OperationContract]
        [FaultContract(typeof(BiometricIDImplFault))]
        BiometricIDImage Create(string documentType, string countryCode, int ageBracketIndex, string resourceId);

        [OperationContract]
        [FaultContract(typeof(BiometricIDImplFault))]
        BiometricIDImage Update(string id, string documentType, string countryCode, int ageBracketIndex, string resourceId);

        /// <summary>
        /// The uint bounds rule out negative sizes at the contract level, and the image comes back
        /// as raw bytes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(BiometricIDImplFault))]
        byte[] Preview(string id, uint maxWidth, uint maxHeight);

        /// <summary>
        /// Callers receive a string result, not a BiometricIDImage.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(BiometricIDImplFault))]
        string OrderBiometricID(string Id, int quantity, bool doOverride, string claimId);

        [OperationContract]
        [FaultContract(typeof(BiometricIDImplFault))]
        BiometricIDImage GetBiometricIDImage(string resourceId);
    }
}
