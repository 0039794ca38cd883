/*
 * Hotkey modifier keys and hotkey groups, each member carrying a Description text.
 */
using System.ComponentModel;

namespace Ixrarel.Windows.Common.Settings
{
    /// <summary>
    /// HotKey modifiers to enable keyboard shortcuts.
    /// </summary>
    public enum KeyModifiers
    {
        /// <summary>
        /// The non-zero values are set explicitly and are not sequential, so casts depend on these
        /// exact numbers; None is an alias of ModifierNone (0).
        /// </summary>
        [Description("HotKeyUC_None")]
        ModifierNone = 0,
        [Description("HotKeyUC_Ctrl")]
        ModifierCtrl = 162,
        [Description("HotKeyUC_Alt")]
        ModifierAlt = 164,
        [Description("HotKeyUC_Shift")]
        ModifierShift = 160,
        None = ModifierNone
    }

    public enum HotKeyGroupType
    {
        [Description("HotKeyUC_GlobalHotkeys")]
        HkgGlobal = 0,
        [Description("HotKeyUC_SuggestionHotkeys")]
        HkgSuggestion = 1,
        /// <summary>
        /// Speach and Operation are aliases of HkgGlobal (0).
        /// </summary>
        Speach = HkgGlobal,
        Operation = HkgGlobal
    }
}
