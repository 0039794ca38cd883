/*
 * Implements the static-content contract by returning an embedded resource of the running assembly
 * as the response body.
 */
using System.IO;
using System.Reflection;
using System.ServiceModel.Web;
using System.Text;
using Ixrarel.Windows.Common.BrowserSupport;

namespace Ixrarel.Windows.Common.BrowserSupport
{
    internal class StaticContentService : IStaticContentService
    {
        public Stream GetJsContent(string filename)
        {
            // WebOperationContext.Current is null outside a WCF web call, so the content type is
            // set only when a call is active.
            if (WebOperationContext.Current != null)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/javascript";
            }

            // The resource name is the filename appended straight after the
            // "Ixrarel.Windows.Common" prefix, with nothing added between them.
            var jsStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixrarel.Windows.Common" + filename);
            // When no resource matches, the caller gets a UTF-8 text body that names the file, not
            // an exception.
            return jsStream != null ? new StreamReader(jsStream).BaseStream : new MemoryStream(Encoding.UTF8.GetBytes("Error: File not found: "
                                                                                                                            + filename));
        }
    }
}
