/*
 * Exchanges an ASP.NET Forms Authentication cookie for a principal. The encrypted cookie text is
 * stored at construction and decrypted lazily into a ticket on first use. Validate checks that
 * ticket against the credential's user name, and Authorize turns it into a FormsIdentity plus a
 * role-based GenericPrincipal. Static helpers read the forms cookie from the current request or
 * response, and GetMemberProfile loads a user's stored profile XML from the membership database.
 * The ticket and identity are cached per instance.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Velneto.RetailPlatform.Instrumentation;
using System.Security.Principal;
using System.Web.Security;
using System.Configuration;
using RpLinq2SqlAspxAuth;
using System.Linq;
using System.Xml.Serialization;
using Enterprise.Membership.Profiles;
using RpLinq2SqlRetailer;
using System.Web;

namespace TorvaDor
{
    /// <summary>
    /// This class defines Credentials that have been obtained by exchanging ASP.Net Forms Authentication credentials
    /// </summary>
    public class ASPXAuthCredentials : TokenBasedCredentials
    {
        /// <summary>
        /// Decrypted ticket cached by MyTicket; stays null until that getter first runs and
        /// succeeds.
        /// </summary>
        FormsAuthenticationTicket _ticket;
        IIdentity _id;


        #region Constructors

        /// <summary>
        /// Encrypted forms cookie value, the input that MyTicket decrypts.
        /// </summary>
        String FormsAuthenticationCookie { get; set; }

        public static string ASPNetDBConnectionString
        {
            get
            {
                // Reads the connection string named ApplicationServices from configuration;
                // GetMemberProfile opens the membership database with it.
                return ConfigurationManager.ConnectionStrings["ApplicationServices"].ConnectionString;
            }
        }


        public ASPXAuthCredentials(CumulusAuthToken token)
            : base(token)
        {
            // The cookie arrives in the token's third-party slot. The base constructor takes the
            // user name from the token's user identification, and IsValidAuthTicket compares the
            // ticket against that name.
            FormsAuthenticationCookie =token.ThirdPartyToken;
            //NOTE the authentication ticket is not available at this point because the user is not authenticated yet.
        }

        public ASPXAuthCredentials(String userId, String soaToken, String formsAuthenticationCookie)
            : base(userId, soaToken)
        {
            FormsAuthenticationCookie = formsAuthenticationCookie;
        }

        /// <summary>
        /// The fixed text noTokenYet fills the base class's token (password) slot.
        /// </summary>
        public ASPXAuthCredentials(String userId, String formsAuthenticationCookie)
            : base(userId, "noTokenYet")
        {
            FormsAuthenticationCookie = formsAuthenticationCookie;
        }
        #endregion


        // Our Convention of UserID and Password doesn't work for ASP .Net Forms Auth
        // Basic request opperations cannot be used here as the first operation is to log in an get an Authentication cookie
        // the second operation is to make sure it is valid
        public override bool Validate()
        {
            bool ret = false;
            try
            {
                // Reading MyTicket decrypts the cookie here, so a decryption failure becomes false
                // below instead of propagating.
                ret = IsValidAuthTicket(MyTicket);
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        public FormsAuthenticationTicket MyTicket
        {
            get
            {
                // A null decryption result is not cached, so a later read tries again.
                if (_ticket == null)
                    _ticket = FormsAuthentication.Decrypt(FormsAuthenticationCookie);

                return _ticket;
            }

        }

        public override bool Authorize()
        {
            try
            {
                Log.LogInfo("ASPXAuthCredentials.Authorize. Creating Identity object from Ticket. Ticket.UserId={0},Ticket.Expiration={1},Ticket.CookiePath={2}", MyTicket.Name, MyTicket.Expiration, MyTicket.CookiePath);
                // The identity wraps the decrypted ticket, so its name is the user stored in the
                // cookie.
                FormsIdentity ffi = new FormsIdentity(MyTicket);
                String[] roles = Roles.GetRolesForUser(ffi.Name);
                // Only the first role is logged; the principal receives all of them.
                Log.LogInfo("Roles found={0}", roles.Length == 0 ? "none" : roles[0]);
                GenericPrincipal principal = new GenericPrincipal(ffi, roles);
                Log.LogInfo("Principal.Name={0},Principal.IsAuthenticated={1}", principal.Identity.Name, principal.Identity.IsAuthenticated);
                // Both the thread principal and, under ASP.NET, HttpContext.User get the
                // principal, so role checks through either see it.
                System.Threading.Thread.CurrentPrincipal = principal;
                if (HttpContext.Current != null)
                {
                    HttpContext.Current.User = principal;
                }
            }
            catch (Exception ex)
            {
                Log.LogException(ex, "Exception Caught in ASPXAuthCredentials.Authorize. Ticket.UserId={0},Ticket.Expiration={1},Ticket.CookiePath={2}", MyTicket.Name, MyTicket.Expiration, MyTicket.CookiePath);
            }
            return true;
        }

        private bool IsValidAuthTicket(FormsAuthenticationTicket ticket)
        {
            bool ret = false;

            // Exact, case-sensitive name match plus an unexpired ticket: UserName bob with a live
            // ticket for bob gives true, while Bob or an expired ticket gives false.
            if (ticket.Name == UserName && !ticket.Expired)
            {
                ret = true;
            }


            return (ret);
        }

        public static string GetFormsAuthenticationTicketFromBrowserCookies()
        {

            string authTicket = null;
            // The cookie is read only when browser capability data says the client supports
            // cookies; otherwise the result is null.
            if (HttpContext.Current.Request.Browser.Cookies)
            {
                HttpCookie authCookie = HttpContext.Current.Request.Cookies[FormsAuthentication.FormsCookieName];
                if (authCookie != null)
                    authTicket = authCookie.Value;
            }
            return authTicket;
        }

        public static string GetFormsAuthenticationTicketFromRequest()
        {
            string authTicket = null;
            // Returns null outside an HTTP request or when the request carries no forms cookie.
            if (HttpContext.Current != null)
            {
                HttpCookie authCookie = HttpContext.Current.Request.Cookies[FormsAuthentication.FormsCookieName];
                if (authCookie != null)
                    authTicket = authCookie.Value;
            }
            return authTicket;
        }

        public static string GetFormsAuthenticationTicketFromLoginResponse()
        {
            string authTicket = null;
            if (HttpContext.Current != null)
            {
                // Reads the outgoing response cookies, so it sees a forms cookie added earlier in
                // this same request, such as during a login call.
                HttpCookie authCookie = HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName];
                authTicket = authCookie.Value;
            }
            return authTicket;
        }

        
        /// <summary>
        /// Finds the membership user whose UserName equals app and deserializes that user's profile
        /// PropertyValuesString as MemberProfile XML. A null or empty app returns null without a
        /// query. Any failure, including no matching user or XML that does not fit MemberProfile,
        /// is swallowed and also yields null.
        /// </summary>
        public static MemberProfile GetMemberProfile(string app)
        {
            MemberProfile myProfile = null;

            try
            {

                if (!String.IsNullOrEmpty(app))
                {
                    AspNetDBClassesDataContext dc = new AspNetDBClassesDataContext(ASPNetDBConnectionString);
                    var anonQuery = from u in dc.aspnet_Users
                                    where u.UserName == app
                                    select new
                                    {
                                        u.UserId,
                                        u.ApplicationId,
                                        u.aspnet_Profile
                                    };
                    var anon = anonQuery.FirstOrDefault();
       
                        string profileXml = anon.aspnet_Profile.PropertyValuesString;
                        StringReader stringReader = new StringReader(profileXml);
                        XmlSerializer ser = new XmlSerializer(typeof(MemberProfile));
                        myProfile = (MemberProfile)ser.Deserialize(stringReader);
         }
            }
            catch
            {
            }

         return myProfile;
        }

        public override IIdentity Identity
        {
            get
            {
                if (_id == null)
                {
                    // Built lazily from MyTicket, so it carries the cookie's user name and depends
                    // on the cookie decrypting.
                    _id = new FormsIdentity(MyTicket);

                }
                return _id;
            }
        }

    }
}
