namespace Ixrarel.Windows.Interop.Documents.Documents
{
    public enum DocumentHandlerType
    {
       /// <summary>
       /// Default value when no document type is set.
       /// </summary>
       Unknown,
        Editor,
        Word,
        Outlook,
        OpenOffice,
        TextPilotEditor,
        PowerPoint,
        GoogleDoc
    }
}
