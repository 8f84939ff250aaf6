using Velneto.RetailPlatform.BusinessObjects;

namespace Velneto.RetailPlatform.ShoppingCart.Conversion
{
    /// <summary>Why converting a cart item into the order database failed; None when it did not.</summary>
    public enum ConversionErrorType
    {
        None,
        ConversionCancelled,
        notReadyToProcess,
        DidNotComplete,
        BadUserInput,
        UnexpectedError,
        ConversionFailedUnknownReason
    }

    public interface ICheckConversionCancellation
    {
        bool ConversionCancelled { get; }
    }

    /// <summary>A cart item that writes itself into an order.</summary>
    public interface IConvertObject
    {
        IBusinessObj AddObjectToOrder(IBusinessObj order, IBusinessObj relatedObject, ICheckConversionCancellation check, out ConversionErrorType err);
        void DumpCachedBOReferences(bool bForwardCallToUpstreamObjects);
        ConversionErrorType LastConversionError { get; }
        void RemoveObjectFromOrder();
    }

    /// <summary>A cart item that checks it can be converted before the order is written.</summary>
    public interface IPrepareForConversion
    {
        IBusinessObj PrepareForConversion(IBusinessObj order, ICheckConversionCancellation check, out ConversionErrorType err);
    }
}
