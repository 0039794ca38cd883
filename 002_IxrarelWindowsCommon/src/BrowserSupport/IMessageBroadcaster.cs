/*
 * Declares the message categories and command kinds a browser broadcaster uses, and the contract
 * for sending a payload on a named channel, either as an object or as a ready JSON string.
 */
using System.ComponentModel;

namespace Ixrarel.Windows.Common.BrowserSupport
{
    public enum BroadcasterMessegeType
    {
        Setting,
        Command,
        Info,
        Activate
    }

    /// <summary>
    /// Each command pairs its enum name with a different Description string, for example
    /// SpellCheckStop with "stopSpellCheck".
    /// </summary>
    public enum BroadcasterCommandType
    {
        [Description("insertText")]
        InsertText,
        [Description("insertDictionaryText")]
        InsertTextFromDictionary,
        [Description("ReplaceWord")]
        ReplaceWord,
        [Description("spellCheckIgnored")]
        SpellCheckIgnored,
        [Description("spellCheckLearnedWord")]
        SpellCheckLearnedWord,
        [Description("spellCheckAddedReplacement")]
        SpellCheckAddedReplacement,
        [Description("stopSpellCheck")]
        SpellCheckStop,
        [Description("sentenceReplace")]
        SentenceReplace,
        [Description("serviceRefreshPage")]
        RefreshActivePage
    }

    public interface IMessageBroadcaster
    {
        /// <summary>
        /// Both overloads default the channel to "ixrarelBroadcast", so callers that leave it out
        /// all send on the same channel.
        /// </summary>
        void Broadcast(object jsoserializableObject, BroadcasterMessegeType type, string channel = "ixrarelBroadcast");
        void Broadcast(string jsonObjectAsString, BroadcasterMessegeType type, string channel = "ixrarelBroadcast");
    }
}
