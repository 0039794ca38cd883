// Stand-in: the MSHTML base interface IHTMLDocument (no members are called), declared like the others in this folder.
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("626FC520-A41E-11CF-A731-00A0C9082637")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument
    {
    }
}
