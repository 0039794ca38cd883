/*
 * Handles settings start-up and reset, the end of spell and grammar checks, placement of the
 * suggestions window, the reading overlay shown while speech plays, user dictionary words, and the
 * UI culture. Every step resolves its services from AppComponentContainer and branches on
 * DocumentManager.ActiveDocumentHandler's DocumentType. A grammar check calls
 * UpdateSuggestionsWindowPositionSync, which measures the word off the UI thread and then calls
 * UpdateSuggestionsWindow, which moves and shows the window on the UI thread. Overlay events are
 * queued to the dispatcher, then either place a new block through ShowOverlay or advance the
 * highlighted word.
 */
using Autofac;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Helpers.ValueConverters;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Logger;
using System.IO;
using System.Windows;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Licensing;
using System.Threading.Tasks;
using Ixrarel.Windows.Interop.Documents;
using System;
using Ixrarel.Voices;
using Ixrarel.Windows.Common.BrowserSupport;
using System.Collections.Generic;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.SpellCheckProvider.API;
using System.Globalization;
using System.Diagnostics;
using System.Threading;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Controls;
using Ixrarel.Windows.TXControls;
using System.Reflection;
using System.Linq;

namespace Ixrarel.Windows.Common.CommonHelpers
{
    public abstract partial class BaseApplication : Application, IApplicationRoutine, IAppLanguageProfileService
    {
        #region Methods
        /// <summary>
        /// Builds a user-settings adapter over a file store at the configured app-data path, tagged
        /// with the running assembly version, with defaultSettings supplying missing values. It
        /// then fills in the version, language profiles and hotkeys, saves, hands the settings to
        /// the cloud helper, runs the cloud update and disposes the store.
        /// </summary>
        protected void InitialiseApplicationSettingsCommon(IIxrarelProductConfig config, IUserSettings defaultSettings)
        {
            var currentAssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            var appSettings = Ixrarel.Windows.Settings.SettingsAdapterFactory.New<IUserSettings>(
                new Ixrarel.Windows.Settings.FileSettingsStore(
                    Ixrarel.Windows.Settings.SettingsHelper.GetAppDataPath(config.SettingsPath, config.UserSettingsFileName),
                    currentAssemblyVersion),
                defaultSettings);

            // Records the version that started, so a later run can compare against it.
            appSettings.LastStartedAppVersion = currentAssemblyVersion.ToString();

            // The configurator's result replaces the stored profile list entirely rather than
            // merging into it.
            appSettings.LanguageProfiles = AppComponentContainer.Resolve<LanguageProfilesConfigurator>().InitializeLanguageProfiles(appSettings.LanguageProfiles);

            InitHotkeys(appSettings);

            // Persisting here means the file already holds the version, profiles and hotkeys
            // before the cloud helper reads these settings.
            appSettings.SettingsStore.SaveNow();
            
            _cloudSettingsHelper.UserSettings = appSettings;

            // The cloud update runs on a thread-pool task, and this thread blocks on Wait before
            // the store is disposed.
            Task.Factory.StartNew(async () =>
            {
                await _cloudSettingsHelper.UpdateCloudSettingsWithLocalUserSettingsAsync();
            }).Wait();

            appSettings.SettingsStore.Dispose();
        }
        /// <summary>
        /// Flushes and disposes the live store before its file and the ".bak" copy next to it are
        /// deleted, then rebuilds defaults through CreateDefaultSettings.
        /// </summary>
        public void ResetSettings(IIxrarelProductConfig config)
        {
            UserSettings.SettingsStore.SaveNow();
            UserSettings.SettingsStore.Dispose();
            string fileName = Ixrarel.Windows.Settings.SettingsHelper.GetAppDataPath(config.SettingsPath, config.UserSettingsFileName);
            // Delete failures are swallowed so that CreateDefaultSettings still runs; a file that
            // could not be removed is left in place.
            try
            {
                File.Delete(fileName);
                File.Delete(fileName + ".bak");
            }
            catch { }
            CreateDefaultSettings(config);
        }

