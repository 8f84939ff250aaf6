// Stand-in for the hub server of the hub-and-spoke network: it knows the stores it was given
// and answers GET /retailers/{retailer}/stores/{store}/address on 127.0.0.1 with the store's
// address lines (404 for a store it does not know).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace HubServer
{
    public class HubServer : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly Dictionary<string, string[]> m_stores;
        public readonly string BaseUrl;

        /// <summary>stores: "retailer/store" to the store's address lines.</summary>
        public HubServer(Dictionary<string, string[]> stores)
        {
            m_stores = stores;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_listener.Prefixes.Add(BaseUrl + "/");
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_listener.GetContext(); }
                catch (Exception) { return; }
                string[] parts = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
                string[] lines;
                if (parts.Length == 5 && parts[0] == "retailers" && parts[2] == "stores" && parts[4] == "address" &&
                    m_stores.TryGetValue(parts[1] + "/" + parts[3], out lines))
                {
                    byte[] body = Encoding.UTF8.GetBytes(string.Join("\n", lines));
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    ctx.Response.StatusCode = 404;
                }
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
