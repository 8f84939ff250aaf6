using System;
using Velneto.RetailPlatform.Instrumentation;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.ObjectServices;
using Microsoft.ApplicationServer.Caching;

namespace TorvaDor
{
    /// <summary>
    /// A Debug token that will always translate to the RFID checked into cumulus_cfg\Cumulus.config
    /// This token is issued and accepted when Debug mode is enabled for Cumulus
    /// </summary>
    class CumulusDebugToken : CumulusAuthToken
    {
        /// <summary>
        /// The refresh token is derived as "R" plus the SOA token. The identifier is "DEBUG" and
        /// expiry is DateTime.MaxValue, so TokenLifetime never applies.
        /// </summary>
        public CumulusDebugToken(string soaToken, string thirdPartyToken, string userId)
            : base(soaToken, thirdPartyToken, userId, "DEBUG", DateTime.MaxValue, "R" + soaToken, "all")
        {
        }

        /// <summary>
        /// Cumulus Debug tokens are Valid 
        /// (for the user specified on construction)
        /// </summary>
        /// <returns>Always returns true</returns>
        public override bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Cumulus debug tokens are always valid
        /// </summary>
        /// <param name="userIdentifier">unused value</param>
        /// <returns>Always returns true</returns>
        public override bool IsValid(string userIdentifier)
        {
            return true;
        }
    }

    /// <summary>
    /// Another Class for creating and storing Cumulus Auth Tokens
    /// This factory also handles storing of tokens into the shared cache.
    /// <para>
    /// Using Factory this way to simplify things versus implementing as link or other IEnumerable to function like a collection
    /// as this first attempt at authorization implementation will not be using features such as 
    /// expiration, or smart pruning.
    /// </para>
    /// </summary>
    public static class CumulusAuthTokenFactory
    {
        /// <summary>
        /// Just a wrapper for methods calling CreateAuthToken when no authToken is being passed in.
        /// This is used when issuing tokens to other apps 
        /// and trying to get a token for a user.
        /// </summary>
        /// <param name="thirdPartyToken">params passed into the CreateAuthToken method on pass through</param>
        /// <param name="userIdentifier">params passed into the CreateAuthToken method on pass through</param>
        /// <param name="thirdPartyIdentifier">params passed into the CreateAuthToken method on pass through</param>
        /// <param name="authToken">params passed into the CreateAuthToken method on pass through</param>
        /// <param name="soaToken">params passed into the CreateAuthToken method on pass through</param>
        /// <param name="scope">params passed into the CreateAuthToken method on pass through</param>
        public static void CreateAuthTokenAndSoaToken(string thirdPartyToken, string userIdentifier, string thirdPartyIdentifier, string scope, out CumulusAuthToken authToken, out string soaToken)
        {
            // The SOA token returned to the caller keeps its Base64 '=' padding.
            soaToken = CreateSoaToken();
            // The token is stored under the trimmed form, so lookups must strip trailing '='. For
            // example, 32 hex chars plus an 18-digit tick count give 50 bytes, which encode to 68
            // chars ending in one '='.
            authToken = CreateAuthToken(soaToken.TrimEnd(new char[] { '=' }),  thirdPartyToken, userIdentifier, thirdPartyIdentifier, scope);
        }

