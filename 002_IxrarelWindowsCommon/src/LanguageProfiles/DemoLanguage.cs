/*
 * Holds a selectable language for a picker list: its culture, whether it is selected and whether
 * the user may deselect it. The properties are plain auto-properties, so PropertyChanged fires
 * only when OnPropertyChanged is called explicitly.
 */
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Ixrarel.Windows.Common.LanguageProfiles
{
    public class DemoLanguage : INotifyPropertyChanged
    {
        public CultureInfo MainCulture { get; set; }
        public bool IsSelected { get; set; }
        public bool CanBeDeselected { get; set; }

        public DemoLanguage(string cultureString)
        {
            CanBeDeselected = true;
            IsSelected = false;
            // An unknown culture name makes the CultureInfo constructor throw
            // CultureNotFoundException.
            MainCulture = new CultureInfo(cultureString);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
