using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Ixrarel.Windows.Common.SpellerServer
{
    /// <summary>
    /// Extension container used to pass the preflight information to 
    /// operation handler services on OPTIONS
    /// </summary>
    public class PreflightDetected : IExtension<OperationContext>
    {
        /// <summary>
        /// Carries the requested headers of an OPTIONS preflight through the operation context; it
        /// holds data only.
        /// </summary>
        private string _requestedHeaders;

        public PreflightDetected(string requestedHeaders)
        {
            RequestedHeaders = requestedHeaders;
        }
        public string RequestedHeaders
        {
            // Never returns null, so readers can use the value without a null check.
            get
            {
                return _requestedHeaders ?? string.Empty;
            }
            set
            {
                _requestedHeaders = value;
            }
        }
        /// <summary>
        /// No setup is needed on attach or detach because the extension only stores a value.
        /// </summary>
        public void Attach(OperationContext owner)
        {
            //no op
        }
        public void Detach(OperationContext owner)
        {
            //no op
        }
    }

    /// <summary>
    /// Endpoint behavior that adds CORS handling to a web endpoint; Validate rejects any binding
    /// other than WebHttpBinding when the service opens.
    /// </summary>
    public class CorsSupportBehavior : IEndpointBehavior
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            //Attach the MessageInspector that does all the Cors+Preflight Stuff
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(
                new CorsMessageInspector());

            //Here we use our own OperationInvoker to handle the OPTIONS requests
            IOperationInvoker defaultInvoker =
                endpointDispatcher.DispatchRuntime.UnhandledDispatchOperation.Invoker;
            endpointDispatcher.DispatchRuntime.UnhandledDispatchOperation.Invoker =
                new CustomOperationInvoker(defaultInvoker);
        }
        public void Validate(ServiceEndpoint endpoint)
        {
            if (!(endpoint.Binding is WebHttpBinding))
            {
                throw new InvalidOperationException(
                    "The CorsSupport behavior can only be used in WebHttpBinding endpoints");
            }
        }
    }
    /// <summary>
    /// Lets the behavior be declared as a behavior extension in WCF configuration.
    /// </summary>
    public class CorsSupportBehaviorElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(CorsSupportBehavior); }
        }

        protected override object CreateBehavior()
        {
            return new CorsSupportBehavior();
        }
    }
}
