/*
 * Flattens the user's correction, prediction, hotkey and speech settings and some licence flags
 * into one dynamic ExpandoObject, then serializes it to a JSON string with Newtonsoft.Json.
 * GetJsonSettings drives the whole path: convertColor turns each stored colour into a CSS rgba()
 * string and GetOperationItemsForDisplay builds the flat list of enabled hotkeys. Each settings
 * section is read only when it is non-null; a missing section is logged through the class logger
 * and its keys are left out of the JSON. An exception while filling stops further filling and is
 * logged, and the keys set so far are still serialized.
 */
using Autofac;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using Ixrarel.Windows.TXControls;
using log4net;
using System;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Ixrarel.Windows.Common.CommonHelpers
{
    public abstract partial class BaseApplication : Application, Reading.IApplicationRoutine, LanguageProfiles.IAppLanguageProfileService
    {
        /// <summary>
        /// A WPF colour string ("#AARRGGBB") as a CSS rgba() value for the browser add-ins.
        /// </summary>
        private static string convertColor(string color)
        {
            // ConvertFromString accepts forms such as "#AARRGGBB"; a string it cannot parse
            // throws, which reaches the catch in GetJsonSettings and leaves every later key unset.
            var c = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color);
            // Invariant culture keeps the alpha's decimal point a dot in any locale, and "0.##"
            // rounds it to two places: "#80FF0000" gives R=255, G=0, B=0 and A=128, so 128/255 ≈
            // 0.502 and the result is "rgba(255,0,0,0.5)". An alpha of 255 prints as "1".
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3:0.##})", c.R, c.G, c.B, c.A / 255.0);
        }

        /// <summary>
        /// The enabled hotkeys of all groups as their translated name and key combination.
        /// </summary>
        private static object GetOperationItemsForDisplay(IUserSettings userSettings)
        {
            // Groups whose HotkeyItems is null are skipped. A name with no translation falls back
            // to its raw value, and the lowercase anonymous members become the JSON keys "name"
            // and "keys".
            return userSettings.HotKeysSettings.OperationHKeys
                .Where(g => g.HotkeyItems != null)
                .SelectMany(g => g.HotkeyItems)
                .Where(h => h.Enabled)
                .Select(h => new { name = Localization.TranslationSource.Instance[h.Name] ?? h.Name, keys = h.HotkeyDisplayString })
                .ToList();
        }

        public string GetJsonSettings(IUserSettings userSettings, ILicensingHelper licenseHelper)
        {
            // An ExpandoObject serializes as a JSON object whose keys are the member names exactly
            // as assigned, casing included, so a key that is never assigned is absent rather than
            // null.
            dynamic jsonObj = new ExpandoObject();
            try
            {
                if (userSettings != null)
                {
                    if (licenseHelper != null)
                    {
                        jsonObj.project = licenseHelper.ProductName;
                        // School status counts only without the Pluss licence: IsPluss=true with
                        // IsSchool=true gives false.
                        jsonObj.isSchool = !licenseHelper.IsPluss && licenseHelper.IsSchool;
                        jsonObj.addreplacementAvaliable = licenseHelper.IsAddreplacementButtonAvaliable;
                    }
                    else
                    {
                        logger.Error("GetJsonSettings: licenseHelper is null");
                    }

                    if (userSettings.CorrectionAndPredictionSettings != null)
                    {
                        jsonObj.showHotkeysPrediction = userSettings.CorrectionAndPredictionSettings.ShowKeyCombosPrediction;
                        jsonObj.showHotkeysCorrection = userSettings.CorrectionAndPredictionSettings.ShowKeyCombosCorrection;
                        // Each colour goes through its string form into convertColor. A parse
                        // failure there throws, so none of the keys assigned after it appear in
                        // the JSON.
                        jsonObj.backgroundColorCorrection = convertColor(userSettings.CorrectionAndPredictionSettings.BackgroundColorCorrection.ToString());
                        jsonObj.backgroundColorPrediction = convertColor(userSettings.CorrectionAndPredictionSettings.BackgroundcolorPrediction.ToString());
                        jsonObj.fontColorCorrection = convertColor(userSettings.CorrectionAndPredictionSettings.FontColorCorrection.ToString());
                        jsonObj.fontColorPrediction = convertColor(userSettings.CorrectionAndPredictionSettings.FontColorPrediction.ToString());
                        jsonObj.numberOfSuggestions = userSettings.CorrectionAndPredictionSettings.NumberOfSuggestions;
                        jsonObj.predictionFollowCaret = userSettings.CorrectionAndPredictionSettings.PredictionFollowCaret;
                        // Both flags come from one PredictionType, so at most one of them is true,
                        // and any other mode value makes both false.
                        jsonObj.predictWordAfterSpace = userSettings.CorrectionAndPredictionSettings.PredictionType == PredictionMode.PredictNextWord;
                        jsonObj.suggestWordBeforeSpace = userSettings.CorrectionAndPredictionSettings.PredictionType == PredictionMode.PredictThisWordOnly;
                        jsonObj.predictionEnabled = userSettings.CorrectionAndPredictionSettings.PredictionEnabled;
                        // Correction counts as enabled only in SuggestCorrection mode.
                        jsonObj.corectionEnabled = userSettings.CorrectionAndPredictionSettings.CorrectionType == CorrectionMode.SuggestCorrection;
                        jsonObj.showDividingLines = userSettings.CorrectionAndPredictionSettings.ShowDividingLines;
                        jsonObj.CurrentCheckMode = userSettings.CorrectionAndPredictionSettings.CurrentCheckMode;

                        if (userSettings.CorrectionAndPredictionSettings.Font != null)
                        {
                            if (userSettings.CorrectionAndPredictionSettings.Font.FontFamily != null)
                            {
                                // Source is the family name string that the JSON carries as
                                // "font".
                                jsonObj.font = userSettings.CorrectionAndPredictionSettings.Font.FontFamily.Source;
                            }
                            else
                            {
                                logger.Error("GetJsonSettings: userSettings.CorrectionAndPredictionSettings.Font.FontFamily is null");
                            }
                            // fontSize is still set when FontFamily is null, so "font" can be
                            // absent while "fontSize" is present.
                            jsonObj.fontSize = userSettings.CorrectionAndPredictionSettings.Font.FontSize;
                        }
                        else
                        {
                            logger.Error("GetJsonSettings: userSettings.CorrectionAndPredictionSettings.Font is null");
                        }
                    }

                    if (userSettings.HotKeysSettings != null)
                    {
                        // "hotkeys" covers the enabled items of every group, unlike the three
                        // suggestion-specific arrays set next.
                        jsonObj.hotkeys = GetOperationItemsForDisplay(userSettings);

                        // The three arrays come from the suggestion hotkey group; without it they
                        // stay empty.
                        var currentHotkeySetGroup = userSettings.HotKeysSettings.OperationHKeys.FirstOrDefault(x => x.Name == HotKeyGroupType.HkgSuggestion);

                        // These defaults ensure the three keys always serialize, as [] when
                        // nothing overrides them.
                        jsonObj.nextHotkey = new string[] { };
                        jsonObj.previousHotkey = new string[] { };
                        jsonObj.selectHotkey = new string[] { };
                        if (currentHotkeySetGroup != null)
                        {
                            // Items are matched by their name constant; the first match wins, and a
                            // disabled item leaves its array empty.
                            var nextHKGroup = currentHotkeySetGroup.HotkeyItems.FirstOrDefault(x => x.Name == UI.Helpers.AppHotkeysMethodsHolder.HotKeyUC_NextSuggestion);
                            var previousHKGroup = currentHotkeySetGroup.HotkeyItems.FirstOrDefault(x => x.Name == UI.Helpers.AppHotkeysMethodsHolder.HotKeyUC_PreviousSuggestion);
                            var selectHKGroup = currentHotkeySetGroup.HotkeyItems.FirstOrDefault(x => x.Name == UI.Helpers.AppHotkeysMethodsHolder.HotKeyUC_ChoseSuggestion);
                            if (nextHKGroup != null && nextHKGroup.Enabled)
                                jsonObj.nextHotkey = nextHKGroup.HotKeys;
                            if (previousHKGroup != null && previousHKGroup.Enabled)
                                jsonObj.previousHotkey = previousHKGroup.HotKeys;
                            if (selectHKGroup != null && selectHKGroup.Enabled)
                                jsonObj.selectHotkey = selectHKGroup.HotKeys;
                        }
                    }
                    else
                    {
                        logger.Error("GetJsonSettings: userSettings.HotKeysSettings is null");
                    }

                    if (userSettings.SpeechSettings != null)
                    {
                        jsonObj.readCorrectWords = userSettings.SpeechSettings.ReadCorrectWords;
                        jsonObj.readMisspelledWords = userSettings.SpeechSettings.ReadMisspelledWords;
                        jsonObj.readSentences = userSettings.SpeechSettings.ReadSentences;
                        // Any character speech option other than DisableSpeech counts as reading
                        // characters.
                        jsonObj.readChar = userSettings.SpeechSettings.ActiveCharacterSpechOption != CharacterSpechType.DisableSpeech;
                    }
                    else
                    {
                        logger.Error("GetJsonSettings: userSettings.SpeechSettings is null");
                    }
                }
                else
                {
                    logger.Error("GetJsonSettings: userSettings is null");
                }

                // These two flags are set even when userSettings is null, as long as nothing above
                // threw.
                jsonObj.allowIgnoreAction = true;
                jsonObj.allowAddNewAction = true;

                // The licensing helper resolved here comes from the container and is separate from
                // the licenseHelper argument, so this flag can be set even when that argument was
                // null. A failed resolve is caught below.
                jsonObj.allowReplaceAction = AppComponentContainer.Resolve<ILicensingHelper>().IsAddreplacementButtonAvaliable;
            }
            catch (Exception ex)
            {
                // The exception is only logged, and execution falls through so the partial object
                // is still returned.
                logger.Error("Exception in GetJsonSettings", ex);
            }

            // Serialization runs outside the try, so an object with no keys still yields "{}",
            // while an error thrown here reaches the caller.
            string sJsonObj = Newtonsoft.Json.JsonConvert.SerializeObject(jsonObj);
            return sJsonObj;
        }
    }
}
