/*
 * Offers OCR, read-aloud and suggestion-window positioning on the application object. Image and
 * snip recognition both check internet access, get a file path and pass it to RecognizeFromFile.
 * RecognizeFromFile runs a TextRecognizer on a worker task behind a ProgressDialog and returns
 * empty text on any failure. CheckPosition starts a background task that corrects the word
 * position for OpenOffice and LibreOffice documents. That task then moves to the UI dispatcher to
 * recheck the document, move the suggestions window and reset the shared gramarCheckProcess flag.
 */
using Autofac;

using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Ocr;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.UI.Controls.Dialogs;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

using Application = System.Windows.Application;

namespace Ixrarel.Windows.Common.CommonHelpers;

public abstract partial class BaseApplication : Application, IApplicationRoutine, IAppLanguageProfileService
{
    #region Handle Keyboard events custom functionality

    /// <summary>
    /// Fixes the position of the word at the cursor and moves the suggestions window to it.
    /// </summary>
    /// <param name="activeHwnd"></param>
    /// <param name="timeout"></param>
    /// <param name="wordInfo"></param>
    public void CheckPosition(IntPtr activeHwnd, int timeout, WordInfo wordInfo)
    {
        // The try covers only creating and starting the task; an exception thrown inside the
        // delegate stays on the task and does not reach this catch.
        try
        {
            new Task(
                delegate
                {
                    int waitTimeout = 50;
                    if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.ApacheOODocumentHandler
                        || DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.LibreOfficeDocumentHandler)
                    {
                        // Waits at most 50 ms for the cursor-change signal before FixPosition
                        // reads the position; after the timeout it continues anyway.
                        DocumentManager.OnChangeCursorPositionEvent.Wait(waitTimeout);
                        wordInfo = DocumentManager.FixPosition(wordInfo);
                    }

                    // The UI work uses a blocking Invoke, so the worker task waits until the
                    // window update has finished.
                    System.Windows.Application.Current.Dispatcher.Invoke(
                        (Action)(() =>
                        {
                            // Rechecks only when grammar-check mode is on and the flag is set; the
                            // flag is then cleared in every case.
                            if (!AppComponentContainer.Resolve<SuggestionsViewModel>().IsNotGramarCheckMode && this.gramarCheckProcess)
                            {
                                DocumentManager.RecheckDocument();
                            }

                            this.gramarCheckProcess = false;
                            if (this.UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                            {
                                this.UpdateSuggestionsWindowPosition(wordInfo.Left, wordInfo.Top, wordInfo.Bottom);
                            }

                            // This recheck runs every time, so in grammar mode with the flag set
                            // RecheckDocument runs twice.
                            DocumentManager.RecheckDocument();
                        }));
                }).Start();
        }
        catch (Exception e)
        {

        }
    }

    /// <summary>
    /// Lets the user choose an image file and recognizes the text in it.
    /// </summary>
    /// <returns>The recognized text.</returns>
    public async Task<string> ChoiceAndRecognizeImage()
    {
        if (!this.IsInternetConnectionAvailable())
        {
            return string.Empty;
        }

        string responseMessage = string.Empty;
        using OpenFileDialog dlg = new OpenFileDialog();

        TextRecognizer recognizer = new TextRecognizer();
        // Builds the dialog filter as label|patterns; for extensions png and jpg it yields
        // "<label>|*.png;*.jpg;" with a trailing semicolon. The capacity argument is only an
        // initial size.
        var sb = new System.Text.StringBuilder(recognizer.SupportedExtentions.Length * 3);
        sb.AppendFormat("{0}|", TranslationSource.Instance["OCR_Imare_File_Type_Lable"]);
        foreach (var item in recognizer.SupportedExtentions)
        {
            sb.AppendFormat("*.{0};", item);
        }

        dlg.Filter = sb.ToString();

        var dialogResult = dlg.ShowDialog();
        // Cancelling returns empty text, the same value as having no internet connection, so
        // callers cannot tell the two apart.
        if (dialogResult != DialogResult.OK)
        {
            return string.Empty;
        }

        var imgPath = dlg.FileName;
        responseMessage = await this.RecognizeFromFile(imgPath);

        return responseMessage;
    }

    /// <summary>
    /// Recognizes the text in an image or PDF file while a progress dialog is shown.
    /// </summary>
    /// <param name="filePath">The file to recognize.</param>
    /// <returns>The recognized text.</returns>
    private async Task<string> RecognizeFromFile(string filePath)
    {
        var isExternalError = false;
        var result = string.Empty;

        var recognizer = new TextRecognizer();
        var dialog = new ProgressDialog(recognizer);

        try
        {
            // The culture is read on the calling thread before the recognizer runs on a worker
            // thread.
            var culture = this.ActiveLanguageProfile.MainCulture;
            dialog.Show();
            dialog.Topmost = true;
            dialog.StartProgressIndication();
            // A path ending in lowercase "pdf" goes to the PDF recognizer with the profile
            // culture; any other path, including one ending in ".PDF", goes to RecognizeFromFile
            // without a culture.
            result = await Task.Factory.StartNew(
                (Func<string>)(filePath.EndsWith("pdf") ? () => recognizer.RecognizeFromPdfFile(filePath, culture) : () => recognizer.RecognizeFromFile(filePath)));
        }
        catch (Exception e)
        {
            isExternalError = true;
        }
        finally
        {
            // The progress dialog closes whether recognition succeeds or throws.
            dialog.Close();
        }

        // Any exception is reported as an unsupported format, and the method then returns empty
        // text.
        if (isExternalError)
        {
            MessageDialogWithCheckbox.Show(TranslationSource.Instance["OCR_File_Format_Not_Supported"], this.config, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        return result;
    }

    /// <summary>
    /// Lets the user snip a part of the screen and recognizes the text in it.
    /// </summary>
    /// <returns>The recognized text.</returns>
    public async Task<string> RecognizeFromSnippingTool()
    {
        if (!this.IsInternetConnectionAvailable())
        {
            return string.Empty;
        }

        // The snip is saved to a temporary file, which then takes the same path as a chosen image.
        var tempFilePath = (new SnippingTool()).SnipToFile();

        // The spinner splash is shown before RecognizeFromFile opens its own progress dialog.
        SplashScreenHelper.Instance.ShowSplashScreen(typeof(SpinnerIndicatorWindow));
        return await this.RecognizeFromFile(tempFilePath);
    }

    /// <summary>
    /// Reads the given text aloud.
    /// </summary>
    /// <param name="text">Text to speak.</param>
    public void ReadSelectedText(string text)
    {
        // The reading service is resolved from the container on each call and reads within the
        // main window area.
        var readingService = AppComponentContainer.Resolve<IReadingService>();
        readingService.ReadSelectedText(text, this.MainViewModel.MainWindowArea);
    }

    #endregion Handle Keyboard events custom functionality
}
