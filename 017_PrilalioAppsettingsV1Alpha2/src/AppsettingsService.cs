#pragma warning disable 1591
#region Designer generated code
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using grpccore = global::Grpc.Core;
using st = global::System.Threading;

namespace Prilalio.Appsettings.V1Alpha2
{
    /// <summary>Builder for <see cref="AppsettingsServiceClient"/> instances.</summary>
    public sealed class AppsettingsServiceClientBuilder : Google.Api.Gax.Grpc.ClientBuilderBase<AppsettingsServiceClient>
    {
        /// <summary>The settings to use for RPCs, or <c>null</c> for the default settings.</summary>
        public AppsettingsServiceSettings Settings { get; set; }

        /// <summary>Builds the resulting client.</summary>
        public override AppsettingsServiceClient Build()
        {
            // The local exists only to hold the result of BuildImpl; both build paths share the
            // same validation and creation steps.
            AppsettingsServiceClient client = null;
            client = BuildImpl();
            return client;
        }

        /// <summary>Builds the resulting client asynchronously.</summary>
        public override async Task<AppsettingsServiceClient> BuildAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // As in Build, the result is held in a local before being returned to the caller.
            AppsettingsServiceClient client = null;
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, so a caller blocking on this task cannot deadlock it.
            client = await BuildAsyncImpl(cancellationToken).ConfigureAwait(false);
            return client;
        }
        
        private AppsettingsServiceClient BuildImpl()
        {
            // Validate runs before the invoker is made, so a builder with conflicting options
            // fails here without opening a channel.
            Validate();
            // A null Settings is allowed here; the client falls back to the default settings.
            return AppsettingsServiceClient.Create(CreateCallInvoker(), Settings);
        }

        private async Task<AppsettingsServiceClient> BuildAsyncImpl(System.Threading.CancellationToken cancellationToken)
        {
            // This validates the builder before any awaited work, for the same reason as the
            // synchronous path.
            Validate();
            // The invoker is created asynchronously so that obtaining credentials does not block
            // the caller; the token cancels only this creation step, not later RPCs.
            return AppsettingsServiceClient.Create(await CreateCallInvokerAsync(cancellationToken).ConfigureAwait(false), Settings);
        }

        /// <summary>The default AppsettingsService ChannelPool.</summary>
        protected override Google.Api.Gax.Grpc.ChannelPool GetChannelPool() => AppsettingsServiceClient.ChannelPool;

