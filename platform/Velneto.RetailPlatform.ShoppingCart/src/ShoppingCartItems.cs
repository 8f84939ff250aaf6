using System.Collections;
using System.Collections.Generic;
using Velneto.RetailPlatform.ShoppingCart.Conversion;

namespace Velneto.RetailPlatform.ShoppingCart
{
    public interface IShoppingCartItem
    {
        object GetAttribute(string attrName);
        /// <summary>Adds this item and its parts that are that product (at that destination, when given).</summary>
        void FindProducts(string productIdentifier, string destinationTag, ref ArrayList matchingProducts);
    }

    public interface IShoppingCartItemInternal
    {
        void SetShoppingCartItemPackageIBelongTo(IShoppingCartItem package);
    }

    /// <summary>A part of a cart item (a layout, a panel) that the item passes its settings on to.</summary>
    public interface IShoppingCartItemPart
    {
        void AdjustYellableFlags(int everyNthProductPerYell, List<IShoppingCartItem> allItems);
        IShoppingCartItem[] ContainedShoppingCartItems { get; }
        void FindProducts(string productIdentifier, string destinationTag, ref ArrayList matchingProducts);
        List<string> GetProductDestinationTags();
        string ProductDestinationTag { get; set; }
        IProductInfo2[] Parts { get; }
        int MultiPageGroupNumber { set; }
        int NumberOfCopies { set; }
        void SetAttribute(string attrName, object attrValue);
        /// <summary>Whether the item is announced when it is printed; null when not decided.</summary>
        bool? Yellable { get; set; }
    }

    public interface IProductInfo2
    {
    }

    public interface IProductInfo20 : IProductInfo2
    {
        int MultiPageGroupNumber { get; set; }
    }

    /// <summary>A product of the cart: its catalogue data, settings, price, bundle parts and inputs.</summary>
    public interface IProductInfo24 : IProductInfo20, IShoppingCartItem, IConvertObject, IPrepareForConversion
    {
        string ProductTag { get; set; }
        string ProductDestinationTag { get; set; }
        string FulfilledProductTag { get; }
        string Name { get; }
        string UPC { get; }
        string CreativeIdentifier { get; set; }
        int BundleGroupId { get; set; }
        bool IsABundle { get; }
        int NumberOfCopies { get; set; }
        bool OmitFromInvoice { get; }
        decimal PriceOverride { get; }
        decimal UnitPrice { get; }
        decimal TotalPrice { get; }
        ChargeCollection Charges { get; }
        int NumberOfCharges { get; }
        ModifierCollection Modifiers { get; }
        void AddModifier(string modifier);
        bool HasModifier(string modifier);
        string ModifierStartingWith(string prefix);
        void RemoveModifier(string modifier);
        void RemoveAllModifiers();
        string[] GetAttributeNames();
        void SetAttribute(string attrName, object attrValue);
        IShoppingCartItem ShoppingCartItemBundleIBelongTo { get; }
        IShoppingCartItem[] ShoppingCartItemBundleParts { get; }
        IShoppingCartItem ShoppingCartItemPackageIBelongTo { get; }
        IProductInfo2[] BundleParts { get; }
        void AddBundleParts(IProductInfo2[] parts);
        /// <summary>Removes these parts; with none given, every part.</summary>
        void RemoveBundleParts(IProductInfo2[] parts);
        /// <summary>The product's input slots (slot 0 holds its ProductEdits).</summary>
        object this[int slot] { get; set; }
        /// <summary>Whether the input in the slot has enough pixels for the print.</summary>
        bool ResolutionOK(int slot);
    }

    /// <summary>A charge added to an item's price.</summary>
    [System.Serializable]
    public class Charge
    {
        public string Name;
        public decimal Amount;
    }

    [System.Serializable]
    public class ChargeCollection : List<Charge>
    {
    }

    [System.Serializable]
    public class ModifierCollection : List<string>
    {
    }
}
