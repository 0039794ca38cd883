/*
 * Hotkey settings: the operation hotkey groups and how a suggestion is selected, with change
 * notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixrarel.Windows.Common.Settings;

namespace Ixrarel.Windows.Common.Settings
{
    public interface IHotKeysSettings : Ixrarel.Windows.Settings.ISettings, INotifyPropertyChanged
    {
        List<HotkeyGroup> OperationHKeys { get; set; }
        SelectSuggestionOptions ActiveSelectSuggestionType { get; set; }
    }
}
