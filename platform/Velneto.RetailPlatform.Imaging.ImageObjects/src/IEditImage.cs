using Velneto.RetailPlatform.Imaging.Common;

namespace Velneto.RetailPlatform.Imaging.ImageObjects
{
    /// <summary>An image whose edits form a named chain that can be changed in one edit session.</summary>
    public interface IEditImage
    {
        bool EditIsInChain(string editName);
        IEditFormHelper BeginEdit(string editName, bool create);
        void RemoveEdit(string editName);
        void EndEdit(bool commit);
    }

    /// <summary>The parameters of one edit in an edit session.</summary>
    public interface IEditFormHelper
    {
        Roi ReadNamedRoiParameter(string parameterName);
    }

    public static class EditNames
    {
        public const string CreativeComposeName = "CreativeCompose";
        public const string CropName = "Crop";
        public const string ProductInputCropName = "ProductInputCrop";
    }

    public static class ParameterNames
    {
        public const string CropRegion = "CropRegion";
    }
}
