namespace Ixrarel.Windows.Interop.HookListeners.Events
{
    /// <summary>
    /// How a hot key set is handled when its keys are down together.
    /// </summary>
    public enum EventProcessingMode
    {
        /// <summary>
        /// The handler runs on the event processor; the keys still reach the focused application
        /// (a modifier held while reading with the mouse).
        /// </summary>
        Reading,

        /// <summary>
        /// The handler runs on the event processor; the key that completes the set is kept from
        /// the focused application.
        /// </summary>
        Global,

        /// <summary>
        /// The handler runs at once in the hook, so the key is held back before the focused
        /// application sees it (keys of the suggestion window while it is shown).
        /// </summary>
        TelexAndHotKey
    }
}
