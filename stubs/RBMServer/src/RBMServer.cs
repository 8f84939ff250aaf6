// Stand-in for the remote-management (RBM/Catapult) licence server on 127.0.0.1. GET /catapult
// answers TEST_CONNECTION with 0, PRELICENSE with 0 and the store's banner, store id and device
// type for a kiosk (K-number and country) that it knows, else 5; it always refuses LICENSE and
// DEACTIVATE (6). POST /autolicense records the auto-licence reports.
// Run: RBMServer.exe <port> <stores file: lines knumber,country,banner,store,device>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace RBMServer
{
    public class RBMServer : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly Dictionary<string, string[]> m_stores;
        public readonly List<string> Requests = new List<string>();
        public readonly List<string> Reports = new List<string>();
        private static bool s_print;

        /// <summary>stores: "knumber,country" to banner, store id and device type.</summary>
        public RBMServer(int port, Dictionary<string, string[]> stores)
        {
            m_stores = stores;
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            Dictionary<string, string[]> stores = new Dictionary<string, string[]>();
            foreach (string line in File.ReadAllLines(args[1]))
            {
                string[] f = line.Split(',');
                if (f.Length == 5)
                    stores[f[0] + "," + f[1]] = new[] { f[2], f[3], f[4] };
            }
            s_print = true;
            new RBMServer(int.Parse(args[0]), stores);
            Console.WriteLine("RBM licence server stand-in on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_listener.GetContext(); }
                catch (Exception) { return; }
                string answer = "";
                if (ctx.Request.Url.AbsolutePath == "/catapult")
                {
                    string cmd = ctx.Request.QueryString["cmd"];
                    string kiosk = ctx.Request.QueryString["knumber"] + "," + ctx.Request.QueryString["country"];
                    lock (Requests)
                        Requests.Add(cmd + " " + kiosk);
                    string[] store;
                    if (cmd == "TEST_CONNECTION")
                        answer = "result=0";
                    else if (cmd == "PRELICENSE" && m_stores.TryGetValue(kiosk, out store))
                        answer = "result=0\nbanner=" + store[0] + "\nstore=" + store[1] + "\ndevice=" + store[2];
                    else if (cmd == "PRELICENSE")
                        answer = "result=5";
                    else
                        answer = "result=6";
                    if (s_print)
                        Console.WriteLine(cmd + " " + kiosk + " -> " + answer.Split('\n')[0]);
                }
                else if (ctx.Request.Url.AbsolutePath == "/autolicense" && ctx.Request.HttpMethod == "POST")
                {
                    using (StreamReader reader = new StreamReader(ctx.Request.InputStream))
                    {
                        string report = reader.ReadToEnd();
                        lock (Reports)
                            Reports.Add(report);
                        if (s_print)
                            Console.WriteLine("auto-licence report: " + report);
                    }
                }
                else
                {
                    ctx.Response.StatusCode = 404;
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