        /// <summary>
        /// Called when spell check is finished and service set to 'Avaliable' state
        /// </summary>
        public virtual void SpellCheckDocumentFinished(bool isInterrupted, bool hideMessage = false)
        {
            logger.Info($"SpellCheckDocumentFinished");

            // Only browser edit fields get a SpellCheckStop command, sent as a small JSON-like
            // string on the "ixrarelBroadcast" channel.
            if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.BrowserEdit)
            {
                logger.Debug($"broadcast {BroadcasterCommandType.SpellCheckStop}");
                AppComponentContainer.Resolve<IMessageBroadcaster>().Broadcast(
                    "{command:'" + BroadcasterCommandType.SpellCheckStop.ToString() + "', data:'" +
                    "'}",
                    BroadcasterMessegeType.Command, "ixrarelBroadcast");
            }

            gramarCheckProcess = false;

            // The mode is read before SpellCheckFinished is called, so the view model receives the
            // mode that was in effect during the check.
            Ixrarel.Windows.Common.PredictionCorrection.SpellCheckMode mode = AppComponentContainer.Resolve<ISpellCheckService>().SpellcheckMode;
            AppComponentContainer.Resolve<ISpellCheckService>().SpellCheckFinished();
            // The suggestions view leaves check mode and raises its finished event on the UI thread.
            Current.Dispatcher.Invoke(() => { AppComponentContainer.Resolve<SuggestionsViewModel>().SpellCheckDocumentFinished(isInterrupted, !hideMessage, mode); });
        }

        /// <summary>
        /// Reselects the last active sentence, hands the sentence and homophone results to the
        /// suggestions view model, then starts repositioning the window at the word. It returns
        /// true on every path.
        /// </summary>
        public bool GramarCheck(string currentSentence, WordInfo wordInfo, IEnumerable<Spellcheck.IDetectionResult> detectHomophones)
        {
            DocumentManager.SelectLastActiveSentence();

            // gramar wordInfo.Top may change in LibreOffice
            if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.OpenOffice)
            {
                logger.Debug($"GramarCheck wordInfo {wordInfo.Text} {wordInfo.Top}");

                string beforeChar;
                string afterChar;
                var word = DocumentManager.GetWordAtCursor('\0', out beforeChar, out afterChar);

                if (wordInfo.Text == word.Text && word.Top != wordInfo.Top)
                    wordInfo = word;
            }

            // Set before the view model receives wordInfo, so the position computed below is not
            // overwritten through this WordInfo.
            wordInfo.SkipUpdatingPosition = true;

            AppComponentContainer.Resolve<SuggestionsViewModel>().GramarCheck(currentSentence, detectHomophones, wordInfo);

            UpdateSuggestionsWindowPositionSync(wordInfo);

