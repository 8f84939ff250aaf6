/*
==========
This file contains the code necessary to inspect the messages 
coming into and out of the Cumulus web services.  Class instantiation
occurs automatically (you'll see the ServiceBehavior/CumulusMessageInspectorBehavior referenced in
a service.config file) and message inspection occurs automatically also. */

using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Security.Authentication;
using RpLinq2SqlAspxAuth;

namespace TorvaDor
{
    /// <summary>
    /// Attaching this to an endpoint adds a new inspector on both the client and the dispatch side.
    /// Those instances hold no state of their own; credentials and the insecure flag are static.
    /// </summary>
    public class CumulusMessageInspectorBehavior : IEndpointBehavior
    {
        #region IEndpointBehavior Members

        public void AddBindingParameters(ServiceEndpoint serviceEndpoint, BindingParameterCollection bindingParameters)
        {
        }
        public void ApplyClientBehavior(ServiceEndpoint serviceEndpoint, ClientRuntime behavior)
        {
            behavior.MessageInspectors.Add(new CumulusMessageInspector());
        }

        public void ApplyDispatchBehavior(ServiceEndpoint serviceEndpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new CumulusMessageInspector());
            foreach (DispatchOperation operation in endpointDispatcher.DispatchRuntime.Operations)
                operation.Invoker = new RefusedRequestInvoker(operation.Invoker);
        }

        public void Validate(ServiceEndpoint serviceEndpoint)
        {
        }

        #endregion
    }
}
