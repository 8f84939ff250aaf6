using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Threading;
using RESTUploadService;
using RpBiometricIDServiceImpl;
using RpUploadServiceImplRef.Types;
using TorvaDor;
using Velneto.RetailPlatform.Config;

namespace WebServicesHost
{
    /// <summary>
    /// Opens the REST upload service (018) and the biometric ID service (004) under one base
    /// address, each endpoint behind the TorvaDor gate (025).
    /// </summary>
    public static class ServiceHosts
    {
        public static ServiceHostBase[] Open(string baseAddress)
        {
            WebServiceHost rest = new WebServiceHost(typeof(RESTUploadServiceClass), new Uri(baseAddress + "RESTUploadService/"));
            WebHttpBinding webBinding = new WebHttpBinding { MaxReceivedMessageSize = 64 * 1024 * 1024 };
            rest.AddServiceEndpoint(typeof(IRESTUploadService), webBinding, "").Behaviors.Add(new CumulusMessageInspectorBehavior());
            rest.Description.Behaviors.Add(new WebFaultErrorHandler());
            rest.Open();

            ServiceHost bio = new ServiceHost(typeof(BiometricIDServiceImpl), new Uri(baseAddress + "BiometricIDService"));
            BasicHttpBinding soapBinding = new BasicHttpBinding { MaxReceivedMessageSize = 16 * 1024 * 1024 };
            bio.AddServiceEndpoint(typeof(IBiometricIDServiceImpl), soapBinding, "").Behaviors.Add(new CumulusMessageInspectorBehavior());
            bio.Open();
            return new ServiceHostBase[] { rest, bio };
        }

        /// <summary>
        /// WebServicesHost.exe: reads the settings beside it (WebServicesHost.exe.config and
        /// Config/), starts the upload service stand-in at UploadServiceImplAddress and opens the
        /// services at ServiceBaseAddress until it is stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            string storage = Path.Combine(ConfigSetManager.SystemBase, "Uploads");
            using (new UploadServiceImplServer(ConfigurationManager.AppSettings["UploadServiceImplAddress"], storage))
            {
                ServiceHostBase[] hosts = Open(ConfigurationManager.AppSettings["ServiceBaseAddress"]);
                foreach (ServiceHostBase host in hosts)
                    foreach (ServiceEndpoint ep in host.Description.Endpoints)
                        Console.WriteLine("{0} at {1}", host.Description.Name, ep.Address.Uri);
                Console.WriteLine("Ctrl+C ends the host.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
