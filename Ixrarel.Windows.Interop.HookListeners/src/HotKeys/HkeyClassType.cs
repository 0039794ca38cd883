namespace Ixrarel.Windows.Interop.HookListeners.HotKeys
{
    /// <summary>
    /// Kind of hot key class; the simple select-suggestion keys are the plain keys with no number
    /// or function-key captions.
    /// </summary>
    public enum HkeyClassType
    {
        HctSimpleSelectSuggestionKeys = 0
    }
}
