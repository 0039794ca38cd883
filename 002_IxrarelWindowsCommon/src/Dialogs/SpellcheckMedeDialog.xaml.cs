/*
 * Asks whether grammar checking should be turned on and returns the answer as a SpellCheckMode.
 * The static Show creates the dialog as topmost and shows it modally. The result starts as
 * Default, the accept button sets CheckGrammar, and the later button sets Default. Calls from a
 * non-STA thread are passed to AppDispatcher first.
 */
using System.Windows;
using System.Windows.Threading;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.PredictionCorrection;
using MahApps.Metro.Controls;

namespace Ixrarel.Windows.Common.Dialogs
{
    /// <summary>
    /// Interaction logic for SpellcheckMedeDialog.xaml
    /// </summary>
    public partial class SpellcheckMedeDialog : MetroWindow
    {
         /// <summary>
         /// Has to be assigned before Show is called from a non-STA thread, because Invoke is
         /// called on it.
         /// </summary>
         public static Dispatcher AppDispatcher { get; set; }
        public SpellCheckMode Result { get; set; } = SpellCheckMode.Default;

        public static SpellCheckMode Show(IIxrarelProductConfig ixrarelProductConfig, string header)
        {
            SpellCheckMode inputResult = SpellCheckMode.Default;
            if (System.Threading.Thread.CurrentThread.GetApartmentState() != System.Threading.ApartmentState.STA)
            {
                // Invoke blocks until the repeated call finishes on the dispatcher's thread, so
                // inputResult is filled before it is returned.
                AppDispatcher.Invoke(() => { inputResult = Show(ixrarelProductConfig, header); });
                return inputResult;
            }

            var dialog = new SpellcheckMedeDialog(ixrarelProductConfig, header)
            {
                Topmost = true
            };

            // Blocks until a button, or any other close, ends the dialog. Closing without a button
            // leaves Result at Default.
            dialog.ShowDialog();
            inputResult = dialog.Result;
            return inputResult;
        }

		/// <summary>
		/// Leaves the title and accent at their XAML values.
		/// </summary>
		public SpellcheckMedeDialog()
		{
			InitializeComponent();
		}
		public SpellcheckMedeDialog(IIxrarelProductConfig ixrarelProductConfig, string header)
		{
			InitializeComponent();
			Title = ixrarelProductConfig.ProductName;
			Utilities.SetWindowAccentFromProductConfig(ixrarelProductConfig, this);
		}


		void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            Result = SpellCheckMode.CheckGrammar;
            Close();
        }

        void btnLater_Click(object sender, RoutedEventArgs e)
        {
            Result = SpellCheckMode.Default;
            Close();
        }
    }
}
