/*
 * Holds a user name and password as a NetworkCredential and also serves as an IPrincipal, with
 * helpers for the HTTP Basic scheme. ParseAuthorizationHeader decodes a Basic header into user and
 * password, and Auth builds one from this instance. Static properties read the Authorization
 * header of the current WCF web request. CurrentAppId and CurrentUsername prefer credentials
 * returned by CredentialsFactory and fall back to that header. Authorize resolves roles through
 * the ASP.NET Roles provider and installs a GenericPrincipal on the current thread and HTTP
 * context. Validation members are virtual so that subclasses such as TokenBasedCredentials can
 * override them.
 */
using System;
using System.ServiceModel.Web;
using System.Net;
using System.Security.Principal;
using Velneto.RetailPlatform.Instrumentation;
using System.Web;
using Velneto.RetailPlatform.CommonDefs;
using System.Threading;
using System.Web.Security;

namespace TorvaDor
{
    /*
     * This clas deals with username & password credentials
     * 
     * The Basic credentials are the user:password string that is encoded in base64 so that it can be used as a HTTP HEADER item
     */
    public class CumulusCredentials : NetworkCredential, System.Security.Principal.IPrincipal
    {


        /// <summary>
        /// Identity cached by the Identity getter and built from UserName on first read.
        /// </summary>
        IIdentity _id;
        /// <summary>
        /// Principal cached by MyPrincipal with the roles found on first use; later role changes
        /// are not seen by this instance.
        /// </summary>
        protected IPrincipal _prince;

        #region Constructors

        public CumulusCredentials(string user, string pwd)
            : base(user, pwd)
        {
        }

        public CumulusCredentials(NetworkCredential creds)
            : base(creds.UserName, creds.Password)
        {
        }

        /// <summary>
        /// Parses a raw Authorization header value; if it cannot be decoded, both UserName and
        /// Password become empty strings.
        /// </summary>
        public CumulusCredentials(string AuthorizationHeader)
        {
            string user, pwd;
            ParseAuthorizationHeader(AuthorizationHeader, out user, out pwd);
            this.UserName = user;
            this.Password = pwd;

        }

        #endregion

        /// <summary>
        /// By default this is the user name from the current request's header, not this instance's
        /// UserName; TokenBasedCredentials overrides it.
        /// </summary>
        public virtual string AuthenticatedUsername
        {
            get
            {
                return AuthHdrUsername;
            }
        }


        /// <summary>
        /// Returns the user from the current WCF request's Basic header. It gives empty text when
        /// the request has no Authorization header, and unknown when there is no web context,
        /// request or header collection, or when reading fails. For example, Basic followed by the
        /// base64 of bob:pw1 yields bob.
        /// </summary>
        public static string AuthHdrUsername
        {
            get
            {
                String username;

                try
                {
                    WebOperationContext context = WebOperationContext.Current;
                    if (context != null)
                    {
                        IncomingWebRequestContext request = context.IncomingRequest;
                        if (request != null)
                        {
                          WebHeaderCollection headers = request.Headers;

                            if (headers != null)
                            {
                                String authHeader = headers[HttpRequestHeader.Authorization];

                                if (authHeader == null)
                                    return "";

                                String pwd;

                                ParseAuthorizationHeader(authHeader, out username, out pwd);

                                if (username != null)
                                    return (username);
                            }
                        }
                    }
                }
                catch { }

                return "unknown";
            }

        }

        /// <summary>
        /// Mirrors AuthHdrUsername but returns the password part, with the same empty and unknown
        /// results.
        /// </summary>
        public static string AuthHdrPassword
        {
            get
            {
                String pwd;

                try
                {
                    WebOperationContext context = WebOperationContext.Current;
                    if (context != null)
                    {
                        IncomingWebRequestContext request = context.IncomingRequest;
                        if (request != null)
                        {
                            WebHeaderCollection headers = request.Headers;

                            if (headers != null)
                            {
                                String authHeader = headers[HttpRequestHeader.Authorization];

                                if (authHeader == null)
                                    return "";

                                String username;

                                ParseAuthorizationHeader(authHeader, out username, out pwd);

                                if (pwd != null)
                                    return (pwd);
                            }
                        }
                    }
                }
                catch { }

                return "unknown";
            }

        }

        static public string CurrentAppId
        {
            get
            {
                // Credentials returned by the factory take priority; the raw header user name is
                // used only when none are returned.
                CumulusCredentials creds = CredentialsFactory.GetCredentials();
                if (creds != null)
                    return (creds.AppId);

                return AuthHdrUsername;
            }
        }

        /// <summary>
        /// Same fallback order as CurrentAppId, but uses AuthenticatedUsername, which token-based
        /// subclasses resolve from their token.
        /// </summary>
        static public string CurrentUsername
        {
            get
            {
                CumulusCredentials creds = CredentialsFactory.GetCredentials();
                if (creds != null)
                    return (creds.AuthenticatedUsername);

                return AuthHdrUsername;
            }
        }


        /// <summary>
        /// The default application id is the header's user name; subclasses may override it.
        /// </summary>
        public virtual string AppId
        {
            get
            {
                return AuthHdrUsername;
            }
        }

