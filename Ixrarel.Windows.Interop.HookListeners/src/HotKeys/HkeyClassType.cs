namespace Ixrarel.Windows.Interop.HookListeners.HotKeys
{
    /// <summary>
    /// Classes of select-suggestion hot keys. The simple class is the one with no combination keys
    /// to pick a suggestion: the constant zero, which C# lets stand for the zero member of any enum
    /// a caller compares it with (SelectSuggestionOptions.DontUse).
    /// </summary>
    public static class HkeyClassType
    {
        public const int HctSimpleSelectSuggestionKeys = 0;
    }
}
