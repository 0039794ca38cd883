/*
 * Makes a one-way binding to the shared TranslationSource indexer, so a bound property shows the
 * translated string for the given key.
 */
namespace Ixrarel.Windows.Common.Localization
{
    using System.Windows.Data;

    public class LocalizationExtension : Binding
    {
        public LocalizationExtension(string name)
            : base("[" + name + "]")
        {
            this.Mode = BindingMode.OneWay;
            this.Source = TranslationSource.Instance;
        }
    }
}
