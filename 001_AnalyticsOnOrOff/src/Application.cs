/*
 * Picks a translation resource dictionary at startup from the two-letter language prefix of the
 * current thread culture. It merges that dictionary into the application resources, so window text
 * and message lookups resolve to that language.
 */
using System;
using System.Windows;

namespace AnalyticsOnOrOff
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            SetLanguageDictionary();
        }

        private void SetLanguageDictionary()
        {
            var translationsDictionary = new ResourceDictionary();
            // For a culture such as "nl-BE" the prefix becomes "NL", so regional variants of a
            // language share one dictionary.
            var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture.Name.Substring(0, 2).ToUpperInvariant();

            switch (currentCulture)
            {
                case "NB":
                    translationsDictionary.Source = new Uri(@"Translations\Translations.nb.xaml", UriKind.Relative);
                    break;
                case "NL":
                    translationsDictionary.Source = new Uri(@"Translations\Translations.nl.xaml", UriKind.Relative);
                    break;
                case "SV":
                    translationsDictionary.Source = new Uri(@"Translations\Translations.sv.xaml", UriKind.Relative);
                    break;
                
                default:
                    translationsDictionary.Source = new Uri(@"Translations\Translations.xaml", UriKind.Relative);
                    break;
            }

            // Adding to the merged dictionaries keeps any resources already declared on the
            // application. The message keys that MainWindow reads through
            // Application.Current.FindResource come from this dictionary.
            this.Resources.MergedDictionaries.Add(translationsDictionary);
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
        }
    }
}
