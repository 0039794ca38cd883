namespace Ixrarel.Windows.Settings
{
    /// <summary>
    /// Base of every settings interface: a group of typed values kept in a settings store.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// The store the values live in (null for a plain defaults object).
        /// </summary>
        ISettingsStore SettingsStore { get; }
    }
}
