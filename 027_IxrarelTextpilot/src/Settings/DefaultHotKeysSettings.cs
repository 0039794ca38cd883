/*
 * Holds the default keyboard shortcuts and the options for selecting suggestions. Most shortcuts
 * default to a string such as "Control+F9", with the modifier and the key joined by '+', and the
 * consumer must turn that string into a HotKeySet. Because DefaultValue only stores metadata, each
 * HotKeySet property starts as null until a reader applies it.
 */
using System.Runtime.CompilerServices;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using MahApps.Metro;

namespace Ixrarel.Textpilot.Settings
{
    using Ixrarel.Windows.Common.Settings;
    using Ixrarel.Windows.Settings;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Ixrarel.Windows.Common;
    using Ixrarel.Windows.Common.PredictionCorrection;
    using Ixrarel.Windows.Common.UI.Toolbar;
    using System.ComponentModel;
    using Ixrarel.Windows.Interop.HookListeners.HotKeys;
    using System.Windows.Interop;

    /// <summary>
    /// Implements IHotKeysSettings as plain auto-properties. Nothing here checks that two actions
    /// hold different key sets.
    /// </summary>
    public class DefaultHotKeysSettings : IHotKeysSettings
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// NonSerialized keeps the store reference out of serialized copies of the hot key
        /// settings.
        /// </summary>
        [NonSerialized]
        private ISettingsStore persistStore;

        public ISettingsStore SettingsStore { get { return persistStore; } }

        /// <summary>
        /// OperationHKeys has no default attribute and no initializer, so it starts as null rather
        /// than an empty list. Callers must create the list before adding groups.
        /// </summary>
        public List<HotkeyGroup> OperationHKeys { get; set; }

        [DefaultValue(SelectSuggestionOptions.TenKeys)]
        public SelectSuggestionOptions ActiveSelectSuggestionType { get; set; }

        [DefaultValue(KeyModifiers.None)]
        public KeyModifiers ActiveKeyModifier { get; set; }

        /// <summary>
        /// The two documented properties after this one carry no DefaultValue, so they start at 0
        /// and false.
        /// </summary>
        [DefaultValue(true)]
        public bool UseSelectSuggestions { get; set; }

        /// <summary>
        /// Number of taps required to activate prediction for a word that we suggest neighter to correcr nor predict 
        /// </summary>
        public int NumberOfTapsForPrediction { get; set; }

        /// <summary>
        /// If corrections is done with key-combos, then this might determine if keys are pressed in and automatically released after the time window closes.
        /// </summary>
        public bool StickyKeySimulation { get; set; }

        [DefaultValue("Control+F9")]
        public HotKeySet OpenDictionaryKey { get; set; }

        /// <summary>
        /// Return, Down and Up are bare key names with no modifier part, unlike the Control+
        /// combinations around them.
        /// </summary>
        [DefaultValue("Return")]
        public HotKeySet SelectPredictionKey { get; set; }

        [DefaultValue("Down")]
        public HotKeySet NextPredictionKey { get; set; }

        [DefaultValue("Up")]
        public HotKeySet PreviousPredictionKey { get; set; }
        [DefaultValue("Control+F11")]
        public HotKeySet ActivateTextPilotInAppButton { get; set; }
        [DefaultValue("Control+F12")]
        public HotKeySet DeactivateTextPilotInAppButton { get; set; }


        [DefaultValue("Control+F10")]
        public HotKeySet SpellCheckersEntireDocumentKey { get; set; }
        [DefaultValue("")]
        public HotKeySet SpellCheckersSelectedTextKey { get; set; }

        [DefaultValue("Control+F2")]
        public HotKeySet LearnUnknownWordsKey { get; set; }

        /// <summary>
        /// "Menu" is the Alt key name in the Keys enumeration, so this default pairs Alt with F12
        /// rather than Control.
        /// </summary>
        [DefaultValue("Menu+F12")]
        public HotKeySet AddReplacementHotkey { get; set; }

        [DefaultValue("Control+F5")]
        public HotKeySet StartReaderKey { get; set; }
        [DefaultValue("Control+F6")]
        public HotKeySet ReadHighlightedTextKey { get; set; }
        [DefaultValue("Control+F7")]
        public HotKeySet ReadPauseKey { get; set; }
        [DefaultValue("Control+F8")]
        public HotKeySet ReadStopKey { get; set; }
        [DefaultValue("")]
        public HotKeySet UndoCorrectionKey { get; set; }

        /// <summary>
        /// DictionaryLookupKey has no DefaultValue, so unlike its neighbours it has no default
        /// string for a reader to apply.
        /// </summary>
        public HotKeySet DictionaryLookupKey { get; set; }

        //Cancel wincomb
        [DefaultValue("Escape")]
        public HotKeySet CancelKey { get; set; }

        [DefaultValue("")]
        public HotKeySet MouseCorrectionKey { get; set; }

        /// <summary>
        /// The correction and dictionary-lookup keys default to single modifier keys (right
        /// Control, left Shift, Alt) rather than key combinations.
        /// </summary>
        [DefaultValue("RControlKey")]
        public HotKeySet KeyboardCorrectionKey { get; set; }

        [DefaultValue("LShiftKey")]
        public HotKeySet MouseDictionaryLookupKey { get; set; }

        [DefaultValue("Menu")]
        public HotKeySet KeyboardDictionaryLookupKey { get; set; }

        [DefaultValue("Control+F3")]
        public HotKeySet PredictionActivationHotkey { get; set; }

    }
}
