using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.ServiceModel;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixrarel.Windows.Common.SpellerServer
{
    /// <summary>
    /// The local JSON service of the browser add-ins (hosted by BaseApplication.StartWcfervices).
    /// POST bodies are JSON objects: "word", "leftContext" and "rightContext" for a word,
    /// "sentence" for a sentence, "text" for text and "char" for a character; a body that is not
    /// a JSON object is taken as the text itself.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AppJsonService : IAppJsonService
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(AppJsonService));

        public delegate void TextRecivedHandler(string text);

        public delegate void NotifyProductAddedHandler();

        /// <summary>
        /// Text an add-in sends on "text" (the answer to a getText broadcast).
        /// </summary>
        public static event TextRecivedHandler OnTextRecived;

        public static event NotifyProductAddedHandler OnNotifyProductAdded;

        public static void removeAllListeners()
        {
            OnTextRecived = null;
        }

        private readonly IAppSpellerService _spellerService;
        private readonly IAppWordlistService _wordlistService;
        private readonly IAppLanguageProfileService _languageProfileService;
        private readonly IReadingService _readingService;
        private readonly IApplicationRoutine _applicationRoutine;
        private readonly IUserSettings _userSettings;
        private readonly ILicensingHelper _licensingHelper;
        private readonly IPredictionAndSuggestionService _predictionAndSuggestionService;
        private readonly ICommonReplacementsHelper _replacementsHelper;
        private readonly IIxrarelProductConfig _config;

        public AppJsonService(IAppSpellerService spellerService, IAppWordlistService wordlistService,
            IAppLanguageProfileService languageProfileService, IReadingService readingService,
            IApplicationRoutine applicationRoutine, IUserSettings userSettings, ILicensingHelper licensingHelper,
            IPredictionAndSuggestionService predictionAndSuggestionService, ICommonReplacementsHelper replacementsHelper,
            IIxrarelProductConfig config)
        {
            _spellerService = spellerService;
            _wordlistService = wordlistService;
            _languageProfileService = languageProfileService;
            _readingService = readingService;
            _applicationRoutine = applicationRoutine;
            _userSettings = userSettings;
            _licensingHelper = licensingHelper;
            _predictionAndSuggestionService = predictionAndSuggestionService;
            _replacementsHelper = replacementsHelper;
            _config = config;
        }

        public PingJsonSvcResult Ping()
        {
            return new PingJsonSvcResult();
        }

        public string NotifyProductAdded()
        {
            OnNotifyProductAdded?.Invoke();
            return "OK";
        }

        public CorrectionJsonSvcResult Correction(Stream data)
        {
            JObject body = ReadBody(data, "word");
            string word = Field(body, "word");
            if (string.IsNullOrEmpty(word))
            {
                return new CorrectionJsonSvcResult();
            }

            bool hasError = _spellerService.ActiveSpellCheckProvider.Check(word).Any();
            var suggestions = hasError
                ? _spellerService.GetSuggestionsWithReplacements(word, null, Field(body, "leftContext"), Field(body, "rightContext"))
                : Enumerable.Empty<Ixrarel.SpellCheckProvider.API.Suggestion>();
            return new CorrectionJsonSvcResult(suggestions) { HasError = hasError };
        }

        public string SentenceCorrection(Stream data)
        {
            string sentence = Field(ReadBody(data, "sentence"), "sentence");
            var detections = string.IsNullOrEmpty(sentence)
                ? null
                : _spellerService.ActiveHomophoneDetectorProvider?.DetectHomophones(sentence);
            return JsonConvert.SerializeObject(new SentenceCorrectionJsonSvcResult(detections ?? Enumerable.Empty<Ixrarel.HomophoneDetectorProvider.API.DetectionResult>()));
        }

        public PredictionJsonSvcResult Prediction(Stream data)
        {
            JObject body = ReadBody(data, "word");
            bool enabled = _userSettings.CorrectionAndPredictionSettings.PredictionEnabled;
            var predictions = enabled
                ? _spellerService.ActiveSpellCheckProvider.GetPredictions(Field(body, "word") ?? string.Empty, Field(body, "leftContext") ?? string.Empty)?.SuggestionList
                : null;
            return new PredictionJsonSvcResult(predictions ?? new List<Ixrarel.SpellCheckProvider.API.Suggestion>()) { isEnabled = enabled };
        }

        public HotKeyJsonResult GetSuggestionHotKeys(Stream data)
        {
            return new HotKeyJsonResult(_userSettings.HotKeysSettings.ActiveSelectSuggestionType,
                _userSettings.CorrectionAndPredictionSettings.ShowKeyCombosCorrection,
                _userSettings.CorrectionAndPredictionSettings.ShowKeyCombosPrediction);
        }

        /// <summary>
        /// The word becomes a user word of the speller and of the profile's default word list.
        /// </summary>
        public string AddWord(string word)
        {
            if (string.IsNullOrWhiteSpace(word))
            {
                return "Error";
            }

            string languageTag = _languageProfileService.ActiveLanguageProfile.MainCulture.Name;
            _spellerService.ActiveSpellCheckProvider.AddUserWord(word);
            _wordlistService.CreateWord(languageTag, word, _wordlistService.GetDefaultWordlist(languageTag).Id);
            return "OK";
        }

        /// <summary>
        /// An add-in tells whether its own text field handles the typing ("true"/"false"); while
        /// it does, the app's own prediction and suggestions are off.
        /// </summary>
        public string SetTpActive(string active, string mode)
        {
            bool isActive;
            if (!bool.TryParse(active, out isActive))
            {
                return "Error";
            }

            Logger.Debug($"SetTpActive {active} {mode}");
            _predictionAndSuggestionService.Enabled = !isActive;
            return "OK";
        }

        /// <summary>
        /// Opens the replacement dialog for the word.
        /// </summary>
        public string AddReplacement(string word)
        {
            _applicationRoutine.Invoke(() =>
            {
                var dialog = new ReplacementDialog(_replacementsHelper, _config, _applicationRoutine) { Topmost = true };
                dialog.TXSWord.Text = word;
                dialog.ShowDialog();
            });
            return "OK";
        }

        public string GetTextFromWeb(Stream data)
        {
            string text = Field(ReadBody(data, "text"), "text");
            OnTextRecived?.Invoke(text);
            return "OK";
        }

        public string SpeekWord(Stream dataStream)
        {
            _readingService.ReadWord(Field(ReadBody(dataStream, "word"), "word"));
            return "OK";
        }

        public string SpeekSentence(Stream dataStream)
        {
            _readingService.SpeakActiveVoice(Field(ReadBody(dataStream, "sentence"), "sentence") ?? string.Empty);
            return "OK";
        }

        public string SpeekSuggestion(Stream data)
        {
            _readingService.ReadWord(Field(ReadBody(data, "word"), "word"), true);
            return "OK";
        }

        /// <summary>
        /// Font and colours of the suggestion lists as CSS rules of the add-ins' classes.
        /// </summary>
        public string GetSettingsCSS()
        {
            var settings = _userSettings.CorrectionAndPredictionSettings;
            string font = settings.Font?.FontFamily?.Source ?? "Segoe UI";
            double size = settings.Font?.FontSize ?? 18;
            return string.Format(CultureInfo.InvariantCulture,
                ".ixrarel-correction{{font-family:'{0}';font-size:{1}px;color:{2};background-color:{3};}}" +
                ".ixrarel-prediction{{font-family:'{0}';font-size:{1}px;color:{4};background-color:{5};}}",
                font, size,
                Css(settings.FontColorCorrection), Css(settings.BackgroundColorCorrection),
                Css(settings.FontColorPrediction), Css(settings.BackgroundcolorPrediction));
        }

        public string GetSettings()
        {
            return _applicationRoutine.GetJsonSettings(_userSettings, _licensingHelper);
        }

        /// <summary>
        /// Every text of this library in the current UI language.
        /// </summary>
        public LocalizationJsonResult GetLocalization()
        {
            ResourceSet set = Properties.Resources.ResourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
            var texts = new List<KeyValuePair<string, string>>();
            foreach (System.Collections.DictionaryEntry entry in set)
            {
                if (entry.Value is string)
                {
                    texts.Add(new KeyValuePair<string, string>((string)entry.Key, Localization.TranslationSource.Instance[(string)entry.Key] ?? (string)entry.Value));
                }
            }
            return new LocalizationJsonResult(texts);
        }

        public string AddToLog(string message, string logLevel)
        {
            switch ((logLevel ?? string.Empty).ToLowerInvariant())
            {
                case "error":
                    Logger.Error(message);
                    break;
                case "warn":
                case "warning":
                    Logger.Warn(message);
                    break;
                case "info":
                    Logger.Info(message);
                    break;
                default:
                    Logger.Debug(message);
                    break;
            }
            return "OK";
        }

        /// <summary>
        /// The user clicked a marked word w of an add-in at screen point (x, y), a being the line
        /// height: the suggestions window opens there with the word's corrections.
        /// </summary>
        public string ClickOnError(string x, string y, string a, string w)
        {
            int left, top, height;
            if (!int.TryParse(x, out left) || !int.TryParse(y, out top))
            {
                return "Error";
            }
            if (!int.TryParse(a, out height))
            {
                height = 0;
            }

            var suggestions = _spellerService.GetSuggestionsWithReplacements(w);
            _applicationRoutine.Invoke(() =>
            {
                _applicationRoutine.UpdateCorrection(this, new WordinfoEventArgsEx(new Ixrarel.Windows.Interop.Documents.WordInfo { Text = w, Left = left, Top = top, Height = height }, suggestions));
                _applicationRoutine.UpdateSuggestionsWindowPosition(left, top, top + height);
            });
            return "OK";
        }

        public string SpellCheckFinished(bool wasIntrupted)
        {
            _applicationRoutine.SpellCheckDocumentFinished(wasIntrupted);
            return "OK";
        }

        public string HideSuggestions()
        {
            _applicationRoutine.HideSuggestionForm(nameof(HideSuggestions));
            return "OK";
        }

        public bool SpeakChar(Stream data)
        {
            string text = Field(ReadBody(data, "char"), "char");
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            _readingService.ReadChar(text[0]);
            return true;
        }

        private static string Css(System.Windows.Media.Color color)
        {
            return string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3:0.##})", color.R, color.G, color.B, color.A / 255.0);
        }

        /// <summary>
        /// The request body as a JSON object; plain text becomes an object holding it under
        /// textField.
        /// </summary>
        private static JObject ReadBody(Stream data, string textField)
        {
            string body;
            using (var reader = new StreamReader(data))
            {
                body = reader.ReadToEnd();
            }

            try
            {
                var token = JToken.Parse(body);
                if (token is JObject)
                {
                    return (JObject)token;
                }
            }
            catch (JsonReaderException)
            {
            }

            return new JObject { [textField] = body };
        }

        private static string Field(JObject body, string name)
        {
            JToken token = body?[name];
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }
    }
}
