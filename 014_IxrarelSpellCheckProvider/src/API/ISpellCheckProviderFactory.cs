/*
 * Creates providers from configuration keys and reports which keys are supported; the
 * sorting-dynamics variant takes the obsolete base key type, so derived keys also fit.
 */
using System.Collections.Generic;

namespace Ixrarel.SpellCheckProvider.API
{
    public interface ISpellCheckProviderFactory
    {
        ISpellCheckProvider CreateSpellCheckProvider(SpellCheckerConfigurationKey spellCheckerConfigurationKey);
        ISpellCheckProvider CreateSpellCheckProviderWithSortingDynamics(WordListConfigurationKey wordListConfigurationKey);
        bool IsSupported(SpellCheckerConfigurationKey spellCheckerConfigurationKey);
        IEnumerable<SpellCheckerConfigurationKey> SupportedConfigurations { get; }
    }
}
