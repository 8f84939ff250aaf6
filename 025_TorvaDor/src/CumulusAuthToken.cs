using System;

namespace TorvaDor
{
    /// <summary>
    /// This class holds all information about an OAuth token
    /// as well as its corresponding SOA token.
    /// </summary>
    [Serializable]
    public class CumulusAuthToken
    {
        public string ThirdPartyToken { get; set; }
        public string ThirdPartyIdentifier { get; set; }
        public string UserIdentification { get; set; }
        public string RefreshToken { get; set; }
        public DateTime Expires { get; set; }

        /// <summary>
        /// The unique identifying String that is encapsulated
        /// by this object
        /// </summary>
        public string SOAToken { get; set; }

        public string Scope { get; set; }


        /// <summary>
        /// Construct a new OAuthToken with reference to credentials.
        /// Parameter "soaToken" is a unique identifier.
        /// </summary>
        /// <param name="soaToken"></param>
        /// <param name="thirdPartyToken"></param>
        /// <param name="userId"></param>
        /// <param name="thirdPartyId"></param>
        /// <param name="expires"></param>
        /// <param name="refreshToken"></param>
        /// <param name="scope"></param>
        public CumulusAuthToken(string soaToken, string thirdPartyToken, string userId, string thirdPartyId, DateTime expires, string refreshToken, string scope)
        {
            this.SOAToken = soaToken;
            this.ThirdPartyToken = thirdPartyToken;
            this.UserIdentification = userId;
            this.ThirdPartyIdentifier = thirdPartyId;
            this.Expires = expires;
            this.RefreshToken = refreshToken;
            this.Scope = scope;
        }

        /// <summary>
        /// Shallow copy; all fields are strings or DateTime, so nothing is shared that can change.
        /// </summary>
        public CumulusAuthToken(CumulusAuthToken copyme)
        {
            this.SOAToken = copyme.SOAToken;
            this.ThirdPartyToken = copyme.ThirdPartyToken;
            this.UserIdentification = copyme.UserIdentification;
            this.ThirdPartyIdentifier = copyme.ThirdPartyIdentifier;
            this.Expires = copyme.Expires;
            this.RefreshToken = copyme.RefreshToken;
            this.Scope = copyme.Scope;
        }


        /// <summary>
        /// Valid only while the cached copy of this SOA token is unexpired; the token's own Expires
        /// is not used. Missing from the cache means invalid.
        /// </summary>
        public virtual bool IsValid()
        {
            bool valid = false;
            TokenCacheHelper helper = new TokenCacheHelper();

            var cachedToken = helper.Get(this.SOAToken);
            if (cachedToken != null)
            {
                if (DateTime.Now < cachedToken.Expires)
                    valid = true;
                else
                    valid = false;
            }

            return valid;
        }

        /// <summary>
        /// This check compares only the cached user, without looking at expiry, so an expired
        /// cached token still passes if the user matches.
        /// </summary>
        public virtual bool IsValid(string userIdentifier)
        {
            bool valid = false;
            var helper = new TokenCacheHelper();

            var cachedToken = helper.Get(this.SOAToken);
            if (cachedToken != null && userIdentifier == cachedToken.UserIdentification)
                valid = true;

            return valid;
        }
    }
}
