/*
 * Declares events reporting a word added to or removed from a dictionary.
 */
using System;

namespace Ixrarel.Windows.Common.Helpers.SpellCheckMonitor
{
    public interface IOfficeDictionaryMonitor
    {
        event Action<string, string> AddWordEvent;
        event Action<string, string> RemoveWordEvent;
    }
}
