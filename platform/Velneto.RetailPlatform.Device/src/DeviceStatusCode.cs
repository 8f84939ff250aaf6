namespace Velneto.RetailPlatform.Device
{
    /// <summary>
    /// A device's status after its last initialisation. OK and Normal are one value: the
    /// health check (012) tests for OK, while the device classes (032, 038) set Normal.
    /// </summary>
    public enum DeviceStatusCode
    {
        OK = 0,
        Normal = OK,
        NoEject,
        Error,
        Critical,
        CommunicationError,
        NotInitialized
    }
}
