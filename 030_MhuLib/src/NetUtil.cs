using System;
using System.Net.NetworkInformation;


namespace MhuLib
{
    /// <summary>
    /// Small ping helper used before writing results back to the originating host.
    /// </summary>
    public class NetUtil
    {
        public NetUtil()
        {
        }

        public static bool Ping(string hostName)
        {
            bool rc = false;

            try
            {
                Ping pingSender = new Ping();
                PingOptions options = new PingOptions();

                // With DontFragment set, the 32-byte payload must pass unfragmented or the reply
                // is not Success.
                options.DontFragment = true;

                string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
                // Milliseconds per echo; any status but Success, timeout included, gives false.
                int timeout = 500;
                PingReply reply = pingSender.Send(hostName, timeout, buffer, options);
                if (reply.Status == IPStatus.Success)
                {
                    rc = true;
                }
            }
            catch (Exception)
            {
                #region Docs
                /* Docs: we swallow the ping exception because, if the host is pingable we 
                 * will move on, if not, we try again in X amount of time. */
                #endregion Docs
            }

            return rc;
        }
    }// -- end class NetUtil
}// -- end namespace