            return true;
        }

        /// <summary>
        /// Starts the position update on a thread-pool task and returns without waiting for it.
        /// waitTimeout, in milliseconds, bounds how long a PowerPoint update waits for the
        /// cursor-moved event.
        /// </summary>
        public void UpdateSuggestionsWindowPositionSync(WordInfo wordInfo, int waitTimeout = 100)
        {
            // The event is reset before the task starts, so the later Wait sees only a cursor
            // change made after this call.
            if ((DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.PowerPoint) || (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Notepad))
            {
                DocumentManager.OnChangeCursorPositionEvent.Reset();
            }

            Task.Run(async () =>
            {
                await WpfCoordinateConverter.TransformSizeCoordinateAsync((ScreenParameterInfoEx screen) =>
                {
                    wordInfo.DpiX = screen.DpiX;
                    wordInfo.DpiY = screen.DpiY;

                    if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.PowerPoint)
                    {
                        // If the event is not set within waitTimeout, the wait returns anyway and
                        // the layout is updated with the current values.
                        DocumentManager.OnChangeCursorPositionEvent.Wait(waitTimeout);
                        UpdateLayout();
                    }

                    logger.Debug($"ChangeCursorPosition wordInfo.Top "+ wordInfo.Top + "; wordInfo.Height " + wordInfo.Height);

                    // For an edit control, Top comes from the screen point of the caret index and
                    // Height from the vertical gap to the point after the word. Example: Top 300
                    // and a following point at Y 318 give Height 18; a word on one line gives 0,
                    // replaced by 20.
                    if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Notepad)
                    {
                        EditWindowHandle edit = AppComponentContainer.Resolve<EditWindowHandle>();
                        int position = edit.GetCursorPos();
                        Point pos = WpfCoordinateConverter.PositionToPoint(position);
                        pos = edit.GetElementScreenPosition((int)pos.X, (int)pos.Y);


                        logger.Debug($"doc pos left:" + pos.X + "; top:" + pos.Y);

                        wordInfo.Top = (int)pos.Y;
                        pos = WpfCoordinateConverter.PositionToPoint(position + wordInfo.Text.Length);
                        pos = edit.GetElementScreenPosition((int)pos.X, (int)pos.Y);

                        logger.Debug($"doc posnext pos left:" + pos.X + "; top:" + pos.Y);

                        wordInfo.Height = Math.Abs(wordInfo.Top - pos.Y);
                        if (wordInfo.Height == 0)
                            wordInfo.Height = 20;
                    }

                    logger.Debug($"ChangeCursorPosition wordInfo.Top " + wordInfo.Top + "; wordInfo.Height " + wordInfo.Height);

                    // These four types always update. When ActiveDocumentHandler is null, every ==
                    // test here is false, but the != test below is true, so the checked path is
                    // taken. BrowserGoogleDocs never moves the window here.
                    if ((DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Word) ||
                        (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.WordTrueCoordinates) ||
                        // Currently, only Google behavior is supported for browser edit fields
                        (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.BrowserEdit) ||
                        (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Notepad)
                        )
                    {
                        UpdateSuggestionsWindow(wordInfo, DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Notepad);
                    }
                    else if (DocumentManager.ActiveDocumentHandler?.DocumentType != DocumentHandlerType.BrowserGoogleDocs)
                    {
                        // A negative Top or a height of 1 or less is taken as no usable position,
                        // so the window stays where it is.
                        if (wordInfo.Top < 0 || wordInfo.Height <= 1)
                            return;

                        UpdateSuggestionsWindow(wordInfo);
                    }

                });
            });
        }

        /// <summary>
        /// Moves the suggestions window to the word on the UI thread and shows it there (toolbar
        /// mode or follow-caret); for an edit control the word's bottom is its top plus the
        /// measured height.
        /// </summary>
        private void UpdateSuggestionsWindow(WordInfo wordInfo, bool bottomFromHeight = false)
        {
            // Example: Top 300 and Height 18 with bottomFromHeight give a bottom of 318; otherwise
            // WordInfo's own Bottom is used.
            int bottom = bottomFromHeight ? wordInfo.Top + (int)wordInfo.Height : wordInfo.Bottom;
            Current.Dispatcher.Invoke(() => { UpdateSuggestionsWindowPosition(wordInfo.Left, wordInfo.Top, bottom); ActivateSuggestionsForCommunicationApp(); });
        }

        /// <summary>
        /// Shows the suggestions only in toolbar mode or when prediction follows the caret; in
        /// every other mode the current visibility is left as it is.
        /// </summary>
        private void ActivateSuggestionsForCommunicationApp()
        {
            if (UserSettings.CurrentViewMode == AppViewMode.ToolBarApp ||
                UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
            {
                AppComponentContainer.Resolve<SuggestionsViewModel>().IsVisible = true;
            }
        }

        /// <summary>
        /// Left empty here; the PowerPoint path calls it after the cursor event, so a derived
        /// application can refresh its layout at that point.
        /// </summary>
        public virtual void UpdateLayout()
        {
        }
        #endregion

        #region ReadingControl

        /// <summary>
        /// Keeps the reading service's IsPreviousReadingFinished flag and the SpeakChanged event in
        /// step with the voice. Statuses other than Stopped and Started are ignored.
        /// </summary>
        public void ActiveVoice_SpeakCompleted(object sender, ReadingEventArgs e)
        {
            logger.Debug($"ActiveVoice_SpeakCompleted e.Status= {e.Status} ");

            if (e.Status == ReadingStatus.Stopped)
            {
                AppComponentContainer.Resolve<IReadingService>().IsPreviousReadingFinished = true;

                // SpeakChanged is raised with a null sender and a new args object carrying only
                // the status.
                SpeakChanged?.Invoke(null, new ReadingEventArgs { Status = ReadingStatus.Stopped });

                // The overlay is a window, so it is hidden through the dispatcher rather than from
                // the voice's thread.
                Current.Dispatcher.Invoke(() =>
                {
                    overlay?.Hide();
                });

                return;
            }

            if (e.Status == ReadingStatus.Started)
            {
                AppComponentContainer.Resolve<IReadingService>().IsPreviousReadingFinished = false;

                SpeakChanged?.Invoke(null, new ReadingEventArgs { Status = ReadingStatus.Started });
            }
        }

        /// <summary>
        /// Position 0 with CharCount 0 marks a new block. Only a new block that carries a main
        /// window area is laid out again through ShowOverlay; all other events, including a new
        /// block with no area, only move the highlight to the spoken word.
        /// </summary>
        private void OnShowOverlay(ShowOverlayEventArgs e)
        {
            if (e.Position == 0 && e.CharCount == 0)
            { //New Block
                if (e.MaiWindowArea.HasValue)
                {
                    ShowOverlay(e.Text, e.Rectangle, e.MaiWindowArea.Value, e.IsTrueCoordinates);
                    return;
                }
            }

            //Update only remind block
            Overlay.ActiveVoice_WordCompleted(e.Position, e.CharCount);
        }

        /// <summary>
        /// BeginInvoke only queues the handler on the UI thread and returns. The catch logs
        /// failures to queue it, not exceptions thrown later inside the handler.
        /// </summary>
        protected void OnShowOverlay(object sender, ShowOverlayEventArgs e)
        {
            try
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<ShowOverlayEventArgs>(OnShowOverlay), e);
            }
            catch (Exception ex)
            {
                logger.Error("OnShowOverlay", ex);
            }
        }

        /// <summary>
        /// Places the reading overlay so that it avoids the document's main window, and only when
        /// the licence enables the overlay. Layout is done against the primary screen from the list
        /// returned for rect.
        /// </summary>
        public void ShowOverlay(string line, System.Drawing.Rectangle rect, System.Drawing.Rectangle mainWindowRect, bool trueCoordinates = false)
        {
            if (!AppComponentContainer.Resolve<ILicensingHelper>().IsOverlayReadingWindowEnabled)
                return; 

            var screensInfoList = PointToWpfCoordinateConverter.GetScreenInfo(rect);
            var indent = 5;
            var screen = screensInfoList.FirstOrDefault(s => s.IsPrimary); // Current monitor

            // The main window rectangle is scaled by DpiX/100 in all four values. Example: DpiX
            // 150 turns Left 200 into 300.
            double mainDocWindowLeft = mainWindowRect.Left * screen.DpiX / 100;
            double mainDocWindowTop = mainWindowRect.Top * screen.DpiX / 100;
            double mainDocWindowWidth = mainWindowRect.Width * screen.DpiX / 100;
            double mainDocWindowHeight = mainWindowRect.Height * screen.DpiX / 100;
            var mainDocWindowRect = new System.Drawing.Rectangle((int)mainDocWindowLeft, (int)mainDocWindowTop, (int)mainDocWindowWidth, (int)mainDocWindowHeight);

            // A negative left is counted from the right edge. Example: screen width 1920 and Left
            // -1000 give 920.
            double mainLeft = mainDocWindowRect.Left < 0 ? screen.Width + mainDocWindowRect.Left : mainDocWindowRect.Left;
            double mainTop = mainDocWindowRect.Top;
            double mainWidth = mainDocWindowRect.Width;
            double mainHeight = mainDocWindowRect.Height;

            logger.DebugFormat(
                "ShowOverlay: Rect: {0},{1},{2},{3}; PrimaryScreenWidth: {4}, PrimaryScreenHeight: {5}",
                mainLeft,
                mainTop,
                mainWidth,
                mainHeight,
                SystemParameters.PrimaryScreenWidth,
                SystemParameters.PrimaryScreenHeight);

            // The main window should be available for work
            if (rect.IntersectsWith(mainDocWindowRect))
            {
                // Horizontal placement. A window past the screen's width gives a full-width strip.
                // A window left of centre that crosses the centre also gives a full-width strip.
                // Otherwise the overlay starts 1.3 window widths past the window's left. A window
                // at or right of centre gives the space to its left.
                if (mainLeft > screen.Width) //Another screen to right of main window
                { 
                    rect.X = indent;
                    rect.Width =(int)(screen.Width - indent);
                }
                else if (mainLeft < screen.Width / 2d) // Main window to left of center (the normal case)
                {
                    if (mainLeft + mainWidth > screen.Width / 2d)
                    {
                        rect.X = indent;
                        rect.Width = (int)(screen.Width - rect.X - indent);
                    }
                    else
                    {
                        // Example: mainLeft 100, mainWidth 500, screen 1920 give X 750 and width
                        // 1165, which the cap below cuts to 960.
                        rect.X = (int)(mainLeft + mainWidth * 1.3);
                        if (screen.Width < rect.X + indent)
                        {
                            rect.X = 0;
                        }

                        rect.Width = (int)(screen.Width - rect.X - indent);
                    }

                    if (rect.Width > screen.Width / 2d)
                    {
                        rect.Width = (int)(screen.Width / 2d);
                    }
                }
                else //Main window to right of center
                {
                    rect.X = indent;
                    rect.Width = (int)(mainLeft - indent);
                }

                // Vertical placement follows the same rule: below a window in the top half, capped
                // at half the screen height, or above a window in the bottom half.
                if (mainTop < screen.Height / 2d)
                {
                    rect.Y = (int)(mainTop + mainHeight * 1.3);
                    if (rect.Y < 0)
                    {
                        rect.Y = indent;
                    }

                    rect.Height = (int)(screen.Height - rect.Y - indent);

                    if (rect.Height > screen.Height / 2d)
                    {
                        rect.Height = (int)(screen.Height / 2d);
                    }
                }
                else
                {
                    rect.Y = indent;
                    rect.Height = (int)(mainTop - indent);
                }
            }

            logger.DebugFormat(
                    string.Format(
                        "ShowOverlay: rect: {0},{1},{2},{3}",
                        rect.X,
                        rect.Y,
                        rect.Height,
                        rect.Width)
                );

            // An overlay placed past the screen edge can get a negative width or height from the
            // subtractions above; Abs keeps the window sizes non-negative.
            rect.Width = Math.Abs(rect.Width);
            rect.Height = Math.Abs(rect.Height);

            overlay.Show();

            // True coordinates are already in window units, so rect is applied as it is, with no
            // DPI conversion.
            if (trueCoordinates)
            {
                overlay.SetText(line);
                overlay.Top = rect.Y;
                overlay.Left = rect.X;
                overlay.Height = rect.Height;
                overlay.Width = rect.Width;
                return;
            }

            double dpiY = PointToWpfCoordinateConverter.GetDpiY();
            double dpiX = PointToWpfCoordinateConverter.GetDpiX();

            overlay.SetText(line);
            overlay.Top = PointToWpfCoordinateConverter.CalculateTop(rect.Y, rect.X, rect.Bottom, rect.Height);
            overlay.Left = PointToWpfCoordinateConverter.CalculateLeft(rect.X, rect.Width);

            logger.DebugFormat(
                    string.Format(
                        "ShowOverlay: new rect: {0},{1},{2},{3} {4}",
                        rect.X,
                        rect.Y,
                        rect.Height,
                        rect.Width,
                        dpiX)
                );

            // Pixel sizes become device-independent units by dpi / Dpi100PercentValue. Example: a
            // dpiY 1.5 times that value turns a height of 600 into 400.
            overlay.Height = dpiY == PointToWpfCoordinateConverter.Dpi100PercentValue ? rect.Height : ((double)rect.Height / dpiY) * PointToWpfCoordinateConverter.Dpi100PercentValue;
            overlay.Width = Math.Abs(dpiX == PointToWpfCoordinateConverter.Dpi100PercentValue ? rect.Width : ((double)rect.Width / dpiX) * PointToWpfCoordinateConverter.Dpi100PercentValue);


            // Word gets a fixed inset: 8 more on the left and 15 less in width.
            if (DocumentManager.ActiveDocumentHandler?.DocumentType == DocumentHandlerType.Word)
            {
                overlay.Left = overlay.Left + 8;
                overlay.Width = overlay.Width - 15;
            }
        }

        #endregion

        #region ISpellCheckProvider

        /// <summary>
        /// An empty languageId picks the active speller; otherwise the speller for that culture is
        /// used. The word is also added to the default wordlist of the active profile's main
        /// culture, which may differ from languageId.
        /// </summary>
        protected static void AddUserWord(string languageId, string word)
        {
            logger.DebugFormat("Add word: {0} in LanguageId: {1}", word, languageId);
            ISpellCheckProvider spellCheckProvider = string.IsNullOrEmpty(languageId)
                ? AppComponentContainer.Resolve<IAppSpellerService>().ActiveSpellCheckProvider
                : AppComponentContainer.Resolve<IAppSpellerService>().GetSpellCheckProvider(new CultureInfo(languageId));
            logger.DebugFormat("SpellCheckProvider: {0}", spellCheckProvider.LanguageTag);

            spellCheckProvider.AddUserWord(word);

            var languageTag = ((BaseApplication)Application.Current).ActiveLanguageProfile.MainCulture.Name;
            AppComponentContainer.Resolve<IAppWordlistService>().CreateWord(
                languageTag,
                word,
                AppComponentContainer.Resolve<IAppWordlistService>().GetDefaultWordlist(languageTag).Id);
        }

        protected static void RemoveUserWord(string languageId, string word)
        {
            ISpellCheckProvider spellCheckProvider = string.IsNullOrEmpty(languageId)
                ? AppComponentContainer.Resolve<IAppSpellerService>().ActiveSpellCheckProvider
                : AppComponentContainer.Resolve<IAppSpellerService>().GetSpellCheckProvider(new CultureInfo(languageId));

            spellCheckProvider.RemoveUserWord(word);

            // Only the first user word whose text matches exactly, case included, is removed from
            // the wordlists. If no entry matches, only the speller changes.
            BoostedWordEx wordEx = AppComponentContainer.Resolve<IAppWordlistService>().GetUserWordsEx(null).FirstOrDefault(x => x.Word == word);
            if (wordEx != null)
            {
                AppComponentContainer.Resolve<IAppWordlistService>().RemoveWord(null, wordEx.Id);
            }
        }

        protected virtual void InitializeCultures()
        {
            logger.Debug("Initializing cultures.");
            // An empty Culture setting leaves the thread cultures and TranslationSource as they
            // are. The language override below then uses whatever culture the thread already had.
            if (!string.IsNullOrEmpty(UserSettings.Culture))
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(UserSettings.Culture);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(UserSettings.Culture);
                TranslationSource.Instance.CurrentCulture = new CultureInfo(UserSettings.Culture);
            }

            // Sets the default Language of every FrameworkElement, which WPF uses for formatting
            // in bindings. WPF rejects a second override for the same type, so this can run only
            // once per process.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag))
                );
        }

        #endregion
    }
}
