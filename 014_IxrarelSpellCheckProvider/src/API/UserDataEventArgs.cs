/*
 * Tells UserDataChangedEvent handlers which kind of user data changed; the type is set once at
 * construction.
 */
using System;

namespace Ixrarel.SpellCheckProvider.API
{
    public class UserDataEventArgs : EventArgs
    {
        public UserDataEventArgs(SpellCheckProviderEventType eventType)
        {
            this.EventType = eventType;
        }

        public SpellCheckProviderEventType EventType { get; private set; }
    }
}
