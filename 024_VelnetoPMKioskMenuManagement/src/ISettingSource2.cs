namespace Velneto.PM.KioskMenuManagement
{
	/// <summary>
	/// Enables expansive use of ISettingsSource since some objects implementing this interface may require custom handling
	/// of the settings key via access KioskMenuItem level substructure.
	/// </summary>
	public interface ISettingSource2
	{
		/// <summary>
		/// parameters (hints to you search key) include the value and its KioskMenuItem.
		/// </summary>
		/// <param name="valueName"></param>
		/// <param name="m"></param>
		/// <returns></returns>
		string GetSettings(string valueName, KioskMenuItem m);
	 }
}
