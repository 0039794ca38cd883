/*
 * Produces a display label for a CultureInfo. nb-NO and en-GB get fixed labels from the shared
 * TranslationSource, so they follow the app's language. Any other culture uses the framework's
 * DisplayName.
 */
using Ixrarel.Windows.Common.Localization;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters {
    public class CultureNameConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The value must be a CultureInfo. The as-cast gives null for anything else, and the
            // Name access below then throws.
            var c = value as CultureInfo;

            if (c.Name == "nb-NO") {
                var noCulture = TranslationSource.Instance["AdministrationUC_Norway_Culture_Label"];
                return TranslationSource.Instance["AdministrationUC_Norway_Culture_Label"];

            }

            if (c.Name == "en-GB") {
                var noCulture = TranslationSource.Instance["AdministrationUC_Englesh_Culture_Label"];
                return TranslationSource.Instance["AdministrationUC_Englesh_Culture_Label"];

            }

            // For example, "de-DE" falls through to here and is labeled by DisplayName.
            return c.DisplayName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();

        }



    }


}
