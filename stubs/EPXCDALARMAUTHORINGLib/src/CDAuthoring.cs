// Stand-in for the EPXCDALARMAUTHORINGLib COM library (the disc-authoring component that drives
// the CD/DVD autoloader). The loader it reports is described by the settings under the key
// CDAuthoring: Initialized, AutoLoaderAvailable, Connected (bool, default true), Manufacturer
// (MicroOrbit, Datatronics or 1Acronova) and Address (the drive, default /dev/sr0). A loader
// that is not connected fails every command with a COMException.
using System;
using System.Runtime.InteropServices;
using Velneto.RetailPlatform.Config;

namespace EPXCDALARMAUTHORINGLib
{
    public enum Epx_DVDCD_DeviceManufacture
    {
        Epx_DVDCD_DeviceManufacture_Unknown,
        Epx_DVDCD_DeviceManufacture_MicroOrbit,
        Epx_DVDCD_DeviceManufacture_Datatronics,
        Epx_DVDCD_DeviceManufacture_1Acronova
    }

    public interface IEpxCDDeviceInfo
    {
        bool IsCDAuthoringComponentInitialized();
        void ResetCDDevices();
        bool IsAutoLoaderAvailable();
        void AutoLoaderUnloadMedia();
        void GetAutoLoaderAddress(ref string address);
    }

    public interface IEpxCDDeviceInfo2
    {
        void GetDeviceManufacture(ref Epx_DVDCD_DeviceManufacture manufacture);
    }

    public class EpxCDAuthoringCollectionClass : IEpxCDDeviceInfo, IEpxCDDeviceInfo2
    {
        private const string KEY = "CDAuthoring";

        private static void Command()
        {
            if (!Cfg.GetBool(KEY, "Connected", true))
                throw new COMException("The autoloader does not answer", unchecked((int)0x80070079));
        }

        public bool IsCDAuthoringComponentInitialized()
        {
            return Cfg.GetBool(KEY, "Initialized", true);
        }

        public void ResetCDDevices()
        {
            Command();
        }

        public bool IsAutoLoaderAvailable()
        {
            return Cfg.GetBool(KEY, "AutoLoaderAvailable", true);
        }

        public void AutoLoaderUnloadMedia()
        {
            Command();
        }

        public void GetAutoLoaderAddress(ref string address)
        {
            Command();
            address = Cfg.GetString(KEY, "Address", "/dev/sr0");
        }

        public void GetDeviceManufacture(ref Epx_DVDCD_DeviceManufacture manufacture)
        {
            Command();
            manufacture = (Epx_DVDCD_DeviceManufacture)Enum.Parse(typeof(Epx_DVDCD_DeviceManufacture),
                "Epx_DVDCD_DeviceManufacture_" + Cfg.GetString(KEY, "Manufacturer", "Unknown"), true);
        }
    }
}
