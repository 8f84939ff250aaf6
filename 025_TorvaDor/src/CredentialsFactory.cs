using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Velneto.RetailPlatform.Instrumentation;
using Velneto.RetailPlatform.Config;

namespace TorvaDor
{
    /// <summary>
    /// Chooses the appropriate type of UserCredentials for initialization given the caller's authentication information.
    /// </summary>
    public class CredentialsFactory
    {
        /// <summary>
        /// Checks the caller's authorization header for a valid cumulus auth token and 
        /// returns the matching credentials 
        /// </summary>
        /// <returns>The credentials for the current caller, or null if no authorization header was sent</returns>
        public static CumulusCredentials GetCredentials()
        {
            CumulusCredentials creds = null;
            HttpRequestMessageProperty httpRequest = CumulusHttpHelper.GetHttpRequest();
            string authHeader = CumulusHttpHelper.GetAuthorizationHeader(httpRequest);
            // With no Authorization header, the caller gets null credentials.
            if (authHeader != null)
            {
                // The header is first treated as carrying a cached token. If no token is found, it
                // is parsed as a trusted app ID and password.
                CumulusAuthToken authToken = CumulusAuthTokenFactory.GetAuthTokenFromHeader(authHeader);
                // Identifiers are compared after ToLower, so "aspxauth" and "ASPXAuth" select the
                // same type.
                if (authToken != null)
                {
                    // has a valid cumulus auth token, so jump to ASPXAuth or
                    // TokenBasedCredentials
                    if (authToken.ThirdPartyIdentifier.ToLower() == ASPXAuth.ToLower())
                    {
                        creds = new ASPXAuthCredentials(authToken);
                    }
                    else if (authToken.ThirdPartyIdentifier.ToLower() == Facebook.ToLower())
                    {
                        creds = new FacebookCredentials(authToken);
                    }
                    else
                    {
                        // Any identifier other than ASPXAuth or Facebook gets plain token-based
                        // credentials.
                        creds = new TokenBasedCredentials(authToken);
                    }
                }
                else
                {
                    // otherwise, go with trusted-user app-ID/rcard-ID
                    creds = new TrustedUserCredentials(authHeader);
                }

            }
            return creds;
        }

#region privates
        /// <summary>
        /// These names are matched case-insensitively against ThirdPartyIdentifier.
        /// </summary>
        private static string ASPXAuth = "ASPXAuth";
        private static string Facebook = "Facebook";
#endregion
    }
}
