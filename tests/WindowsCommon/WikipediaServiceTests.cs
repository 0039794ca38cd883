using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Ixrarel.Windows.Common.CommonHelpers.Wikipedia;
using Xunit;

namespace Parts.Tests.WindowsCommon
{
    /// <summary>
    /// The dictionary window's Wikipedia lookup against a local search server (the test
    /// App.config's WikipediaSearchUrl points at 127.0.0.1:18765).
    /// </summary>
    public class WikipediaServiceTests
    {
        [Fact]
        public async Task SearchPicksTheMatchingTitleAndNynorskFallsBackToBokmal()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:18765/");
            listener.Start();
            var requested = new List<string>();
            var server = Task.Run(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    var context = listener.GetContext();
                    requested.Add(context.Request.Url.AbsolutePath);
                    string body = context.Request.Url.AbsolutePath.StartsWith("/nn/")
                        ? "{\"query\":{\"search\":[]}}"
                        : "{\"query\":{\"search\":[{\"title\":\"Ordbok\",\"snippet\":\"a\"},{\"title\":\"Ord\",\"snippet\":\"b\"}]}}";
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
            try
            {
                var service = WikipediaService.Instance;
                service.Culture = new CultureInfo("en-GB");
                SearchItem item = service.Search("ord");
                Assert.Equal("Ord", item.Title);
                Assert.Equal("http://en.wikipedia.org/wiki/Ord", item.Url.ToString());

                service.Culture = new CultureInfo("nn-NO");
                item = service.Search("ord");
                Assert.Equal("Ord", item.Title);
                Assert.Equal("nb", service.Culture.TwoLetterISOLanguageName);
                await server;
                Assert.Equal(new[] { "/en/api.php", "/nn/api.php", "/nb/api.php" }, requested);
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
