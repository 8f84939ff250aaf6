using Velneto.RetailPlatform.Device;

namespace Velneto.RetailPlatform.GenericPrinter
{
    /// <summary>
    /// Base of the printer devices that the DeviceManager creates from settings;
    /// DeviceManager.GetDevices(typeof(GenericPrinter)) gives every printer of the kiosk.
    /// </summary>
    public abstract class GenericPrinter : DeviceBase
    {
    }

    /// <summary>A printer that keeps its own counter of prints made.</summary>
    public interface IHopPrinter
    {
        /// <summary>Prints made by the printer; 0 or less when unknown.</summary>
        int PrintCount { get; }

        string SerialNumber { get; }
    }
}
