#pragma warning disable 1591
#region Designer generated code
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using grpc = global::Grpc.Core;

namespace Prilalio.Appsettings.V1Alpha2
{
    /// <summary>gRPC definitions for AppsettingsService</summary>
    public static class AppsettingsService
    {
        /// <summary>Service descriptor</summary>
        public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
        {
            // The service is taken by index 0, which relies on this being the first, and only,
            // service declared in the descriptor's file.
            get { return AppsettingsServiceReflection.Descriptor.Services[0]; }
        }

        /// <summary>Client for AppsettingsService</summary>
        public class AppsettingsServiceClient : grpc::ClientBase<AppsettingsServiceClient>
        {
            /// <summary>Creates a new client for AppsettingsService</summary>
            /// <param name="channel">The channel to use to make remote calls.</param>
            public AppsettingsServiceClient(grpc::Channel channel) : base(channel)
            {
            }
            /// <summary>Creates a new client for AppsettingsService that uses a custom <c>CallInvoker</c>.</summary>
            /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
            public AppsettingsServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
            {
            }
            /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
            protected AppsettingsServiceClient() : base()
            {
            }
            /// <summary>Protected constructor to allow creation of configured clients.</summary>
            /// <param name="configuration">The client configuration.</param>
            protected AppsettingsServiceClient(ClientBaseConfiguration configuration) : base(configuration)
            {
            }
            
