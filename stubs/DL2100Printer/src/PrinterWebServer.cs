// Stand-in for the DL2100 printer's built-in web server (the printer is hardware that can't be
// had here). It serves the status page and the password-protected maintenance page that
// ResetDL2100Printer drives, and takes the reset post:
//   DL2100Printer.exe [address (default 127.0.0.1)] [port (default 80)] [MAC (default 00:11:22:3C:4D:5E)]
// The maintenance page wants user "root" and the last three MAC octets as password.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace DL2100Printer
{
    public static class PrinterWebServer
    {
        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1";
            string port = args.Length > 1 ? args[1] : "80";
            string mac = args.Length > 2 ? args[2] : "00:11:22:3C:4D:5E";
            string password = mac.Substring(9).Replace(":", "");
            string status = "Ready To Print";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://" + address + ":" + port + "/");
            listener.Start();
            Console.WriteLine("DL2100 stand-in on http://{0}:{1}/ (MAC {2})", address, port, mac);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                Console.WriteLine("{0} {1}", request.HttpMethod, request.Url.AbsolutePath);
                string page;
                if (request.Url.AbsolutePath.Equals("/status.htm", StringComparison.OrdinalIgnoreCase))
                {
                    page = "<html><head><title>Velneto DL2100</title></head><body><table><tr>" +
                        "<td class=\"onlineTopic\">MAC Address</td><td class=\"onlineTopic\">" + mac + "</td></tr></table>" +
                        "<div class=\"param3\"><b>Printer Status</b><font>" + status + "</font></div></body></html>";
                }
                else if (request.Url.AbsolutePath.Equals("/initial_head.htm", StringComparison.OrdinalIgnoreCase))
                {
                    string expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("root:" + password));
                    if (request.Headers["Authorization"] != expected)
                    {
                        context.Response.StatusCode = 401;
                        context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"DL2100\"");
                        page = "<html><head><title>Authentication required</title></head><body></body></html>";
                    }
                    else
                    {
                        if (request.HttpMethod == "POST")
                        {
                            string form = new StreamReader(request.InputStream).ReadToEnd();
                            if (form.Contains("WLSINITIAL=WLSRESETPRN"))
                            {
                                Console.WriteLine("Printer reset");
                                status = "Ready To Print";
                            }
                        }
                        page = "<html><head><title></title></head><body><form id=\"form1\" method=\"post\" action=\"/initial_head.htm\">" +
                            "<input name=\"WLSINITIAL\" type=\"hidden\" value=\"\"></form></body></html>";
                    }
                }
                else
                {
                    context.Response.StatusCode = 404;
                    page = "<html><head><title>Not found</title></head></html>";
                }
                byte[] body = Encoding.UTF8.GetBytes(page);
                context.Response.ContentType = "text/html";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
