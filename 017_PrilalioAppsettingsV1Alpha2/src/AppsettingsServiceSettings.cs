using System;

namespace Prilalio.Appsettings.V1Alpha2
{
    /// <summary>Settings for <see cref="AppsettingsServiceClient"/> instances.</summary>
    public sealed class AppsettingsServiceSettings : Google.Api.Gax.Grpc.ServiceSettingsBase
    {
        /// <summary>Get a new instance of the default <see cref="AppsettingsServiceSettings"/>.</summary>
        public static AppsettingsServiceSettings GetDefault() => new AppsettingsServiceSettings();

        /// <summary>Call settings for <c>AppsettingsServiceClient.GetSettings</c>: a 60 second timeout, no retry.</summary>
        public Google.Api.Gax.Grpc.CallSettings GetSettingsSettings { get; set; } = Google.Api.Gax.Grpc.CallSettings.FromExpiration(Google.Api.Gax.Expiration.FromTimeout(TimeSpan.FromSeconds(60)));

        /// <summary>Call settings for <c>AppsettingsServiceClient.UpdateSettings</c>: a 60 second timeout, no retry.</summary>
        public Google.Api.Gax.Grpc.CallSettings UpdateSettingsSettings { get; set; } = Google.Api.Gax.Grpc.CallSettings.FromExpiration(Google.Api.Gax.Expiration.FromTimeout(TimeSpan.FromSeconds(60)));

        /// <summary>Call settings for <c>AppsettingsServiceClient.DeleteSettings</c>: a 60 second timeout, no retry.</summary>
        public Google.Api.Gax.Grpc.CallSettings DeleteSettingsSettings { get; set; } = Google.Api.Gax.Grpc.CallSettings.FromExpiration(Google.Api.Gax.Expiration.FromTimeout(TimeSpan.FromSeconds(60)));
    }
}
