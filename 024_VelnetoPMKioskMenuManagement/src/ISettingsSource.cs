namespace Velneto.PM.KioskMenuManagement
{
	/// <summary>
	/// Provides a way to access various settings in the KioskMenu as a single object.
	/// Values are accessed via the settings indexer.
	/// </summary>
	/// <remarks> Using an object for retrieving values provides several advantages over 
	/// simply adding this information to the KioskMenu class.  
	/// 
	/// ISettingsSource acts as a tube into which we can place multiple sources of 
	/// values and this ease the burden of managing multiple sources of info.   
	/// 
	/// Hooks up nicely with an IAvailable class who manages interfacing with the platform
	/// and returning whatever information is available here.</remarks>
	public interface ISettingsSource
	{
		/// <summary>
		/// Returns null when the source has no value, so callers can fall through to the next
		/// source.
		/// </summary>
		string this[string valueName]{get;}
	}
}