        public override bool Equals(object obj)
        {
            // Requires the same runtime type, so a base instance never equals a subclass instance
            // even when user name and password match.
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


        public virtual bool AreValid()
        {
            bool ret = false;

            return ret;
        }


        /// <summary>
        /// Validate and AreInvalid both route through AreValid, so overriding AreValid changes all
        /// three.
        /// </summary>
        public virtual bool Validate()
        {
            return AreValid();
        }

        public virtual bool AreInvalid()
        {
            return (!AreValid());
        }
        public virtual bool Authorize()
        {
            try
            {
                // The name comes from the static CurrentUsername. It can differ from this
                // instance's UserName when CredentialsFactory returns other credentials.
                GenericIdentity gi = new GenericIdentity(CurrentUsername);
                String[] roles = null;
                try
                {
                    roles = System.Web.Security.Roles.GetRolesForUser(gi.Name);
                    Log.LogInfo("CumulusCredentials.Authorize Roles for user {0} found: {1}", gi.Name, roles.Length == 0 ? "none" : String.Join(",", roles));
                }
                catch (Exception ex)
                {
                    Log.LogException(ex, "CumulusCredentials.Authorize No Roles found for user {0}", gi.Name);
                    // If the role lookup throws, the principal gets the single role none, so
                    // building it below still works.
                    roles = new String[] { "none" };
                }
                GenericPrincipal principal = new GenericPrincipal(gi, roles);
                Log.LogInfo("Principal.Name={0},Principal.IsAuthenticated={1}", principal.Identity.Name, principal.Identity.IsAuthenticated);
                // Both the thread principal and, under ASP.NET, HttpContext.User receive the
                // principal, so role checks through either see it.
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


        public virtual bool AreValidForUser(String cumulusUserId)
        {
            bool ret = false;

            Log.LogInfo("AreValidForUser: cumulusUserId={0}", cumulusUserId);

            return ret;
        }


        public virtual bool AreInvalidForUser(String cumulusUserId)
        {
            return (!AreValidForUser(cumulusUserId));
        }

       





        /// <summary>
        /// Prefix searched for in the header; its length marks where the base64 payload begins.
        /// </summary>
        static string BasicAuthenticationHead = "Basic ";
        /// <summary>
        /// Decodes the text after the Basic prefix as base64 UTF-8 and splits it at the first colon
        /// only, so bob:a:b gives user bob and password a:b. Any decoding error sets both outputs
        /// to empty strings and returns false.
        /// </summary>
        private static bool ParseAuthorizationHeader(string header, out string user, out string pass)
        {
            user = null;
            
            pass = null;
          
            bool ret = false;

            try
            {
                string auth = header.Substring(header.IndexOf(CumulusCredentials.BasicAuthenticationHead)
                                 + CumulusCredentials.BasicAuthenticationHead.Length);

                string auth64 = base64Decode(auth);

                string[] values = auth64.Split(new char[] { ':' }, 2);

                if (2 >= values.Length)
                {
                    user = values[0];
                    pass = values[1];
                }

                ret = true;
            }
            catch (Exception)
            {
                user = "";
                pass = "";
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// Builds a header in the same form ParseAuthorizationHeader reads, from this instance's
        /// UserName and Password.
        /// </summary>
        public String Auth(string AuthenticationType)
        {
            String authHeader = "Basic " +
              Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(
              this.UserName + ":" + this.Password));
            return authHeader;
        }


        // encode
        private string base64Encode(string data)
        {
            try
            {
                byte[] encData_byte = new byte[data.Length];
                encData_byte = System.Text.Encoding.UTF8.GetBytes(data);
                string encodedData = Convert.ToBase64String(encData_byte);
                return encodedData;
            }
            catch (Exception ex)
            {
                // Wraps any encoding failure in a plain Exception whose message carries the
                // original message.
                throw new Exception("Error in base64Encode" + ex.Message);
            }
        }

        // Decode
        private static string base64Decode(string data)
        {
            string decodedData = null;
            try
            {
                byte[] todecode_byte = Convert.FromBase64String(data);
                decodedData = System.Text.Encoding.UTF8.GetString(todecode_byte);

            }
            catch (Exception ex)
            {
                // Decoding errors, such as input that is not valid base64, are rethrown as a plain
                // Exception, which ParseAuthorizationHeader catches.
                throw new Exception("Error in base64Decode" + ex.Message);
            }
            return decodedData;
        }

        /// <summary>
        /// Logger shared by this class and its subclasses, created on first use under the name
        /// CumulusCredentials.
        /// </summary>
        protected static ITraceLoggingHelper Log
        {
            get
            {

                if (mLog == null)
                {
                    mLog = new SimpleTraceLoggingHelper("CumulusCredentials");
                }
                return mLog;
            }
        }

        private static ITraceLoggingHelper mLog = null;

        #region IPrincipal Members

        /// <summary>
        /// Created once from UserName; later changes to UserName do not update it.
        /// </summary>
        public virtual System.Security.Principal.IIdentity Identity
        {
            get
            {
                if (_id == null)
                {
                    _id = new System.Security.Principal.GenericIdentity(this.UserName);
                }
                return _id;
            }
        }

        /// <summary>
        /// Delegates to MyPrincipal, so the first role check triggers the Roles provider lookup and
        /// later checks reuse that result.
        /// </summary>
        public virtual bool IsInRole(string role)
        {
            return MyPrincipal.IsInRole(role);
        }

        protected virtual IPrincipal MyPrincipal
        {
            get
            {
                if (_prince == null)
                {
                    _prince = new GenericPrincipal(
                        this.Identity, Roles.GetRolesForUser(this.Identity.Name));
                }
                return _prince;
            }
        }

        #endregion
    }
}
