namespace Velneto.PM.KioskMenuManagement
{
   /// <summary>
   /// Defines Availability of one or more Applications on kiosk hardware.
   /// </summary>
   public enum Availability
   {
       /// <summary>
       /// The requested object is available.
       /// </summary>
       Available,
       /// <summary>
       /// The requested object is not available due to the application's User Mode.
       /// </summary>
       /// <remarks>Maintenance and Emulation are defined as Unavailable for all Customer facing Applications.</remarks>
       NotAvailableUserMode,
       /// <summary>
       /// The requested object is not available for the Current State of the Kiosk (the enabler does not allow the application).
       /// </summary>
       NotAvailableEnabler,
       /// <summary>
       /// None of the input devices are available.
       /// </summary>
       NotAvailableInputDevice,
       /// <summary>
       /// None of the required Printers/Output Devices are available but other output devices are available.
       /// </summary>
       NotAvailableOutputDevice,
       /// <summary>
       /// The Kiosk doesn't contain content (decorators or pre-Packaged menu items) which are required to use the application.
       /// </summary>
       NotAvailableContent,
       /// <summary>
       /// A reason that doesn't fit under the specifications defined.  
       /// </summary>
       NotAvailableAppSpecific,
       /// <summary>
       /// When specified behavior is unable to be determined due to Data Errors or Program Errors
       /// </summary>
       NotAvailableError,
       /// <summary>
       /// Emulation indicates this device will not meet customer immediacy expectations.
       /// </summary>
       NotAvailableImmediacy,
       /// <summary>
       /// The requested object not available due to mismatch within the System Versions.
       /// </summary>
       NotAvailableSystemVer,
       /// <summary>
       /// When specified behavior is unable to be determined by KioskMenuManager
       /// </summary>
       NotAvailableUnknown
   }
}
