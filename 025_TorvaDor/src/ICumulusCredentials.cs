namespace TorvaDor
{
    /// <summary>
    /// Interface for ICumulaCredentials used for authorizing user's credentials against Cumulus.config for the application's CumulusService
    /// </summary>
    public interface ICumulusCredentials
    {
        /// <summary>
        /// Gets the name of the authenticated user
        /// </summary>
        string AuthenticatedUsername { get; }
        /// <summary>
        /// TrustedUserCredentials returns true unconditionally. Validity is decided by AreValid.
        /// </summary>
        bool Authorize();
        /// <summary>
        /// TrustedUserCredentials ignores the user ID and checks only trust.
        /// </summary>
        bool AreValidForUser(string cumulusUserId);
        bool AreInvalidForUser(string cumulusUserId);
        /// <summary>
        /// Determines whether the user's credentials are valid.
        /// </summary>
        /// <returns>boolean indicating whether or not the user's credentials are valid</returns>
        bool AreValid();
        /// <summary>
        /// In the shown implementations, this returns the AreValid result or a constructor-time
        /// flag.
        /// </summary>
        bool Validate();
    }
}
