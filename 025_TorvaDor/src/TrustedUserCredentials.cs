using System;
using System.Collections.Generic;
using System.Linq;
using Velneto.RetailPlatform.Config;

namespace TorvaDor
{
    /// <summary>
    /// Represents trusted user credentials (e.g. a user that can perform serverside function)
    /// This class will expect the form of the password to be AppID:RFID
    /// </summary>
    public class TrustedUserCredentials : CumulusCredentials, ICumulusCredentials
    {
        /// <summary>
        /// TrustedUserCredentials constructor
        /// </summary>
        /// <param name="user">The username to use for authorization</param>
        /// <param name="pwd">The password to use for authorization</param>
        public TrustedUserCredentials(string user, string pwd)
            : base(user, pwd)
        {
        }

        /// <summary>
        /// TrustedUserCredentials constructor
        /// </summary>
        /// <param name="creds">The NetworkCredential containing the username and password to use in the UserCredentials user/pwd constructor</param>
        public TrustedUserCredentials(System.Net.NetworkCredential creds) :
            base(creds.UserName, creds.Password)
        { }

        /// <summary>
        /// TrustedUserCredentials constructor
        /// </summary>
        /// <param name="AuthorizationHeader">the base64 encoded credentials from which to parse username and password values for CumulusCredentials(AppID, RFID)</param>
        public TrustedUserCredentials(string AuthorizationHeader)
            : base(AuthorizationHeader)
        { }

        /// <summary>
        /// Gets the application ID for the user credentials.
        /// </summary>
        public override string AppId
        {
            // The application ID starts as AuthHdrUsername and may be replaced below by a
            // configured impersonation name.
            get
            {
                string appID = AuthHdrUsername;
                // Null, empty or the literal "unknown" yield null and skip the config lookup. The
                // compare is case-sensitive, so "Unknown" is looked up as a real app ID.
                if (string.IsNullOrEmpty(appID) || (String.Compare(appID, "unknown", false) == 0))
                {
                    return null;
                }
                // Any client may (optionally) provide an "impersonate" attribute in their app registration settings (config.xml).
                // If impersonate is specified, instead of the client's AppID, then impersonation must occur with the configured (virtual) account name.
                // This is an easy way of simulating a certain client while (for example) testing. 
                try
                {
                    string keyName = @"TrustSettings\TrustedUsers\" + appID;
                    // The current app ID is passed as the default, so an app without an
                    // "impersonate" value keeps its own ID.
                    appID = Cfg.GetString(keyName, "impersonate", appID);
                }
                catch { }
                // Any config exception is swallowed above, so the un-impersonated app ID is
                // returned in that case.
                return appID;
            }
        }
        /// <summary>
        /// Determines whether the given object holds the same user name and password
        /// </summary>
        /// <param name="obj">The object to compare with</param>
        /// <returns>true if obj is of the same type with equal user name and password, otherwise false</returns>
        public override bool Equals(object obj)
        {
            // An exact runtime type match is required, so a subclass instance never equals a
            // TrustedUserCredentials.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            TrustedUserCredentials creds = obj as TrustedUserCredentials;
            // User name and password are compared ordinally and case-sensitively.
            return this.UserName == creds.UserName && this.Password == creds.Password;
        }
        
        /// <summary>
        /// reserved.  Do not implement
        /// </summary>
        /// <returns>Currently returns the value of base.GetHashCode()</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Determines if the current UserCredentials are for a trusted user
        /// </summary>
        /// <returns>boolean indication whether or not the current UserCredentials are for a trusted user</returns>
        public bool IsTrustedUser()
        {
            // Config is re-read on every call, so trusted-user changes in config apply to the next
            // check without a restart.
            TrustedUserCredentials TrustedUser = FindTrustedUser(this);
            return (null != TrustedUser);
        }

        /// <summary>
        /// Determines whether these are valid TrustedUserCredentials for use on the server.
        /// </summary>
        /// <returns>boolean indication that these UserCredentials are for a valid trusted user</returns>
        public override bool AreValid()
        {
            // Validity here means only that the user name and password match a configured trusted
            // user.
            bool valid = false;
            if (IsTrustedUser())
            {
                valid = true;
            }
            return valid;
        }

        /// <summary>
        /// Determines whether these TrustedUserCredentials are valid.
        /// </summary>
        /// <returns>Bool indication whether or not the current UserCredentials are for a trusted user</returns>
        public override bool Validate()
        {
            return AreValid();
        }

        /// <summary>
        /// Determines whether these are authorized TrustedUserCredentials for use on the server.
        /// Specifying TrustSettings for TrustedUsers is all that is required
        /// </summary>
        /// <returns>boolean indication that these UserCredentials are for a Authorized trusted user</returns>
        public override bool Authorize()
        {
            // This always returns true. Trust is decided by AreValid, not here.
            return true;
        }

        /// <summary>
        /// Determines whether these are valid TrustedUserCredentials for use on the server.
        /// </summary>
        /// <param name="cumulusUserId">cumulusUserId is not used</param>
        /// <returns>boolean indication that these UserCredentials are for a valid trusted user</returns>
        public override bool AreValidForUser(string cumulusUserId)
        {
            // The given user ID plays no part. Any trusted app is valid for every user.
            bool valid = false;
            if (IsTrustedUser())
            {
                valid = true;
            }
            return valid;
        }

        /// <summary>
        /// Returns a List of all TrustedUserCredentials for this CumulusService.
        /// </summary>
        private static List<TrustedUserCredentials> TrustedUsers
        {
            get
            {
                // A new list is built from config on each access. Nothing is cached.
                List<TrustedUserCredentials> allUCreds = new List<TrustedUserCredentials>();
                // Each subkey name is an app ID. Its "credentials" value is the password expected
                // for that app.
                string[] appIDs = Cfg.GetSubKeyNames(@"TrustSettings\TrustedUsers");
                foreach (string appID in appIDs)
                {
                    string pass = Cfg.GetString(@"TrustSettings\TrustedUsers\" + appID, "credentials");
                    allUCreds.Add(new TrustedUserCredentials(appID, pass));
                }
                return allUCreds;
            }
        }

        /// <summary>
        /// Determines whether the TrustedUserCredentials are for a trusted user.
        /// </summary>
        /// <param name="creds">The TrustedUserCredentials to trusted user check against Cumulus.config</param>
        /// <returns>Returns the TrustedUserCredentials object for the registered user indicated by the supplied credentials otherwise null</returns>
        private static TrustedUserCredentials FindTrustedUser(TrustedUserCredentials creds)
        {
            TrustedUserCredentials firstMatchingTrustedUser = null;
            // A null subkey array means no trusted users, so the result is null.
            string[] appIDs = Cfg.GetSubKeyNames(@"TrustSettings\TrustedUsers");
            if (appIDs != null)
            {
                foreach (string appID in appIDs)
                {
                    string pass = Cfg.GetString(@"TrustSettings\TrustedUsers\" + appID, "credentials");
                    TrustedUserCredentials TUcreds = new TrustedUserCredentials(appID, pass);
                    // The first subkey whose name and credentials equal the caller's is returned.
                    if (TUcreds.Equals(creds))
                    {
                        firstMatchingTrustedUser = TUcreds;
                        break;
                    }
                }
            }
            return firstMatchingTrustedUser;
        }
    }
}
