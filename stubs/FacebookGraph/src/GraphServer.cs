// Stand-in for the Facebook Graph API (graph.facebook.com): answers GET /me?access_token=... on
// 127.0.0.1 from a table of access tokens and the user ids they belong to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace FacebookGraph
{
    public class GraphServer : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly IDictionary<string, string> m_users;

        /// <summary>Listens on prefix (e.g. http://127.0.0.1:8091/); users maps access token to user id.</summary>
        public GraphServer(string prefix, IDictionary<string, string> users)
        {
            m_users = users;
            m_listener.Prefixes.Add(prefix);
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
                string token = ctx.Request.QueryString["access_token"];
                string id;
                string body;
                if (ctx.Request.Url.AbsolutePath.TrimEnd('/') == "/me" && token != null && m_users.TryGetValue(token, out id))
                {
                    // Only the id comes back here, while the Graph API's /me also returns the
                    // user's name by default.
                    body = "{\"id\":\"" + id + "\"}";
                }
                else
                {
                    ctx.Response.StatusCode = 400;
                    body = "{\"error\":{\"message\":\"Invalid OAuth access token.\",\"type\":\"OAuthException\",\"code\":190}}";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        /// <summary>FacebookGraph.exe prefix tokens-file: each line of the file is "access_token=user id".</summary>
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: FacebookGraph.exe http://127.0.0.1:8091/ tokens.txt");
                return;
            }
            Dictionary<string, string> users = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(args[1]))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    users[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            using (new GraphServer(args[0], users))
            {
                Console.WriteLine("Graph stand-in on {0} ({1} tokens); Ctrl+C ends it.", args[0], users.Count);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
