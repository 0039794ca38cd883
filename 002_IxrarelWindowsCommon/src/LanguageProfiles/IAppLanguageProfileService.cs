/*
 * Holds the user's language profiles and the active profile, and raises an event when the active
 * profile changes.
 */
using System;
using System.Collections.Generic;

namespace Ixrarel.Windows.Common.LanguageProfiles
{
    public interface IAppLanguageProfileService
    {
        List<LanguageProfile> LanguageProfiles { get; set; }

        LanguageProfile ActiveLanguageProfile { get; set; }

        event EventHandler LanguageProfileChangedEvent;
    }
}
