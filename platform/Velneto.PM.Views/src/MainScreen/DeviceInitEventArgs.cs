using System;

namespace Velneto.PM.Views.MainScreen
{
    public delegate void DeviceInitEventHandler(object sender, DeviceInitEventArgs e);

    /// <summary>
    /// What the health check reports: one DeviceInitDone per device (its name, the text key of its
    /// status, its status code, whether to list it and whether to pop up its help), then SetupDone.
    /// </summary>
    public class DeviceInitEventArgs : EventArgs
    {
        public enum DeviceInitEventType
        {
            DeviceInitDone,
            SetupDone
        }

        public DeviceInitEventArgs(DeviceInitEventType eventType, string deviceNameText, string deviceInitStatus, int errorCode, bool showDevice, bool showHelp)
        {
            EventType = eventType;
            DeviceNameText = deviceNameText;
            DeviceInitStatus = deviceInitStatus;
            ErrorCode = errorCode;
            ShowDevice = showDevice;
            ShowHelp = showHelp;
        }

        public DeviceInitEventType EventType { get; private set; }
        public string DeviceNameText { get; private set; }
        public string DeviceInitStatus { get; private set; }
        public int ErrorCode { get; private set; }
        public bool ShowDevice { get; private set; }
        public bool ShowHelp { get; private set; }
    }
}