        /// <summary>
        /// Creates a new builder with default settings.
        /// </summary>
        public AppsettingsServiceClientBuilder() : base(AppsettingsServiceClient.ServiceMetadata)
        {
            GrpcAdapter = Google.Api.Gax.Grpc.GrpcCoreAdapter.Instance;
        }
    }
    
    /// <summary>AppsettingsService client wrapper, for convenient use.</summary>
    /// <remarks>
    /// Provides access to the Application Settings API, which allows you to retrieve and update
    /// settings for a given application.
    /// </remarks>
    public abstract class AppsettingsServiceClient
    {
        /// <summary>
        /// Asynchronously creates a <see cref="AppsettingsServiceClient"/>, using the default settings.
        /// </summary>
        /// <param name="cancellationToken">
        /// A <see cref="CancellationToken"/> to use while creating the client.
        /// </param>
        /// <returns>The task representing the created <see cref="AppsettingsServiceClient"/>.</returns>
        public static System.Threading.Tasks.Task<AppsettingsServiceClient> CreateAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) =>
            new AppsettingsServiceClientBuilder().BuildAsync(cancellationToken);

        /// <summary>
        /// Synchronously creates a <see cref="AppsettingsServiceClient"/>, using the default settings.
        /// </summary>
        /// <returns>The created <see cref="AppsettingsServiceClient"/>.</returns>
        public static AppsettingsServiceClient Create() => new AppsettingsServiceClientBuilder().Build();

        /// <summary>
        /// Creates a <see cref="AppsettingsServiceClient"/> which uses the specified call invoker for remote operations.
        /// </summary>
        /// <param name="callInvoker">
        /// The <see cref="grpccore::CallInvoker"/> for remote operations. Must not be null.
        /// </param>
        /// <param name="settings">Optional <see cref="AppsettingsServiceSettings"/>.</param>
        /// <returns>A new <see cref="AppsettingsServiceClient"/> which uses the specified call invoker.</returns>
        internal static AppsettingsServiceClient Create(grpccore::CallInvoker callInvoker, AppsettingsServiceSettings settings = null)
        {
            // This fails fast with an argument exception instead of failing later on the first
            // remote call.
            Google.Api.Gax.GaxPreconditions.CheckNotNull(callInvoker, nameof(callInvoker));
            // The interceptor is optional; with none, the call invoker is used exactly as it was
            // passed in.
            grpccore::Interceptors.Interceptor interceptor = settings?.Interceptor;
            if (interceptor != null)
            {
                // The interceptor wraps the invoker before the gRPC client is made, so every call
                // from this client, including retries made through it, passes through it.
                callInvoker = grpccore::Interceptors.CallInvokerExtensions.Intercept(callInvoker, interceptor);
            }
            // The generated gRPC client holds the possibly wrapped invoker, and the wrapper
            // receives the original settings, which may be null.
            AppsettingsService.AppsettingsServiceClient grpcClient = new AppsettingsService.AppsettingsServiceClient(callInvoker);
            // The settings are passed on unchanged; the implementation's constructor substitutes
            // the defaults for null.
            return new AppsettingsServiceClientImpl(grpcClient, settings);
        }

        /// <summary>Shuts down any channels automatically created by <see cref="Create()"/> and <see cref="CreateAsync(System.Threading.CancellationToken)"/>.</summary>
        /// <remarks>Channels which weren't automatically created are not affected.</remarks>
        /// <returns>A task representing the asynchronous shutdown operation.</returns>
        public static async Task ShutdownDefaultChannelsAsync() => await ChannelPool.ShutdownChannelsAsync().ConfigureAwait(false);

        /// <summary>The underlying gRPC AppsettingsService client</summary>
        public abstract AppsettingsService.AppsettingsServiceClient GrpcClient { get; }

        /// <summary>
        /// Returns the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        /// <returns>The RPC response.</returns>
        public abstract Settings GetSettings(GetSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null);
        /// <summary>
        /// Returns the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        /// <returns>A Task containing the RPC response.</returns>
        public abstract Task<Settings> GetSettingsAsync(GetSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null);
        /// <summary>
        /// Returns the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="cancellationToken">
        /// A <see cref="st::CancellationToken"/> to use for this RPC.
        /// </param>
        /// <returns>A Task containing the RPC response.</returns>
        public virtual Task<Settings> GetSettingsAsync(GetSettingsRequest request, st::CancellationToken cancellationToken) =>
            GetSettingsAsync(request, Google.Api.Gax.Grpc.CallSettings.FromCancellationToken(cancellationToken));

        /// <summary>
        /// Updates the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        /// <returns>The RPC response.</returns>
        public abstract Settings UpdateSettings(UpdateSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null);
        /// <summary>
        /// Updates the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        /// <returns>A Task containing the RPC response.</returns>
        public abstract Task<Settings> UpdateSettingsAsync(UpdateSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null);
        /// <summary>
        /// Updates the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="cancellationToken">
        /// A <see cref="st::CancellationToken"/> to use for this RPC.
        /// </param>
        /// <returns>A Task containing the RPC response.</returns>
        public virtual Task<Settings> UpdateSettingsAsync(UpdateSettingsRequest request, st::CancellationToken cancellationToken) =>
            UpdateSettingsAsync(request, Google.Api.Gax.Grpc.CallSettings.FromCancellationToken(cancellationToken));

        /// <summary>
        /// Deletes the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        public abstract void DeleteSettings(DeleteSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null);
        /// <summary>
        /// Deletes the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        /// <returns>A Task containing the RPC response.</returns>
        public abstract Task DeleteSettingsAsync(DeleteSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null);
        /// <summary>
        /// Deletes the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="cancellationToken">
        /// A <see cref="st::CancellationToken"/> to use for this RPC.
        /// </param>
        /// <returns>A Task containing the RPC response.</returns>
        public virtual Task DeleteSettingsAsync(DeleteSettingsRequest request, st::CancellationToken cancellationToken) =>
            DeleteSettingsAsync(request, Google.Api.Gax.Grpc.CallSettings.FromCancellationToken(cancellationToken));

        /// <summary>The default endpoint for the AppsettingsService service.</summary>
        public static string DefaultEndpoint { get; } = ":443";
        
        /// <summary>The default AppsettingsService scopes.</summary>
        public static System.Collections.Generic.IReadOnlyList<string> DefaultScopes { get; } = new System.Collections.ObjectModel.ReadOnlyCollection<string>(new string[]{
        });

        /// <summary>The service description (endpoint, scopes, transports) the builder and channel pool use.</summary>
        internal static Google.Api.Gax.Grpc.ServiceMetadata ServiceMetadata { get; } = new Google.Api.Gax.Grpc.ServiceMetadata(AppsettingsService.Descriptor, DefaultEndpoint, DefaultScopes, false, Google.Api.Gax.ApiTransports.Grpc, new Google.Api.Gax.Grpc.ApiMetadata("Prilalio.Appsettings.V1Alpha2", new[] { AppsettingsServiceReflection.Descriptor }));

        /// <summary>
        /// One pool is shared by every client built through the default path; the channels it
        /// creates live until ShutdownDefaultChannelsAsync is called, and channels supplied by
        /// callers are never added to it.
        /// </summary>
        internal static Google.Api.Gax.Grpc.ChannelPool ChannelPool { get; } = new Google.Api.Gax.Grpc.ChannelPool(ServiceMetadata);

        // For testing purposes we need to be able to create a mock client
        protected AppsettingsServiceClient() {
        }
    }
    
    /// <summary>AppsettingsService client wrapper implementation, for convenient use.</summary>
    /// <remarks>
    /// Provides access to the Application Settings API, which allows you to retrieve and update
    /// settings for a given application.
    /// </remarks>
    public sealed class AppsettingsServiceClientImpl : AppsettingsServiceClient
    {
        /// <summary>
        /// Each field is a prebuilt call pipeline for one RPC; they are set once in the constructor
        /// and never replaced.
        /// </summary>
        private readonly Google.Api.Gax.Grpc.ApiCall<GetSettingsRequest, Settings> _callGetSettings;

        /// <summary>
        /// The pipeline for UpdateSettings is configured from UpdateSettingsSettings.
        /// </summary>
        private readonly Google.Api.Gax.Grpc.ApiCall<UpdateSettingsRequest, Settings> _callUpdateSettings;

        /// <summary>
        /// The server returns Empty for delete, and the wrapper methods discard it.
        /// </summary>
        private readonly Google.Api.Gax.Grpc.ApiCall<DeleteSettingsRequest, Google.Protobuf.WellKnownTypes.Empty> _callDeleteSettings;

        /// <summary>
        /// Constructs a client wrapper for the AppsettingsService service, with the specified gRPC client and
        /// settings.
        /// </summary>
        /// <param name="grpcClient">The underlying gRPC client.</param>
        /// <param name="settings">The base <see cref="AppsettingsServiceSettings"/> used within this client.</param>
        public AppsettingsServiceClientImpl(AppsettingsService.AppsettingsServiceClient grpcClient, AppsettingsServiceSettings settings)
        {
            // The raw gRPC client is kept for callers who need methods or options the wrapper does
            // not expose.
            GrpcClient = grpcClient;
            // A null settings argument falls back to the defaults here, so every call built below
            // has non-null method settings to read from.
            AppsettingsServiceSettings effectiveSettings = settings ?? AppsettingsServiceSettings.GetDefault();
            // One helper is shared by all three calls, so client-wide settings such as the call
            // timing apply the same way to each of them.
            Google.Api.Gax.Grpc.ClientHelper clientHelper = new Google.Api.Gax.Grpc.ClientHelper(new Google.Api.Gax.Grpc.ClientHelper.Options { Settings = effectiveSettings });
            // Create the methods that are called by this client, applying any method-level
            // retry or timeout behavior from the client settings, or a default value.
            _callGetSettings = clientHelper.BuildApiCall<GetSettingsRequest, Settings>("GetSettings", grpcClient.GetSettingsAsync, grpcClient.GetSettings, effectiveSettings.GetSettingsSettings).WithGoogleRequestParam("name", request => request.Name);
            // The routing header reads the name from inside the nested settings message, so
            // "settings.name" must match the request's field path; the null-conditional sends no
            // name instead of throwing when the request carries no settings.
            _callUpdateSettings = clientHelper.BuildApiCall<UpdateSettingsRequest, Settings>("UpdateSettings", grpcClient.UpdateSettingsAsync, grpcClient.UpdateSettings, effectiveSettings.UpdateSettingsSettings).WithGoogleRequestParam("settings.name", request => request.Settings?.Name);
            // Delete is routed by the request's own name field, the same as GetSettings, because
            // the request carries no settings message.
            _callDeleteSettings = clientHelper.BuildApiCall<DeleteSettingsRequest, Google.Protobuf.WellKnownTypes.Empty>("DeleteSettings", grpcClient.DeleteSettingsAsync, grpcClient.DeleteSettings, effectiveSettings.DeleteSettingsSettings).WithGoogleRequestParam("name", request => request.Name);
        }

        /// <summary>The underlying gRPC AppsettingsService client</summary>
        public override AppsettingsService.AppsettingsServiceClient GrpcClient { get; }

        /// <summary>
        /// Returns the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        /// <returns>The RPC response.</returns>
        public override Settings GetSettings(GetSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null)
        {
            // Per-call settings, when given, are merged over the method-level settings chosen in
            // the constructor.
            return _callGetSettings.Sync(request, callSettings);
        }
        /// <summary>
        /// Returns the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        /// <returns>A Task containing the RPC response.</returns>
        public override Task<Settings> GetSettingsAsync(GetSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null)
        {
            // The returned task faults with the RPC error instead of throwing synchronously for
            // server-side failures.
            return _callGetSettings.Async(request, callSettings);
        }

        /// <summary>
        /// Updates the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        /// <returns>The RPC response.</returns>
        public override Settings UpdateSettings(UpdateSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null)
        {
            // This blocks the calling thread until the response or final failure, retries
            // included.
            return _callUpdateSettings.Sync(request, callSettings);
        }
        /// <summary>
        /// Updates the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        /// <returns>A Task containing the RPC response.</returns>
        public override Task<Settings> UpdateSettingsAsync(UpdateSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null)
        {
            // The asynchronous form of UpdateSettings uses the same pipeline and merging rules.
            return _callUpdateSettings.Async(request, callSettings);
        }

        /// <summary>
        /// Deletes the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        public override void DeleteSettings(DeleteSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null)
        {
            // The Empty response is dropped, so success is signalled only by the absence of an
            // exception.
            _callDeleteSettings.Sync(request, callSettings);
        }
        /// <summary>
        /// Deletes the application settings for the provided application.
        /// </summary>
        /// <param name="request">The request object containing all of the parameters for the API call.</param>
        /// <param name="callSettings">If not null, applies overrides to this RPC call.</param>
        /// <returns>A Task containing the RPC response.</returns>
        public override Task DeleteSettingsAsync(DeleteSettingsRequest request, Google.Api.Gax.Grpc.CallSettings callSettings = null)
        {
            // The Task&lt;Empty&gt; is returned as a plain Task, hiding the empty payload from
            // callers.
            return _callDeleteSettings.Async(request, callSettings);
        }
    }
}
#endregion
