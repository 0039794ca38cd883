using Ixrarel.Windows.Interop.EditDocHandler.WinAPI;

namespace Ixrarel.Windows.Interop.Documents.WinAPI
{
    /// <summary>
    /// The Win32 calls of the documents manager and its handlers, behind an interface so that they
    /// can be replaced without real windows. Edit controls are read through the same calls.
    /// </summary>
    public interface IDocumentWinapiMethods : IEditDocHandlerWinapiMethods
    {
    }
}