        /// <summary>
        /// Sets up a new AuthToken using the collection of tokens to be found in this factory.
        /// </summary>
        /// <param name="soaToken">Makes a constructor call to InternallyMintedToken using soaToken</param>
        /// <param name="thirdPartyToken">Makes a constructor call to InternallyMintedToken using thirdPartyToken</param>
        /// <param name="userIdentifier">Makes a constructor call to InternallyMintedToken using userIdentifier</param>
        /// <param name="thirdPartyIdentifier">Makes a constructor call to InternallyMintedToken using thirdPartyIdentifier</param>
        /// <param name="scope">Makes a constructor call to InternallyMintedToken using scope</param>
        /// <returns>A new CumulusAuthToken.  The returned object will also have been added to the current collection of tokens in this factory using the AddTokenToCollection method</returns>
        public static CumulusAuthToken CreateAuthToken(
            string soaToken,
            string thirdPartyToken,
            string userIdentifier,
            string thirdPartyIdentifier,
            string scope)
        {
            TokenCacheHelper cache = null;
            CumulusAuthToken authToken = null;
            try
            {
                // Get Token Cache
                cache = new TokenCacheHelper();
                if (cache != null)
                {
                    // All five values are required. If any is null, only a concern is logged and
                    // the method returns null.
                    if (soaToken != null
                        && thirdPartyToken != null
                        && userIdentifier != null
                        && thirdPartyIdentifier != null
                        && scope != null)
                    {
                        // Expiry uses local time plus the configured lifetime.
                        DateTime tokenExpirationTime = System.DateTime.Now + TokenLifetime;
                        string refreshToken = CreateRefreshToken();
                        authToken = new CumulusAuthToken(
                                        soaToken,
                                        thirdPartyToken,
                                        userIdentifier,
                                        thirdPartyIdentifier,
                                        tokenExpirationTime,
                                        refreshToken,
                                        scope);
                        // firstTime makes the cache use Add under both the SOA and the refresh
                        // key. Store errors are logged inside Save, so the token is still returned
                        // here even if it was not stored.
                        cache.Save(authToken, true);
                    }
                    else
                    {
                        Log.LogConcern("CreateAuthToken - Invalid input. SOAToken present={0}, 3rdPartyToken present={1}, UserId={2}, 3rdPartyId={3}, Scope={4}",
                            soaToken != null, thirdPartyToken != null, userIdentifier, thirdPartyIdentifier, scope);
                    }
                }
            }
            catch (TypeInitializationException)
            { }
            catch (Exception e)
            {
                // Any other exception discards the token, so callers see null. A
                // TypeInitializationException above is swallowed without logging.
                Log.LogException(e, "CreateAuthToken - Exception while adding new token to cache. ");
                authToken = null;
            }
            return authToken;
        }

        public static CumulusAuthToken GetAuthTokenFromHeader(string authorizationHeader)
        {
            // The header's password part is taken as the token value.
            CumulusCredentials creds = new CumulusCredentials(authorizationHeader);
            return GetAuthToken(creds);
        }

        /// <summary>
        /// As long as the credentials are valid in asserting a cached token, will return the cached token.
        /// </summary>
        /// <param name="creds">captured client credentials from service thread</param>
        /// <returns>AuthToken from cache, else retuns null</returns>
        public static CumulusAuthToken GetAuthToken(CumulusCredentials creds)
        {
            // The password may be either an SOA token or a refresh token, since both are cache
            // keys.
            string tokenValue = creds.Password;
            CumulusAuthToken token = FindAuthToken(tokenValue);
            return token;
        }

        // skinny wrapper around FindAuthToken.
        public static CumulusAuthToken GetAuthTokenFromSOAAccessToken(string SOAAccessToken)
        {
            return FindAuthToken(SOAAccessToken);
        }

        /// <summary>
        /// Retrieves the AuthToken from cache given the string tokenValue
        /// </summary>
        /// <param name="tokenValue">The string token Value to search for.  This string token Value can be either an soaToken or refreshToken</param>
        /// <returns>The AuthToken from cache, else null.  If TypeInitializationException occurs etc, then returns null</returns>
        public static CumulusAuthToken FindAuthToken(string tokenValue)
        {
            CumulusAuthToken authToken = null;
            TokenCacheHelper cache = null;
            try
            {
                // Get Token Cache
                cache = new TokenCacheHelper();
                if (cache != null)
                {
                    // Tokens are stored without their '=' padding, so the value is looked up without it.
                    // A miss returns null, which callers treat as "not a token".
                    authToken = cache.Get(tokenValue.TrimEnd('='));
                    if (authToken == null)
                    {
                        Log.LogWarn("GetAuthToken - Token Not Found!");
                    }
                }
            }
            catch (TypeInitializationException typeInitExceptionFindingTokenCache)
            {
                // Cache-unavailable errors are logged only at debug level, and the method returns
                // null as for a miss.
                Log.LogDebug("GetAuthToken - Exception caught trying to access cache. Check AppFabric Installation: {0}", typeInitExceptionFindingTokenCache.Message);
            }
            catch (Exception e)
            {
                Log.LogException(e, "GetAuthToken - Unexpected exception when attempting to find token in the cache. ");
            }
            
            return authToken;
        }

