using System;

namespace Ixrarel.Windows.Settings
{
    /// <summary>
    /// Keeps named setting values and writes them to their medium. Disposing saves what is
    /// unsaved; after that nothing is written any more.
    /// </summary>
    public interface ISettingsStore : IDisposable
    {
        bool IsDisposed { get; }

        /// <summary>
        /// The value stored under the key, as the given type; false when none is stored or the
        /// stored one cannot be read as that type.
        /// </summary>
        bool TryGetValue(string key, Type type, out object value);

        void SetValue(string key, object value);

        void SaveNow();
    }
}
