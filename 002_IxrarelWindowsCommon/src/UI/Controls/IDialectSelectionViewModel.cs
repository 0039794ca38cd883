/*
 * Binding contract for a dialect picker. Selected dialects sit in an ObservableCollection so bound
 * lists track changes, alongside control visibility, an error-correction flag and a delete
 * command.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Ixrarel.Windows.Common.LanguageProfiles.Dialect;

namespace Ixrarel.Windows.Common.UI.Controls
{
    public interface IDialectSelectionViewModel
    {
        ObservableCollection<CountyMunicipalityDialect> SelectedDialects { get; }
        Visibility DialectControlsVisible { get; }
        bool CorrectDialectErrors { get; set; }
        ICommand DeleteDialectCommand { get; set; }
    }
}
