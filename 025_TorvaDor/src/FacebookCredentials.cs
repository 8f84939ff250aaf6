using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Velneto.RetailPlatform.Json;

namespace TorvaDor
{
    /// <summary>
    /// Verify Facebook credentials using the credentials passed in from
    /// the client.
    /// </summary>
    /// <example>
    /// <code>
    ///     CumulusCredentials creds = CredentialsFactory.GetCredentials();
    ///     if (creds.AreValid())
    ///         creds.Authorize();
    ///         
    ///         ... rest of the operation ...
    ///         
    ///     else
    ///         creds.ReturnNotAuthorized();
    /// </code>
    /// </example>
    public class FacebookCredentials : TokenBasedCredentials
    {
        /// <summary>
        /// Signal that a Facebook query has returned.
        /// </summary>
        private ManualResetEvent WaitEvent { get; set; }

        /// <summary>
        /// User ID of the client.
        /// </summary>
        private string UserId { get; set; }

        /// <summary>
        /// The third-party access token, sent to the Graph API as a query parameter.
        /// </summary>
        private string AccessToken { get; set; }

        /// <summary>
        /// Valid is true if credentials are valid.
        /// Valid is false if not valid.
        /// Valid is undefined if there is a timeout.
        /// </summary>
        private bool Valid { get; set; }

        /// <summary>
        /// Error message if Validate returns false and Valid is false
        /// (i.e. the credentials are invalid or some sort of error like
        /// a timeout occurred.
        /// </summary>
        public string ErrMsg { get; set; }

        /// <summary>
        /// Timeout (in milliseconds) to wait for Facebook to validate the credentials.
        /// </summary>
        private static int ThirdPartyTimeout
        {
            get
            {
                // Default of 60000 ms, used when ThirdPartyTimeout is missing or not an integer.
                int timeout = 60000;
                try
                {
                    return int.Parse(ConfigurationManager.AppSettings["ThirdPartyTimeout"]);
                }
                catch (Exception e)
                {
                    Log.LogWarn("Failed to get app.config value \"ThirdPartyTimeout\": {0}", e.Message);
                }
                return timeout;
            }
        }

        // used to retrieve credentials from the client, and the cumulus token is provided as the 
        // authentication token meaning that the facebook login should have occurred already and that
        // we are registered with Cumulus with the customer's credentials.

        public FacebookCredentials(string userId, string soaToken, string oauthToken)
            : base(userId, soaToken)
        {
            UserId = userId;
            AccessToken = oauthToken;
            WaitEvent = new ManualResetEvent(false);
            Valid = false;
            ErrMsg = null;
        }

        // used when user logins into a third-party service while in ACS Online or Kiosk.
        public FacebookCredentials(string userId, string oauthToken)
            : base(userId, "NoSoaTokenYet")
        {
            UserId = userId;
            AccessToken = oauthToken;
            WaitEvent = new ManualResetEvent(false);
            Valid = false;
            ErrMsg = null;
        }

        // used to validate a token and determine if it is allowed to make requests,
        // typically we are checking a token that we were already provided and the 
        // tokens timestamp or timeout is what ultimately is providing us with the
        // authorization to allow and grant access to carry out service requests
        public FacebookCredentials(CumulusAuthToken token)
            : base(token)
        {
            UserId = token.UserIdentification;
            AccessToken = token.ThirdPartyToken;
            WaitEvent = new ManualResetEvent(false);
            Valid = false;
            ErrMsg = null;
        }

        /// <summary>
        /// Determine if the credentials are valid.
        /// </summary>
        /// <returns>True if the credentials are valid; false, otherwise.</returns>
        public override bool Validate()
        {
            // Runs the call on a separate thread so the wait can be bounded by ThirdPartyTimeout.
            // On timeout the thread keeps running and may still set Valid and ErrMsg afterwards.
            // Because it is a background thread, the process can still exit while it runs.
            Thread FacebookThread = new Thread(CallFacebook);
            FacebookThread.IsBackground = true; // So that this thread won't kill the Application when it exits.
            Log.LogDebug("Starting query to Facebook at {0} ...", DateTime.Now.ToString());
            FacebookThread.Start();
            // WaitEvent is never reset, so a second Validate on the same object returns at once
            // with the earlier result.
            if (WaitEvent.WaitOne(FacebookCredentials.ThirdPartyTimeout))
            {
                Log.LogDebug("Facebook query returned at {0}.", DateTime.Now.ToString());
            }
            else
            {
                ErrMsg = String.Format("Facebook query timed out at {0}.", DateTime.Now.ToString());
                Log.LogErr(ErrMsg);
            }
            // On timeout this is whatever Valid holds at that moment, normally false.
            return Valid;
        }

        /// <summary>
        /// Call Facebook to validate the client credentials.
        /// Call in a background thread.
        /// </summary>
        private void CallFacebook()
        {
            Log.LogDebug("Calling Facebook synchronously at {0}.", DateTime.Now.ToString());

            try
            {
                WebClient client = new WebClient();
                string url = string.Format("{0}/me?access_token={1}", ConfigurationManager.AppSettings["FacebookGraphUrl"] ?? "https://graph.facebook.com", AccessToken);


                Uri uri = new Uri(url);
                string response = client.DownloadString(uri);

                JsonDictionary responseDict = JsonNode.Load(response) as JsonDictionary;
                // Valid only when the id the Graph API gives for this token equals the claimed
                // user id; a token belonging to someone else is refused.
                var fb_user_id = responseDict.GetChild("id").ToString();
                if (UserId == fb_user_id)
                {
                    Valid = true;
                }
                else
                {
                    ErrMsg = "Call to Facebook returned a user id that does not match the credentials provided.";
                }
            }
            catch (WebException ex)
            {
                // Tries to take the error type, code and message from the JSON error body. If
                // there is no response body, or it cannot be parsed, the exception message is used
                // instead.
                string description = null;
                try
                {
                    string response = null;
                    using (Stream stream = ex.Response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            response = reader.ReadToEnd();
                        }
                    }
                    JsonDictionary dict = JsonNode.Load(response) as JsonDictionary;

                    var error = dict.GetChild("error") as IJsonDictionary;
                    string message = null;
                    string type = null;
                    string code = null;
                    if (error.ContainsKey("message")) message = error.GetChild("message").ToString(); 
                    if (error.ContainsKey("type")) type = error.GetChild("type").ToString();
                    if (error.ContainsKey("code")) code = error.GetChild("code").ToString();
                    Log.LogErr(string.Format("Call to Facebook resulted in an error: type=\"{0}\", code=\"{1}\", message=\"{2}\"", type == null ? "null" : type, code == null ? "null" : code, message == null ? "null" : message));

                    description = message == null ? "unknown" : message;
                    
                }
                catch (Exception)
                {
                    description = ex.Message;
                }

                ErrMsg = string.Format("Call to Facebook resulted in an exception: {0}", description);
                Log.LogErr(ErrMsg);
            }
            catch (Exception ex)
            {
                ErrMsg = String.Format("Call to Facebook resulted in an exception: {0}", ex.Message);
                Log.LogErr(ErrMsg);
            }
            finally
            {
                // Always signalled, even on failure, so Validate never waits past the call's own
                // end.
                WaitEvent.Set();
            }
        }
    }
}
