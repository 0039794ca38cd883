extern alias textpilot;
using System;
using System.IO;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.SchoolServer;
using Xunit;
using TextpilotProductConfig = textpilot::Ixrarel.Textpilot.TextpilotProductConfig;

namespace Parts.Tests.WindowsCommon
{
    public class SchoolServerManagerTests
    {
        [Fact]
        public void TextpilotReadsTheNetworkIniItsInstallerWrites()
        {
            // the installer framework makes the [RunInstaller] class by reflection, as here
            var config = TextpilotProductConfig.Instance;
            var installer = (InstallerHelperBase)Activator.CreateInstance(
                config.GetType().Assembly.GetType("Ixrarel.Textpilot.InstallerHelper"), true);
            var path = SchoolServerManager.GetNetworkIniFilePath(config);
            try
            {
                installer.CreateNetworkIni("True", "http://127.0.0.1:8000/api", "public");
                SchoolServerManager.Initialize(config);

                Assert.True(SchoolServerManager.NetworkIniFileExists);
                Assert.Equal("http://127.0.0.1:8000/api", SchoolServerManager.ServerAddress);
                Assert.True(SchoolServerManager.IsPublicComputer);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