        /// <summary>
        /// Property Logger creates and logs when necessary for this Class's static methods.
        /// </summary>
        private static ITraceLoggingHelper Log
        {
            get
            {
                if (mLog == null)
                {
                    mLog = new SimpleTraceLoggingHelper("CumulusAuthToken");
                }
                return mLog;
            }
        }

        /// <summary>
        /// The default expiration of tokens in milliseconds
        /// </summary>
        private static int defaultLifetimeInMilliseconds = Convert.ToInt32(TimeSpan.FromDays(1d).TotalMilliseconds);

        /// <summary>
        /// Milliseconds converted to a timespan from cfg.GetInt (expiration for tokens)
        /// defaults to defaultLifetimeInMilliseconds.
        /// </summary>
        private static TimeSpan TokenLifetime
        {
            get
            {
                // MinValue marks "not yet read". Config is read once, and later changes are
                // ignored until the process restarts.
                if (mLifetime == TimeSpan.MinValue)
                {
                    // This reads the same key as TokenCacheHelper.ObjectExpiration, but the
                    // default here is one day (86,400,000 ms) while the cache default is three
                    // hours. Without config, the token's Expires can outlive its cache entry.
                    int tokenLifetimeMSecs = Cfg.GetInt(@"TokenCache\AppFabric\Lifetime", "ObjectExpirationMsecs", defaultLifetimeInMilliseconds);
                    Log.LogInfo("TokenLifetime - Initialized to {0}", tokenLifetimeMSecs);
                    mLifetime = TimeSpan.FromMilliseconds(tokenLifetimeMSecs);
                }
                return mLifetime;
            }
        }

        /// <summary>
        /// Creates the numeric portion of a token.
        /// </summary>
        /// <returns>A guid plus DateTime.Now.Ticks.ToString encoded to Base64string</returns>
        private static string CreateToken()
        {
            Guid guid = Guid.NewGuid();
            // The default Guid format has no braces, so only the hyphen removal changes anything.
            // The result is 32 hex chars.
            string guidWithoutHyphens = guid.ToString().Replace("{", "").Replace("}", "").Replace("-", "");
            // Appending ticks makes the text longer but does not add randomness beyond the Guid.
            string now = DateTime.Now.Ticks.ToString();
            string combined = guidWithoutHyphens + now;
            byte[] bytesFromCombined = System.Text.Encoding.UTF8.GetBytes(combined);
            string newTokenVal = Convert.ToBase64String(bytesFromCombined);
            return newTokenVal;
        }

        /// <summary>
        /// Requests the CreateToken method to create the numeric portion of the SOA Token.
        /// </summary>
        /// <returns>Returns the string value of a Base64 encoded string</returns>
        private static string CreateSoaToken()
        {
            string tokenVal = CreateToken();
            return tokenVal;
        }

        /// <summary>
        /// Requests the CreateToken method to create the numeric portion of the RefreshToken
        /// and trims the trailing '=' padding from it.
        /// </summary>
        /// <returns>Returns the string value of a Base64 encoded string without trailing '=' characters</returns>
        private static string CreateRefreshToken()
        {
            // With padding removed, the refresh token has no trailing '='.
            string tokenVal = CreateToken().TrimEnd(new char[] { '=' });
            return tokenVal;
        }
        
        /// <summary>
        /// a local storage of the ITraceLoggingHelper to be used by the calling class
        /// </summary>
        private static ITraceLoggingHelper mLog = null;

        /// <summary>
        /// Local storage of the TokenLifetime property value
        /// </summary>
        private static TimeSpan mLifetime = TimeSpan.MinValue;
    }
}
