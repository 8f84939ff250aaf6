namespace Velneto.PM.KioskMenuManagement
{
	/// <summary>
	/// Provides a common way for objects to report their availability status and all settings
	/// </summary>
	public interface IAvailable
	{
		/// <summary>
		/// Provides status and settings for the object and all of its children, as 
		/// appropriate.
		/// </summary>
		/// <param name="src"> provides access to all settings via an indexer</param>
		/// <returns>The availability status of this object and all of its children</returns>
		Availability GetAvailability(ISettingsSource src);
	}

    /// <summary>
    /// Provides a common way for objects to report their availability status and all settings for a given menuItem for a given product.
    /// </summary>
    public interface IAvailable2
    {
        /// <summary>
        /// Mirrors IAvailable but does not derive from it, so a class implementing only IAvailable2
        /// cannot be used where an IAvailable controller is expected.
        /// </summary>
        Availability GetAvailability(ISettingsSource src);
        Availability GetAvailabilityForProduct(ISettingsSource src, string product, string MMappKey); 
    }

}
