using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace RESTUploadService
{
    /// <summary>
    /// Mono's System.ServiceModel.Web has no WebFaultException&lt;T&gt; (the service failed to load
    /// with a TypeLoadException there); this one, in the service's own namespace, takes its place:
    /// a fault carrying the HTTP status of the reply.
    /// </summary>
    public class WebFaultException<T> : FaultException<T>
    {
        public WebFaultException(T detail, HttpStatusCode statusCode)
            : base(detail)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
    }

    /// <summary>
    /// Sends a WebFaultException&lt;UploadServiceResponse&gt; as WCF does on Windows: its status
    /// code, with the detail as the XML body; any other error as an empty 500 reply (Mono's own
    /// fault reply for a web endpoint throws and ends the process).
    /// </summary>
    public class WebFaultErrorHandler : IErrorHandler, IServiceBehavior
    {
        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            WebFaultException<UploadServiceResponse> web = error as WebFaultException<UploadServiceResponse>;
            HttpResponseMessageProperty http = new HttpResponseMessageProperty();
            if (web == null)
            {
                fault = Message.CreateMessage(version, (string)null);
                http.StatusCode = HttpStatusCode.InternalServerError;
                http.SuppressEntityBody = true;
            }
            else
            {
                fault = Message.CreateMessage(version, null, web.Detail, new DataContractSerializer(typeof(UploadServiceResponse)));
                fault.Properties[WebBodyFormatMessageProperty.Name] = new WebBodyFormatMessageProperty(WebContentFormat.Xml);
                http.StatusCode = web.StatusCode;
                http.Headers[HttpResponseHeader.ContentType] = "application/xml; charset=utf-8";
            }
            fault.Properties[HttpResponseMessageProperty.Name] = http;
        }

        public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            foreach (ChannelDispatcherBase dispatcher in host.ChannelDispatchers)
                ((ChannelDispatcher)dispatcher).ErrorHandlers.Add(this);
        }

        public void Validate(ServiceDescription description, ServiceHostBase host)
        {
        }
    }
}
