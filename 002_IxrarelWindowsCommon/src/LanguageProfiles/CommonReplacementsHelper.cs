/*
 * Adds a word-to-replacement rule for the active language profile's main culture, sending it to
 * the live spell-check provider and storing it in a wordlist. If the replacement would itself be
 * flagged as misspelled and is not yet a user word, the user is first asked whether to add it as a
 * user word. The result tells the caller whether the operation was cancelled.
 */
using System.Linq;
using System.Windows;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.Wordlists;

namespace Ixrarel.Windows.Common.LanguageProfiles
{
    public class CommonReplacementsHelper : ICommonReplacementsHelper
    {
        private readonly IAppWordlistService _appWordlistService;
        private readonly IAppSpellerService _appSpellerService;
        private readonly IAppLanguageProfileService _appLanguageProfileService;
        private readonly IAutofacContainersBridge _containersBridge;
        private IIxrarelProductConfig _ixrarelProductConfig;

        public CommonReplacementsHelper(
            IAppWordlistService appWordlistService,
            IAppSpellerService appSpellerService,
            IAppLanguageProfileService appLanguageProfileService,
            IAutofacContainersBridge containersBridge, IIxrarelProductConfig ixrarelProductConfig)
        {
            _appWordlistService = appWordlistService;
            _appSpellerService = appSpellerService;
            _appLanguageProfileService = appLanguageProfileService;
            _containersBridge = containersBridge;
            _ixrarelProductConfig = ixrarelProductConfig;
        }

        public MessageBoxResult AddReplacement(string word, string replacement, int wordListId)
        {
            var cultureInfo = _appLanguageProfileService.ActiveLanguageProfile.MainCulture;
            // A wordListId below 1, such as 0 or -1, means "use the default wordlist of the active
            // culture"; that id is used for both the user word and the rule.
            var wordListIdToUse = wordListId < 1 ? _appWordlistService.GetDefaultWordlist(cultureInfo.Name).Id : wordListId;
            // if the word will cause spell check error and it doesn't already exist in user words, ask the user
            // whether they want it to be added to user words
            if (_appSpellerService.ActiveSpellCheckProvider.Check(replacement).Any() &&
                _appWordlistService.GetUserWords(cultureInfo.Name).FirstOrDefault(i => i == replacement) == null)
            {
                var result = MessageDialogWithCheckbox.Show(string.Format(TranslationSource.Instance["ReplacementDialog_Ok_Confirm"], replacement),
                    this._ixrarelProductConfig,
                    MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Asterisk);
                // Cancel aborts the whole operation, so no rule is created either. Yes adds the word
                // and then the rule; No adds only the rule.
                if (result == MessageBoxResult.Cancel)
                {
                    return result;
                }
                if (result == MessageBoxResult.Yes)
                {
                    // Storage comes first, then the live provider is told about the new word, then
                    // the document is rechecked so existing error marks for that word can be
                    // cleared.
                    _appWordlistService.CreateWord(cultureInfo.Name, replacement, wordListIdToUse, 0);
                    _appSpellerService.ActiveSpellCheckProvider.AddUserWord(replacement);
                    _containersBridge.RecheckDocument();
                }
            }

            // Reached both when the user answered Yes or No and when no dialog was needed; the
            // rule goes to the provider and to storage, and OK is returned in all these cases.
            _appSpellerService.ActiveSpellCheckProvider.AddUserRule(new UserRule(word, replacement));
            _appWordlistService.CreateRule(cultureInfo.Name, word, replacement, wordListIdToUse);
            return MessageBoxResult.OK;
        }
    }
}