            /// <summary>
            /// Returns the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
            /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
            /// <param name="cancellationToken">An optional token for canceling the call.</param>
            /// <returns>The response received from the server.</returns>
            public virtual Settings GetSettings(GetSettingsRequest request, grpc::Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The headers, deadline and token are packed into CallOptions, and the call is
                // forwarded to the overload that invokes it.
                return GetSettings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            /// <summary>
            /// Returns the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="options">The options for the call.</param>
            /// <returns>The response received from the server.</returns>
            public virtual Settings GetSettings(GetSettingsRequest request, grpc::CallOptions options)
            {
                // The null host argument leaves the target host as configured on the channel.
                return CallInvoker.BlockingUnaryCall(__Method_GetSettings, null, options, request);
            }
            /// <summary>
            /// Returns the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
            /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
            /// <param name="cancellationToken">An optional token for canceling the call.</param>
            /// <returns>The call object.</returns>
            public virtual grpc::AsyncUnaryCall<Settings> GetSettingsAsync(GetSettingsRequest request, grpc::Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                // This forwards to the CallOptions overload, so both forms share one invocation
                // path.
                return GetSettingsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            /// <summary>
            /// Returns the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="options">The options for the call.</param>
            /// <returns>The call object.</returns>
            public virtual grpc::AsyncUnaryCall<Settings> GetSettingsAsync(GetSettingsRequest request, grpc::CallOptions options)
            {
                // The call object is returned before completion; awaiting it yields the response
                // or throws RpcException.
                return CallInvoker.AsyncUnaryCall(__Method_GetSettings, null, options, request);
            }
            /// <summary>
            /// Updates the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
            /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
            /// <param name="cancellationToken">An optional token for canceling the call.</param>
            /// <returns>The response received from the server.</returns>
            public virtual Settings UpdateSettings(UpdateSettingsRequest request, grpc::Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                // This forwards to the CallOptions overload, like GetSettings does.
                return UpdateSettings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            /// <summary>
            /// Updates the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="options">The options for the call.</param>
            /// <returns>The response received from the server.</returns>
            public virtual Settings UpdateSettings(UpdateSettingsRequest request, grpc::CallOptions options)
            {
                // This blocks the calling thread until the server replies or the deadline passes.
                return CallInvoker.BlockingUnaryCall(__Method_UpdateSettings, null, options, request);
            }
            /// <summary>
            /// Updates the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
            /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
            /// <param name="cancellationToken">An optional token for canceling the call.</param>
            /// <returns>The call object.</returns>
            public virtual grpc::AsyncUnaryCall<Settings> UpdateSettingsAsync(UpdateSettingsRequest request, grpc::Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The async form shares its option handling with the blocking form.
                return UpdateSettingsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            /// <summary>
            /// Updates the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="options">The options for the call.</param>
            /// <returns>The call object.</returns>
            public virtual grpc::AsyncUnaryCall<Settings> UpdateSettingsAsync(UpdateSettingsRequest request, grpc::CallOptions options)
            {
                // Disposing the returned call object before it completes cancels the RPC.
                return CallInvoker.AsyncUnaryCall(__Method_UpdateSettings, null, options, request);
            }
            /// <summary>
            /// Deletes the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
            /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
            /// <param name="cancellationToken">An optional token for canceling the call.</param>
            /// <returns>The response received from the server.</returns>
            public virtual global::Google.Protobuf.WellKnownTypes.Empty DeleteSettings(DeleteSettingsRequest request, grpc::Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The response is Empty; success means only that no exception was thrown.
                return DeleteSettings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            /// <summary>
            /// Deletes the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="options">The options for the call.</param>
            /// <returns>The response received from the server.</returns>
            public virtual global::Google.Protobuf.WellKnownTypes.Empty DeleteSettings(DeleteSettingsRequest request, grpc::CallOptions options)
            {
                // The blocking call throws RpcException with the server's status on failure.
                return CallInvoker.BlockingUnaryCall(__Method_DeleteSettings, null, options, request);
            }
            /// <summary>
            /// Deletes the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
            /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
            /// <param name="cancellationToken">An optional token for canceling the call.</param>
            /// <returns>The call object.</returns>
            public virtual grpc::AsyncUnaryCall<global::Google.Protobuf.WellKnownTypes.Empty> DeleteSettingsAsync(DeleteSettingsRequest request, grpc::Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                // This forwards to the CallOptions overload.
                return DeleteSettingsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
            }
            /// <summary>
            /// Deletes the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request to send to the server.</param>
            /// <param name="options">The options for the call.</param>
            /// <returns>The call object.</returns>
            public virtual grpc::AsyncUnaryCall<global::Google.Protobuf.WellKnownTypes.Empty> DeleteSettingsAsync(DeleteSettingsRequest request, grpc::CallOptions options)
            {
                // This uses the same method descriptor as the blocking delete call.
                return CallInvoker.AsyncUnaryCall(__Method_DeleteSettings, null, options, request);
            }
            /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
            protected override AppsettingsServiceClient NewInstance(ClientBaseConfiguration configuration)
            {
                // Used by WithHost and similar helpers on the base client to clone a client with
                // changed configuration.
                return new AppsettingsServiceClient(configuration);
            }
        }
        /// <summary>Base class for server-side implementations of AppsettingsService</summary>
        [grpc::BindServiceMethod(typeof(AppsettingsService), "BindService")]
        public abstract class AppsettingsServiceBase
        {
            /// <summary>
            /// Returns the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request received from the client.</param>
            /// <param name="context">The context of the server-side call handler being invoked.</param>
            /// <returns>The response to send back to the client (wrapped by a task).</returns>
            public virtual Task<Settings> GetSettings(GetSettingsRequest request, grpc::ServerCallContext context)
            {
                // Throwing RpcException makes gRPC send the Unimplemented status to the client
                // instead of an internal error.
                throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
            }

            /// <summary>
            /// Updates the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request received from the client.</param>
            /// <param name="context">The context of the server-side call handler being invoked.</param>
            /// <returns>The response to send back to the client (wrapped by a task).</returns>
            public virtual Task<Settings> UpdateSettings(UpdateSettingsRequest request, grpc::ServerCallContext context)
            {
                // Subclasses override only the methods they serve; the rest keep this
                // Unimplemented response.
                throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
            }

            /// <summary>
            /// Deletes the application settings for the provided application.
            /// </summary>
            /// <param name="request">The request received from the client.</param>
            /// <param name="context">The context of the server-side call handler being invoked.</param>
            /// <returns>The response to send back to the client (wrapped by a task).</returns>
            public virtual Task<global::Google.Protobuf.WellKnownTypes.Empty> DeleteSettings(DeleteSettingsRequest request, grpc::ServerCallContext context)
            {
                // The message is empty, so clients see only the status code.
                throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
            }

        }

        /// <summary>Creates service definition that can be registered with a server</summary>
        /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
        public static grpc::ServerServiceDefinition BindService(AppsettingsServiceBase serviceImpl)
        {
          // Each handler is bound to its method descriptor here; a server that does not override a
          // method still answers it, with Unimplemented.
          return grpc::ServerServiceDefinition.CreateBuilder()
              .AddMethod(__Method_GetSettings, serviceImpl.GetSettings)
              .AddMethod(__Method_UpdateSettings, serviceImpl.UpdateSettings)
              .AddMethod(__Method_DeleteSettings, serviceImpl.DeleteSettings).Build();
        }

        /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
        /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
        /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
        /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
        public static void BindService(grpc::ServiceBinderBase serviceBinder, AppsettingsServiceBase serviceImpl)
        {
          // A null implementation registers the methods with no handlers, which lets a binder
          // collect method metadata without a live service.
          serviceBinder.AddMethod(__Method_GetSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<GetSettingsRequest, Settings>(serviceImpl.GetSettings));
          // The explicit delegate type is needed because the method group alone would not convert
          // to the binder's handler parameter.
          serviceBinder.AddMethod(__Method_UpdateSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<UpdateSettingsRequest, Settings>(serviceImpl.UpdateSettings));
          // The three registrations must be kept in line with the method descriptors declared
          // below.
          serviceBinder.AddMethod(__Method_DeleteSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<DeleteSettingsRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.DeleteSettings));
        }
        
        /// <summary>
        /// The fully qualified name is part of every method path on the wire; changing it breaks
        /// compatibility with servers and clients that use the old name.
        /// </summary>
        private static readonly string __ServiceName = "prilalio.appsettings.v1alpha2.AppsettingsService";
        
        /// <summary>
        /// Marshallers turn messages into bytes and back; parsing invalid bytes throws, which gRPC
        /// reports as a failed call.
        /// </summary>
        private static readonly grpc::Marshaller<GetSettingsRequest> __Marshaller_prilalio_appsettings_v1alpha2_GetSettingsRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), GetSettingsRequest.Parser.ParseFrom);
        private static readonly grpc::Marshaller<Settings> __Marshaller_prilalio_appsettings_v1alpha2_Settings = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), Settings.Parser.ParseFrom);
        private static readonly grpc::Marshaller<UpdateSettingsRequest> __Marshaller_prilalio_appsettings_v1alpha2_UpdateSettingsRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), UpdateSettingsRequest.Parser.ParseFrom);
        private static readonly grpc::Marshaller<DeleteSettingsRequest> __Marshaller_prilalio_appsettings_v1alpha2_DeleteSettingsRequest = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), DeleteSettingsRequest.Parser.ParseFrom);
        /// <summary>
        /// Empty uses the shared well-known type, so its wire form matches any other service that
        /// returns Empty.
        /// </summary>
        private static readonly grpc::Marshaller<global::Google.Protobuf.WellKnownTypes.Empty> __Marshaller_google_protobuf_Empty = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::Google.Protobuf.WellKnownTypes.Empty.Parser.ParseFrom);
        
        /// <summary>
        /// The method name and type must match the server's registration exactly, or calls fail as
        /// unimplemented.
        /// </summary>
        private static readonly grpc::Method<GetSettingsRequest, Settings> __Method_GetSettings = new grpc::Method<GetSettingsRequest, Settings>(
            grpc::MethodType.Unary,
            __ServiceName,
            "GetSettings",
            __Marshaller_prilalio_appsettings_v1alpha2_GetSettingsRequest,
            __Marshaller_prilalio_appsettings_v1alpha2_Settings);
        /// <summary>
        /// UpdateSettings reuses the Settings marshaller for its response, the same as GetSettings.
        /// </summary>
        private static readonly grpc::Method<UpdateSettingsRequest, Settings> __Method_UpdateSettings = new grpc::Method<UpdateSettingsRequest, Settings>(
            grpc::MethodType.Unary,
            __ServiceName,
            "UpdateSettings",
            __Marshaller_prilalio_appsettings_v1alpha2_UpdateSettingsRequest,
            __Marshaller_prilalio_appsettings_v1alpha2_Settings);
        /// <summary>
        /// DeleteSettings pairs its request marshaller with the shared Empty marshaller for the
        /// response.
        /// </summary>
        private static readonly grpc::Method<DeleteSettingsRequest, global::Google.Protobuf.WellKnownTypes.Empty> __Method_DeleteSettings = new grpc::Method<DeleteSettingsRequest, global::Google.Protobuf.WellKnownTypes.Empty>(
            grpc::MethodType.Unary,
            __ServiceName,
            "DeleteSettings",
            __Marshaller_prilalio_appsettings_v1alpha2_DeleteSettingsRequest,
            __Marshaller_google_protobuf_Empty);
    }
}
#endregion
