using System;
using System.Collections;

namespace Velneto.RetailPlatform.Device
{
    /// <summary>A device that offers input sources, by index.</summary>
    public interface ICaptureDevice : IDevice
    {
        int NumberOfSources { get; }
        Velneto.RetailPlatform.Input.ISource GetSource(int index);
    }

    /// <summary>A capture device with grouping algorithms (Velneto.RetailPlatform.Input.Grouping.IGroup).</summary>
    public interface IFileCaptureDevice2
    {
        int NumPotentialGroupAlgs { get; }
        int NumUsableGroupAlgs { get; }
        ArrayList UsableGroupAlgs { get; }
    }
}

namespace Velneto.RetailPlatform.Device.IPR
{
    [Flags]
    public enum SearchCriteriaTypes
    {
        eSearchByAlbum = 1
    }

    public class SearchCriteria
    {
        public SearchCriteriaTypes SearchFocus { get; set; }
    }

    /// <summary>A capture device reading an online photo account.</summary>
    public interface IIPRCaptureDevice
    {
        int ImageTransferLimit { get; }
        SearchCriteria TheSearchCriteria { get; }
    }
}

namespace Velneto.RetailPlatform.Device.ScannerDevices
{
    public interface IScanCaptureDevice
    {
    }
}

namespace Velneto.RetailPlatform.DocumentScanService
{
    public interface IDocumentScanCaptureDevice
    {
    }
}
