using System;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Instrumentation;

namespace TorvaDor
{
    /// <summary>
    /// Class for Free User Credentials in which UserCredentials extends and facilitates word with the CredentialsFactory
    /// </summary>
    public class FreeCredentials : TokenBasedCredentials
    {
        /// <summary>
        /// This is fixed at construction and never recomputed.
        /// </summary>
        private bool mValid;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="userId">userId for the free credentials</param>
        /// <param name="soaToken">Passes the trustedToken to the TokenBasedCredentials base class</param>
        /// <param name="dummy">unused.  Only for naming differentiation</param>
        public FreeCredentials(string userId, string soaToken, string dummy)
            : base(userId, soaToken)
        {
            // The only check is that the user ID is not null or empty. The SOA token is not
            // checked.
            Validate(userId);
        }
        
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="userId">userId for the free credentials</param>
        /// <param name="dummy">Unused.  Only for naming differentiation</param>
        public FreeCredentials(string userId, string dummy)
            : base(userId, "NoSoaTokenYet")
        {
            // The literal "NoSoaTokenYet" is passed as the SOA token.
            Validate(userId);
        }
        
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="token">CumulusAuthToken</param>
        public FreeCredentials(CumulusAuthToken token)
            : base(token)
        {
            // The user ID comes from the token, so a token without UserIdentification is invalid.
            Validate(token.UserIdentification);
        }

        /// <summary>
        /// Method to report whether the UserId given on construction was non-empty
        /// </summary>
        /// <returns>A Boolean indication whether or not the user's credentials are valid</returns>
        public override bool Validate()
        {
            // This returns the constructor-time result, with no cache or token lookup.
            return mValid;
        }

        /// <summary>
        /// Private method used internally by the Class constructors to validate the UserId
        /// </summary>
        /// <param name="userId">passes in the Credentials' UserId to validate</param>
        private void Validate(string userId)
        {
            mValid = !String.IsNullOrEmpty(userId);
        }
    }
}
