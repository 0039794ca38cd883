using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Ixrarel.Updater;
using Ixrarel.Updater.XML;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Xunit;

namespace Parts.Tests.Updater
{
    public class UpdateCheckTests
    {
        private static object Call(UpdaterService service, string name, params object[] args)
        {
            return typeof(UpdaterService).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, args);
        }

        [Fact]
        public void WorkerGetsPackagesListDownloadsAndChecksMd5()
        {
            var payload = Encoding.UTF8.GetBytes("package bytes");
            string md5;
            using (var hasher = MD5.Create())
                md5 = string.Concat(hasher.ComputeHash(payload).Select(b => b.ToString("X2")));

            // the service reads this address from the test config's appSettings (RcPackagesServiceUrl)
            var prefix = "http://127.0.0.1:18473/";

            string request = null;
            int downloads = 0;
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var ctx = listener.GetContext();
                        byte[] body = payload;
                        if (ctx.Request.HttpMethod == "POST")
                        {
                            request = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                            body = Encoding.UTF8.GetBytes("[{\"Name\":\"UpdTestPkg\",\"Version\":\"2.0\",\"InstallHash\":\"" + md5 +
                                "\",\"InstallUrl\":\"" + prefix + "files/setup.msi\",\"PatchHash\":\"0123\",\"PatchUrl\":\"" + prefix + "files/patch.msp\"}]");
                            ctx.Response.ContentType = "application/json";
                        }
                        else
                        {
                            Interlocked.Increment(ref downloads);
                        }
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();

            var sharedFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), UpdaterService.TextpilotCommonDataFolder);
            var sharedFolderExisted = Directory.Exists(sharedFolder);
            var appender = new MemoryAppender();
            var hierarchy = (Hierarchy)LogManager.GetRepository(typeof(UpdateCheckTests).Assembly);
            hierarchy.Root.AddAppender(appender);
            hierarchy.Configured = true;
            try
            {
                var service = new UpdaterService();
                var packages = (PackagesList)Call(service, "DownloadPackagesList");
                Assert.Contains("\"BoxId\"", request);
                Assert.Contains("\"Products\":[", request);
                // the service accepts only a server certificate that validates
                Assert.False(ServicePointManager.ServerCertificateValidationCallback(null, null, null, System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors));

                var package = packages.Packages.Single();
                Assert.Equal("UpdTestPkg", package.Id);
                var install = package.Downloads.Single(d => d.Type == Download.InstallDownloadType);
                var file = (string)Call(service, "DownloadPackageIfNeeded", package, install);
                Assert.Equal("UpdTestPkg-2.0.msi", file);
                Assert.True(new Md5Checksum(file).Equals(md5));
                Assert.Contains("UpdTestPkg", File.ReadAllText(Path.Combine(sharedFolder, UpdaterService.DownloadedUpdatesFileName)));

                // the same file again is not downloaded a second time
                Call(service, "DownloadPackageIfNeeded", package, install);
                Assert.Equal(1, downloads);

                // a download whose MD5 differs from the list's is kept, and the difference is logged
                var patch = package.Downloads.Single(d => d.Type == Download.PatchDownloadType);
                Assert.Equal("UpdTestPkg-2.0.msp", Call(service, "DownloadPackageIfNeeded", package, patch));
                Assert.Equal(2, downloads);
                Assert.Contains(appender.GetEvents(), e => e.RenderedMessage == "Checksum is different from the one specified in XML: 0123");
            }
            finally
            {
                hierarchy.Root.RemoveAppender(appender);
                listener.Close();
                File.Delete("UpdTestPkg-2.0.msi");
                File.Delete("UpdTestPkg-2.0.msp");
                if (!sharedFolderExisted && Directory.Exists(sharedFolder)) Directory.Delete(sharedFolder, true);
            }
        }

        [Fact]
        public void PackagesXmlReads()
        {
            const string xml = "<packages><package id=\"Textpilot\" version=\"3.1\" rc_flag=\"true\">" +
                "<download type=\"install\" hash=\"ab\">http://host/Textpilot.msi</download>" +
                "<download type=\"patch\" hash=\"cd\">http://host/Textpilot-patch.exe</download></package></packages>";

            var list = (PackagesList)new XmlSerializer(typeof(PackagesList)).Deserialize(new StringReader(xml));

            var package = list.Packages.Single();
            Assert.True(package.RCFlag);
            Assert.Equal("cd", package.Downloads[1].Hash);
            Assert.Equal("Textpilot-3.1.exe", package.GetDownloadFileName(Download.PatchDownloadType));
        }
    }
}
