using System;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;

namespace TorvaDor
{
    /// <summary>
    /// Keeps a request that the inspector refused from reaching its operation. WCF on Windows
    /// fails on the closed request message and never calls the operation; Mono's dispatcher
    /// calls it anyway, so the inspector marks the refused request and this invoker answers it
    /// without running the operation (the inspector's reply still carries the refusal).
    /// </summary>
    class RefusedRequestInvoker : IOperationInvoker
    {
        private readonly IOperationInvoker m_inner;

        public RefusedRequestInvoker(IOperationInvoker inner)
        {
            m_inner = inner;
        }

        /// <summary>Marks the current request as refused.</summary>
        public static void Refuse()
        {
            OperationContext.Current.Extensions.Add(new Refused());
        }

        private static bool IsRefused
        {
            get { return OperationContext.Current != null && OperationContext.Current.Extensions.Find<Refused>() != null; }
        }

        public object[] AllocateInputs()
        {
            return m_inner.AllocateInputs();
        }

        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            if (IsRefused)
            {
                outputs = new object[0];
                return null;
            }
            return m_inner.Invoke(instance, inputs, out outputs);
        }

        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            return m_inner.InvokeBegin(instance, inputs, callback, state);
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            return m_inner.InvokeEnd(instance, out outputs, result);
        }

        public bool IsSynchronous
        {
            get { return m_inner.IsSynchronous; }
        }

        private class Refused : IExtension<OperationContext>
        {
            public void Attach(OperationContext owner) { }
            public void Detach(OperationContext owner) { }
        }
    }
}
