/*
 * Default hotkey settings. Suggestion selection defaults to function keys through its attribute,
 * while OperationHKeys has no default and stays null until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.Windows.Settings;

namespace Ixrarel.LingX.Settings
{
    public class DefaultHotKeysSettings: IHotKeysSettings
    {
        public ISettingsStore SettingsStore { get; }

        public List<HotkeyGroup> OperationHKeys { get; set; }

        [DefaultValue(SelectSuggestionOptions.FunctionKeys)]
        public SelectSuggestionOptions ActiveSelectSuggestionType { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
