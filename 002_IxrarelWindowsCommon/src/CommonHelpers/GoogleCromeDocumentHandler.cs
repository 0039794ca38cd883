/*
 * Represents a Chrome window as a document handler that is marked valid yet performs no document
 * operation. Every query returns null, empty text or default out values, and every edit or command
 * method has an empty body. DocumentDetect decides whether a window gets this handler type.
 */
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.Documents.WinAPI;
using Ixrarel.Windows.Logger;

using System;
using System.Drawing;

namespace Ixrarel.Windows.Common.CommonHelpers;

public class GoogleCromeDocumentHandler : BaseDocumentHandler, IDocumentOperations
{
    private static readonly ILogger logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(GoogleCromeDocumentHandler));

    public GoogleCromeDocumentHandler(IntPtr hwnd, IDocumentWinapiMethods docWinapiMethods)
        : base(hwnd, docWinapiMethods)
    {
        // IsValid is set without checking anything about the window.
        this.IsValid = true;
        this.DocumentType = DocumentHandlerType.ChromeDocumentHandler;
        logger.Debug("GoogleCromeDocumentHandlerHandler.ctor for window: " + hwnd);
    }

    /// <summary>
    /// The class name is lowered before the prefix test, but the process name must equal "CHROME"
    /// exactly. Class "Chrome_WidgetWin_1" with process "CHROME" matches; the same class with
    /// process "chrome" returns null, as does a null or empty class name.
    /// </summary>
    public static Type DocumentDetect(string className, string processName)
    {
        if (!string.IsNullOrEmpty(className) && className.ToLower().StartsWith("chrome") && processName == "CHROME")
        {
            return typeof(GoogleCromeDocumentHandler);
        }
        else
        {
            return null;
        }
    }

    public string GetSelectedText(out bool isNotUpplyClipboard)
    {
        // The out flag is false and the text is null, so callers get no selection.
        isNotUpplyClipboard = false;
        return null;
    }

    public void SetSelectedText(int position, int length)
    {
    }

    public WordInfo GetWordUnderPoint(Point screenCoordinates)
    {
        return null;
    }

    public string GetTextWithMetadataUnderPoint(Point screenCoordinates, bool returnAllDocumenttext)
    {
        return null;
    }

    public WordInfo TestWordUnderPoint(Point screenCoordinates)
    {
        return null;
    }

    public void GetTextAtCursor(out string leftContext, out string rightContext)
    {
        leftContext = null;
        rightContext = null;
    }

    public WordInfo GetWordAtCursor(char charPressed, out string leftWord, out string previousText)
    {
        leftWord = null;
        // leftWord is null but previousText is the empty string.
        previousText = string.Empty;
        return null;
    }

    public string GetSentenceAtCursor()
    {
        return null;
    }

    public void InsertText(string text)
    {
    }

    public void ReplaceWordAtCursor(string replacement)
    {
    }

    public void ReplaceWordUnderPoint(string replacement, Point coordinates)
    {
    }

    public void ReplaceTextAtCursor(string replacement, int leftChars, int rightChars)
    {
    }

    public void ReplaceLastActiveWord(string replacement, string compoundWord)
    {
    }

    public void SelectLastActiveSentence()
    {
    }

    public void RecheckDocument()
    {
    }

    public void EnableDocumentSpellcheck(bool enabled = true)
    {
    }

    public void CloseApplication()
    {
    }

    /// <summary>
    /// Returns the empty string, whereas GetSelectedText returns null, so callers of both must
    /// handle each form.
    /// </summary>
    public string GetSelectedTextWithMetaData()
    {
        return string.Empty;
    }

    public void SelectLastActiveWord(bool withCompound = false)
    {
    }

    public WordInfo GetNextWord(System.Threading.CancellationToken token, Action<double, double?> updateStatusFn,
        bool isCheckGrammar, ref string previousWord, out string previousText, bool startFromBeginning = false)
    {
        // The token, callback and startFromBeginning are not used; previousWord is left unchanged
        // and null is returned.
        previousText = string.Empty;
        return null;
    }
}
