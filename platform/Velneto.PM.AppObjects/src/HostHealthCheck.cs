using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;

namespace Velneto.PM.AppObjects
{
    /// <summary>
    /// A PingClass for network checks whose paths are URLs, UNC/file paths or host names: ping
    /// reaches every path's host, TestConnection fetches each URL (a response below 400 passes)
    /// or finds each file path.
    /// </summary>
    public class HostHealthCheck : INetWorkHCCommunication
    {
        private const int TimeoutMs = 5000;

        public bool ping(string[] pathsToCheck)
        {
            foreach (string path in pathsToCheck)
            {
                string host = HostOf(path);
                if (host.Length == 0)
                    continue;
                using (Ping p = new Ping())
                {
                    if (p.Send(host, TimeoutMs).Status != IPStatus.Success)
                        return false;
                }
            }
            return true;
        }

        public bool TestConnection(string[] pathsToCheck)
        {
            foreach (string path in pathsToCheck)
            {
                Uri uri;
                if (Uri.TryCreate(path, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    if (!UrlResponds(path))
                        return false;
                }
                else if ((path.Contains("\\") || path.Contains("/")) && !File.Exists(path) && !Directory.Exists(path))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>True when the URL answers with a status below 400.</summary>
        public static bool UrlResponds(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = TimeoutMs;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    return (int)response.StatusCode < 400;
            }
            catch (WebException)
            {
                return false;
            }
        }

        private static string HostOf(string path)
        {
            Uri uri;
            if (Uri.TryCreate(path, UriKind.Absolute, out uri))
                return uri.Host;
            if (path.StartsWith("\\\\"))
                return path.Substring(2).Split('\\')[0];
            return path.Contains("/") || path.Contains("\\") ? "" : path;
        }
    }
}
