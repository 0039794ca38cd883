/*
 * Lists the kinds of document handler that BaseDocumentHandler exposes through its DocumentType
 * property; members take implicit values counting up from zero in the order written.
 */
namespace Ixrarel.Windows.Interop.Documents
{
    public enum DocumentHandlerType
    {
       /// <summary>
       /// Being first, Unknown has value 0, which is what an unset DocumentType holds; inserting or
       /// reordering members changes the numbers of those after it.
       /// </summary>
       Unknown,
        Editor,
        Word,
        Outlook,
        OpenOffice,
        TextPilotEditor,
        PowerPoint,
        GoogleDoc,
        None,
        Native,
        Control,
        Notepad,
        Body,
        Deleted,
        InvisibleEditor,
        InvisibleBrowser,
        Browser,
        BrowserEdit,
        BrowserGoogleDocs,
        WebBrowser,
        GoogleDocs,
        ChromeDocumentHandler,
        CSOM,
        Clipboard,
        XML,
        TextControl,
        TXTextControl,
        DocumentWithEditorFrame,
        InPlaceControl,
        Office,
        MSWord,
        MSWordDocument,
        MicrosoftWord,
        WordTrueCoordinates,
        MicrosoftExcel,
        OutlookMail,
        OpenOfficeBase,
        ApacheOODocumentHandler,
        LibreOfficeDocumentHandler,
        WordPerfect,
        Telegram,
        CHM,
        Miscellaneous,
        IxraRel
    }
}
