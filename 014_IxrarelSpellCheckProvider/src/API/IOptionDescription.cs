/*
 * Describes one provider option by its id, giving text for display as a description, a heading and
 * a set of labels.
 */
using System.Collections.Generic;
using Ixrarel.SpellCheckProvider.Core;
using Ixrarel.SpellCheckProvider.Utilities;

namespace Ixrarel.SpellCheckProvider.API
{
    public interface IOptionDescription
    {
        string Id { get; }
        string Description { get; }
        string Heading { get; }
        IEnumerable<string> Labels { get; }
    }
}
