using Ixrarel.Windows.Interop.EditDocHandler.WinAPI;

namespace Ixrarel.Windows.Interop.Documents.WinAPI
{
    public class DocumentWinapiMethods : EditDocHandlerWinapiMethods, IDocumentWinapiMethods
    {
    }
}
