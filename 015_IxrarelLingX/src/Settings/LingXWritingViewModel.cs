/*
 * Extends the shared writing settings view model with a PredictionEnabled switch that reads and
 * writes the correction-and-prediction settings directly. Notifications run both ways. A change
 * raised by the settings object is relayed as PredictionEnabled. Setting the flag re-announces the
 * prediction mode list and the active mode, whose Predict entry gets a different label while
 * prediction is off.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Settings;

namespace Ixrarel.LingX.Settings
{
    public class LingXWritingViewModel : WritingViewModel
    {
        public LingXWritingViewModel(ICorrectionAndPredictionSettings correctionAndPredictionSettings, ISpeechsettings speechSettings, IUserSettings basesettings, ILicensingHelper licensingHelper, IAppSpellerService appSpellerService) : 
                                        base(correctionAndPredictionSettings, speechSettings, basesettings, licensingHelper, appSpellerService)
        {
            CorrectionAndPredictionSettings.PropertyChanged += (sender, args) =>
            {
                // Only this property name is relayed, so bindings to the wrapper refresh when the
                // setting is changed outside this view model.
                if (args.PropertyName == "PredictionEnabled")
                    OnPropertyChanged(nameof(PredictionEnabled));
            };
        }

        public bool PredictionEnabled
        {
            get => CorrectionAndPredictionSettings.PredictionEnabled;
            set
            {
                CorrectionAndPredictionSettings.PredictionEnabled = value;
                
                // PredictionModes builds a new list on each read, so this notification makes
                // bindings fetch labels that match the new flag.
                OnPropertyChanged(nameof(PredictionModes));
                OnPropertyChanged(nameof(ActivePredictionMode));
            }
        }

        protected override void UserInterfaceLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            base.UserInterfaceLanguageChanged(sender, e);

            OnPropertyChanged(nameof(PredictionEnabled));
        }

        public override ObservableCollection<EnumWrapper> PredictionModes
        {
            get
            {
                // No list is cached, so every read reflects the current flag and the current
                // translation.
                var collection = new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(PredictionMode)));
                if (!CorrectionAndPredictionSettings.PredictionEnabled)
                {
                    // The Predict item always exists because the list comes from the enum itself.
                    // Its label is swapped for the translated replacement text.
                    collection.First(x => (PredictionMode)x.RealEnum == PredictionMode.Predict).DisplayString = TranslationSource.Instance["WritingPanelUC_PredictOrCorrect_Replacement_label"];
                }
                return collection;
            }
        }
    }
}
