/*
 * WCF web contract that serves a JavaScript file named in the URL path js/{filename} over HTTP
 * GET.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Ixrarel.Windows.Common.BrowserSupport
{
    [ServiceContract]
    public interface IStaticContentService
    {
        [WebInvoke(Method = "GET", UriTemplate = "js/{filename}")]
        [OperationContract]
        Stream GetJsContent(string filename);
    }
}
