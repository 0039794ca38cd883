/*
 * Adds CORS handling to a WCF WebHttpBinding endpoint. The behavior installs a message inspector
 * and wraps the endpoint's unhandled-operation invoker. On receive, the inspector marks OPTIONS
 * requests by adding a PreflightDetected extension, holding the requested headers, to the current
 * OperationContext, and returns the Origin header as correlation state. The invoker sees that
 * marker and answers with an empty 200 reply. Before any reply goes out, the inspector sets
 * Allow-Origin from the correlation state and, for preflights, the allowed methods and headers.
 * The element class lets configuration create the behavior.
 */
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
        /// The getter turns null, which means the request had no Access-Control-Request-Headers
        /// header, into an empty string, so callers can test Length without a null check.
        /// </summary>
        private string _requestedHeaders;

        public PreflightDetected(string requestedHeaders)
        {
            RequestedHeaders = requestedHeaders;
        }
        public string RequestedHeaders
        {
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
        /// IExtension requires Attach and Detach, but this extension only carries a string, so
        /// there is nothing to set up or tear down.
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

    public class CorsSupportBehavior : IEndpointBehavior
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        /// <summary>
        /// The previous invoker is read before it is replaced, so CustomOperationInvoker can still
        /// pass every non-preflight unmatched request to it.
        /// </summary>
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
        /// <summary>
        /// An exception thrown here fails the opening of the service host, so any binding other
        /// than WebHttpBinding is rejected up front.
        /// </summary>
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
    /// Marks OPTIONS preflight requests (PreflightDetected) and adds the CORS headers to every
    /// reply, so the browser add-ins may call the service from their pages.
    /// </summary>
    public class CorsMessageInspector : IDispatchMessageInspector
    {
        public object AfterReceiveRequest(ref System.ServiceModel.Channels.Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            object property;
            // Without an HTTP request property nothing is marked and the correlation state is
            // null, so BeforeSendReply falls back to "*".
            if (!request.Properties.TryGetValue(System.ServiceModel.Channels.HttpRequestMessageProperty.Name, out property))
            {
                return null;
            }

            var httpRequest = (System.ServiceModel.Channels.HttpRequestMessageProperty)property;
            if (string.Equals(httpRequest.Method, "OPTIONS", StringComparison.OrdinalIgnoreCase))
            {
                // OperationContext.Current belongs to this request only, so the marker is seen by
                // this request's invoker and reply and by no other request.
                OperationContext.Current.Extensions.Add(new PreflightDetected(httpRequest.Headers["Access-Control-Request-Headers"]));
            }
            // WCF hands this return value to BeforeSendReply for the same request; it is null when
            // the request has no Origin header.
            return httpRequest.Headers["Origin"];
        }

        public void BeforeSendReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {
            System.ServiceModel.Channels.HttpResponseMessageProperty httpResponse;
            object property;
            // Reusing an existing response property keeps the status and headers already set, such
            // as the 200 from a preflight reply; otherwise a new property is added so the headers
            // have somewhere to go.
            if (reply.Properties.TryGetValue(System.ServiceModel.Channels.HttpResponseMessageProperty.Name, out property))
            {
                httpResponse = (System.ServiceModel.Channels.HttpResponseMessageProperty)property;
            }
            else
            {
                httpResponse = new System.ServiceModel.Channels.HttpResponseMessageProperty();
                reply.Properties.Add(System.ServiceModel.Channels.HttpResponseMessageProperty.Name, httpResponse);
            }

            // A request's Origin value is echoed back as it stands; a request without Origin, or
            // one not received over HTTP, gets "*".
            httpResponse.Headers.Set("Access-Control-Allow-Origin", correlationState as string ?? "*");
            var preflight = OperationContext.Current?.Extensions.Find<PreflightDetected>();
            if (preflight != null)
            {
                httpResponse.Headers.Set("Access-Control-Allow-Methods", "GET, POST, OPTIONS");
                // The header list is echoed only when the client asked for some; an empty string
                // leaves Allow-Headers unset.
                if (preflight.RequestedHeaders.Length > 0)
                {
                    httpResponse.Headers.Set("Access-Control-Allow-Headers", preflight.RequestedHeaders);
                }
            }
        }
    }

    /// <summary>
    /// Answers OPTIONS preflight requests (which match no operation) with an empty reply and hands
    /// every other unmatched request to the default invoker.
    /// </summary>
    public class CustomOperationInvoker : IOperationInvoker
    {
        private readonly IOperationInvoker _innerInvoker;

        public CustomOperationInvoker(IOperationInvoker innerInvoker)
        {
            _innerInvoker = innerInvoker;
        }

        public bool IsSynchronous => _innerInvoker.IsSynchronous;

        public object[] AllocateInputs() => _innerInvoker.AllocateInputs();

        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            // The marker exists only when the inspector saw an OPTIONS method, so every other
            // unmatched request reaches the default invoker unchanged.
            if (OperationContext.Current?.Extensions.Find<PreflightDetected>() == null)
            {
                return _innerInvoker.Invoke(instance, inputs, out outputs);
            }

            // The reply has no outputs, no envelope (MessageVersion.None), action "*" and status
            // 200; BeforeSendReply then finds this response property and adds the CORS headers to
            // it.
            outputs = new object[0];
            var reply = System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.Channels.MessageVersion.None, "*");
            reply.Properties.Add(System.ServiceModel.Channels.HttpResponseMessageProperty.Name,
                new System.ServiceModel.Channels.HttpResponseMessageProperty { StatusCode = System.Net.HttpStatusCode.OK });
            return reply;
        }

        /// <summary>
        /// The asynchronous path forwards straight to the inner invoker; only Invoke checks for the
        /// preflight marker.
        /// </summary>
        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
            => _innerInvoker.InvokeBegin(instance, inputs, callback, state);

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
            => _innerInvoker.InvokeEnd(instance, out outputs, result);
    }

    /// <summary>
    /// BehaviorType and CreateBehavior let a behavior extension entry in configuration attach
    /// CorsSupportBehavior to endpoints.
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
