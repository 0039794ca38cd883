using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Prilalio.Appsettings.V1Alpha2;
using Xunit;

namespace Parts.Tests.Appsettings
{
    public class AppsettingsClientTests
    {
        private class InMemorySettingsServer : AppsettingsService.AppsettingsServiceBase
        {
            private readonly Dictionary<string, Settings> records = new Dictionary<string, Settings>();

            public override Task<Settings> GetSettings(GetSettingsRequest request, ServerCallContext context)
            {
                if (!records.TryGetValue(request.Name, out var found))
                    throw new RpcException(new Status(StatusCode.NotFound, request.Name));
                return Task.FromResult(found);
            }

            public override Task<Settings> UpdateSettings(UpdateSettingsRequest request, ServerCallContext context)
            {
                var stored = request.Settings.Clone();
                stored.Revision = records.TryGetValue(stored.Name, out var old) ? old.Revision + 1 : 1;
                records[stored.Name] = stored;
                return Task.FromResult(stored);
            }

            public override Task<Empty> DeleteSettings(DeleteSettingsRequest request, ServerCallContext context)
            {
                if (!records.Remove(request.Name))
                    throw new RpcException(new Status(StatusCode.NotFound, request.Name));
                return Task.FromResult(new Empty());
            }
        }

        [Fact]
        public async Task ClientGetsUpdatesAndDeletesANamedRecord()
        {
            var server = new Server
            {
                Services = { AppsettingsService.BindService(new InMemorySettingsServer()) },
                Ports = { new ServerPort("127.0.0.1", ServerPort.PickUnused, ServerCredentials.Insecure) }
            };
            server.Start();
            try
            {
                var appsettings = new AppsettingsServiceClientBuilder
                {
                    Endpoint = "127.0.0.1:" + server.Ports.Single().BoundPort,
                    ChannelCredentials = ChannelCredentials.Insecure
                }.Build();

                var settings = new Settings { Name = "users/u1/apps/writer" };
                settings.Values.Add("voice", "Anna");
                var updated = await appsettings.UpdateSettingsAsync(new UpdateSettingsRequest { Settings = settings });
                Assert.Equal(1, updated.Revision);

                var read = appsettings.GetSettings(new GetSettingsRequest { Name = "users/u1/apps/writer" });
                Assert.Equal("Anna", read.Values["voice"]);

                appsettings.DeleteSettings(new DeleteSettingsRequest { Name = "users/u1/apps/writer" });
                var missing = Assert.Throws<RpcException>(() => appsettings.GetSettings(new GetSettingsRequest { Name = "users/u1/apps/writer" }));
                Assert.Equal(StatusCode.NotFound, missing.StatusCode);
            }
            finally
            {
                await server.ShutdownAsync();
            }
        }
    }
}
