/*
 * Exposes user rules and user words from the wordlist service as ObservableCollections. Each
 * property read queries the service again and builds a new collection. As a result, two reads give
 * different instances, and changes made to a returned collection are not kept by the view model.
 */
using System.Collections.ObjectModel;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.Wordlists;

namespace Ixrarel.Windows.Common.UI.Settings
{
    class SpellerTesterViewModel : ViewModelBase
    {
        private IAppWordlistService _appWordlistService;

        public SpellerTesterViewModel(IAppWordlistService appWordlistService)
        {
            _appWordlistService = appWordlistService;
        }

        public ObservableCollection<UserRuleExt> UserRules
        {
            get
            {
                var userRulesExw = _appWordlistService.GetUserRules(null, 0);
                return new ObservableCollection<UserRuleExt>
                    (
                        userRulesExw
                    );
            }
        }
        public ObservableCollection<BoostedWordEx> UserWords
        {
            get
            {
                var userRulesExw = _appWordlistService.GetUserWordsEx(null);
                return new ObservableCollection<BoostedWordEx>
                (
                        userRulesExw
                    );
            }
        }
    }
}
