/*
 * Holds the startup wizard's bindable state: the tab index, the visibility of the dialect tab and
 * its controls, the selected dialects and the localized labels. Its auto-properties raise no
 * change events when set, so the window sets them and then calls UpdateViewModel, which raises
 * notifications for the bound names in one batch.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Ixrarel.Windows.Common.LanguageProfiles.Dialect;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.UI.Helpers;

namespace Ixrarel.Windows.Common.UI.Startup
{
    public class StartupWizardViewModel : INotifyPropertyChanged, IDialectSelectionViewModel
    {
        /// <summary>
        /// Raises its own collection change events, so no UpdateViewModel call is needed when items
        /// are added or removed.
        /// </summary>
        public ObservableCollection<CountyMunicipalityDialect> SelectedDialects { get; } = new ObservableCollection<CountyMunicipalityDialect>();
        /// <summary>
        /// Public field set by the window's constructor; until then WelcomeTabHeader formats a null
        /// product name.
        /// </summary>
        public IIxrarelProductConfig IxrarelProductConfig;

        public StartupWizardViewModel()
        {
            // Bound to each dialect entry's delete action, which passes the entry as the command
            // parameter.
            DeleteDialectCommand = new DelegateCommand(DeleteDialectItem);
        }

        public int SelectedTabIndex { get; set; }

        public string NextButtonLabel => TranslationSource.Instance["StartupWizardNextButtonFinishText"];

        public string WelcomeTabHeader =>
            string.Format(TranslationSource.Instance["StartupWizard_Welcome_TabHeader"],
                          IxrarelProductConfig?.ProductName);


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Throws if IxrarelProductConfig is not set yet, unlike WelcomeTabHeader, which tolerates
        /// null.
        /// </summary>
        public string ProductName => IxrarelProductConfig.ProductName;

        /// <summary>
        /// Call this after changing any of these properties; none of them notifies on its own.
        /// </summary>
        public void UpdateViewModel()
        {
            OnPropertyChanged(nameof(SelectedTabIndex));
            OnPropertyChanged(nameof(NextButtonLabel));
            OnPropertyChanged(nameof(DialectControlsVisible));
            OnPropertyChanged("DemoLanguages");
            OnPropertyChanged(nameof(DialectTabVisible));
            OnPropertyChanged(nameof(WelcomeTabHeader));
        }

        public Visibility DialectControlsVisible { get; set; }

        public Visibility DialectTabVisible { get; set; }

        public bool CorrectDialectErrors { get; set; }

        public ICommand DeleteDialectCommand { get; set; }

        /// <summary>
        /// Throws if the parameter is not a CountyMunicipalityDialect; removing an item that is not
        /// in the list changes nothing, and removing the last item switches CorrectDialectErrors
        /// off and notifies.
        /// </summary>
        private void DeleteDialectItem(object item)
        {
            var selectedDialect = (CountyMunicipalityDialect) item;
            SelectedDialects.Remove(selectedDialect);

            if (!SelectedDialects.Any())
            {
                CorrectDialectErrors = false;
                OnPropertyChanged(nameof(CorrectDialectErrors));
            }
        }

        public bool CorrectVisualErrors { get; set; }
    }
}
