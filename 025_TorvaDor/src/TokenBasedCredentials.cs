/*
 * Extends the Basic credentials with an SOA token: the user id and token fill the
 * NetworkCredential user name and password. The full CumulusAuthToken is either passed in or
 * fetched lazily from CumulusAuthTokenFactory. Credentials are valid when a token can be obtained,
 * the authenticated name comes from that token, and AreValidForUser compares a dotted user id
 * built from it.
 */
using System;
using System.Security.Principal;
using Velneto.RetailPlatform.Instrumentation;
using System.Web;
using System.Web.Security;
using System.Threading;

namespace TorvaDor
{
    public class TokenBasedCredentials : CumulusCredentials, ICumulusCredentials
    {
        /// <summary>
        /// Token supplied to the constructor or filled in by MyToken; null until one of those
        /// happens.
        /// </summary>
        protected CumulusAuthToken _token;

        public TokenBasedCredentials(CumulusAuthToken token)
            : base(token.UserIdentification, token.SOAToken)
        {
            _token = token;
        }

        public TokenBasedCredentials(string userId, string SOAToken)
            : base(userId, SOAToken)
        {
        }

        public CumulusAuthToken MyToken
        {
            get
            {
                // The factory is asked only while no token is held; a null result is not cached,
                // so each read asks again.
                if (_token == null)
                    _token = CumulusAuthTokenFactory.GetAuthToken(this); //Now a Factory

                return _token;
            }
        }


        public override string AuthenticatedUsername
        {
            get
            {
                // Stays unknown if reading the token throws. Otherwise it is the token's user
                // identification, or this UserName when no token is available.
                String username = "unknown";
                try
                {
                    if (MyToken == null)
                    {
                        username = UserName;
                    }
                    else
                    {
                        username = MyToken.UserIdentification;
                    }
                  }
                catch(Exception ex)
                {
                    Log.LogException(ex, "CumulusCredentials.CurrentUsername");
                }
                return (username);
            }

        }


        /// <summary>
        /// Same comparison as the base class: exact runtime type plus equal UserName and Password,
        /// that is, user id and SOA token.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || this.GetType() != obj.GetType())
            {
                return false;
            }
            CumulusCredentials p = ((CumulusCredentials)obj);
            return ((UserName == p.UserName) && (Password == p.Password));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool AreValid()
        {
            bool ret = false;

            // Valid exactly when a token is held or the factory returns one.
            if (MyToken != null)
                ret = true;

            return ret;
        }

        public override bool Validate()
        {
            return AreValid();
        }

        public override bool Authorize()
        {
            try
            {
                // Unlike the base Authorize, the name comes from this instance's token and not
                // from the static CurrentUsername.
                GenericIdentity gi = new GenericIdentity(this.AuthenticatedUsername);
                String[] roles = null;
                try
                {
                    roles = System.Web.Security.Roles.GetRolesForUser(gi.Name);
                    Log.LogInfo("CumulusCredentials.Authorize Roles for user {0} found: {1}", gi.Name, roles.Length == 0 ? "none" : String.Join(",", roles));
                }
                catch (Exception ex)
                {
                    Log.LogException(ex, "CumulusCredentials.Authorize No Roles found for user {0}", gi.Name);
                    roles = new String[] { "none" };
                }
             
                GenericPrincipal principal = new GenericPrincipal(gi, roles);
                Log.LogInfo("Principal.Name={0},Principal.IsAuthenticated={1}", principal.Identity.Name, principal.Identity.IsAuthenticated);
                Thread.CurrentPrincipal = principal;
                if (HttpContext.Current != null)
                {
                    HttpContext.Current.User = principal;
                }
            }
            catch (Exception ex)
            {
                Log.LogException(ex, "Exception Caught in CumulusCredentials.Authorize");
            }
            return true;
        }



        public override bool AreValidForUser(String cumulusUserId)
        {
            bool ret = false;

            Log.LogInfo("AreValidForUser: cumulusUserId={0}", cumulusUserId);

            if (MyToken != null)
            {
                Log.LogInfo("AreValidForUser: SoaToken.UserIdentification={0}, SoaToken.ThirdPartyIdentifier={1}, cumulusUserId={2}", MyToken.UserIdentification, MyToken.ThirdPartyIdentifier, cumulusUserId);
                // The expected id joins the token's user identification and third-party identifier
                // with a dot. For user 42 and identifier shop1, the argument must be exactly
                // 42.shop1.
                String fullCumulusUser = MyToken.UserIdentification + "." + MyToken.ThirdPartyIdentifier;
                if (fullCumulusUser == cumulusUserId)
                    ret = true;
            }
            else
            {
                Log.LogInfo("AreValidForUser: MyToken is null.");
            }

            return ret;
        }


        public override bool AreInvalidForUser(String cumulusUserId)
        {
            return (!AreValidForUser(cumulusUserId));
        }

       
    }
}
