/*
 * Code-behind for the appearance settings panel. The abstract AppearancePanel base resolves the
 * shared AppearanceViewModel from the settings window's container, sets it as DataContext, and
 * then calls InitializeControl, which the panel overrides to build its XAML. Reset handlers write
 * default colors or fonts into the settings or the view model, then raise property-change
 * notifications so bound controls refresh. The toolbar-size handler reads and writes user settings
 * through the container and asks the application routine to rebuild the toolbar.
 */
using System.Linq;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Toolbar;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Autofac;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.UI.Helpers;

namespace Ixrarel.Windows.Common.UI.Settings
{
   /// <summary>
   /// Interaction logic for AppearancePanelUC.xaml
   /// </summary>
   public partial class AppearancePanelUC
   {
      /// <summary>
      /// Setting IsInitViewModes around InitializeComponent makes selection-change handlers that
      /// fire while XAML bindings load return early, so building the panel is not taken as a user
      /// change such as a toolbar resize. This runs from the base constructor, after DataContext
      /// has been assigned.
      /// </summary>
      protected override void InitializeControl()
      {
         AppearanceViewModel appearanceViewModel = ((AppearanceViewModel)DataContext);

         appearanceViewModel.IsInitViewModes = true;
         InitializeComponent();
         appearanceViewModel.IsInitViewModes = false;
      }

      /// <summary>
      /// Resolved from the container on every read rather than cached.
      /// </summary>
      IUserSettings UserSettings
      {
         get
         {
            var ctx = SettingsWindow.AppComponentContainer;
            return ctx.Resolve<IUserSettings>();
         }
      }

      /// <summary>
      /// Defaults are written straight into the correction settings object rather than through the
      /// view model, so the two OnPropertyChanged calls are what make bound controls show the new
      /// values. The default font color is the first entry of FontColors, so that list must not be
      /// empty.
      /// </summary>
      private void OnResetToDefaultCorrection(object sender, EventArgs e)
      {
         var settings = SettingsWindow.AppComponentContainer.Resolve<ICorrectionAndPredictionSettings>();
         try
         {
            settings.BackgroundColorCorrection = Utilities.MakeColorFromHex("#8cda74");
         }
         catch (Exception)
         {
         }

         AppearanceViewModel appearanceViewModel = ((AppearanceViewModel)DataContext);
         settings.FontColorCorrection = appearanceViewModel.FontColors.First();

         appearanceViewModel.OnPropertyChanged("BackgroundColorCorrection");
         appearanceViewModel.OnPropertyChanged("FontColorCorrection");
      }

      /// <summary>
      /// Same pattern as the correction reset, applied to the prediction colors. The names passed
      /// to OnPropertyChanged keep the exact casing of the properties, including
      /// BackgroundcolorPrediction.
      /// </summary>
      private void OnResetToDefaultPrediction(object sender, EventArgs e)
      {
         var settings = SettingsWindow.AppComponentContainer.Resolve<ICorrectionAndPredictionSettings>();
         try
         {
            settings.BackgroundcolorPrediction = Utilities.MakeColorFromHex("#82c6f3");
         }
         catch (Exception)
         {
         }

         AppearanceViewModel appearanceViewModel = ((AppearanceViewModel)DataContext);
         settings.FontColorPrediction = appearanceViewModel.FontColors.First();

         appearanceViewModel.OnPropertyChanged("BackgroundcolorPrediction");
         appearanceViewModel.OnPropertyChanged("FontColorPrediction");
      }

      /// <summary>
      /// Allow changing UI locale while app is running
      /// </summary>
      private void UserInterfaceLanguageComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         ((AppearanceViewModel) DataContext)._cultures = null;
      }

      /// <summary>
      /// Selected toolbar size
      /// </summary>
      public ToolbarSizes ToolbarSize
      {
         // Falls back to Large when no user settings object is available.
         get => UserSettings?.ToolbarSize ?? ToolbarSizes.Large;
         set => UserSettings.ToolbarSize = value;
      }

      private void ToolbarSizeComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // Ignores selection changes raised while the panel is being built.
         if (((AppearanceViewModel) DataContext).IsInitViewModes) return;

         // A null selection is set back to the stored size, or Large, instead of being saved.
         if (ToolbarSizeComboBox.SelectedValue == null)
         {
            ToolbarSizeComboBox.SelectedValue = ToolbarSize;
         }
         else
         {
            // When items are added but none are removed, the combo box is only filling in its
            // first selection, so the toolbar is not rebuilt. A real switch from one size to
            // another removes the old item and triggers UpdateToolbar.
            if ((e.RemovedItems.Count != 0) || (e.AddedItems.Count == 0))
            {
               var appRoutine = SettingsWindow.AppComponentContainer.Resolve<IApplicationRoutine>();
               appRoutine.UpdateToolbar();
            }
         }
      }

      private void ResetButton_OnClick(object sender, RoutedEventArgs e)
      {
         AppearanceViewModel appearanceViewModel = ((AppearanceViewModel)DataContext);

         // The defaults are 18 and Segoe UI, and these literals stay in use if the TypefaceEx
         // descriptor cannot be parsed. Only the size and family are taken from the descriptor;
         // its color and decorations are not applied. The view model is set directly and then
         // notified so the font controls refresh.
         double fontSize = 18;
         FontFamily fontFamily = new FontFamily("Segoe UI");
         try
         {
            var defaultFont = new TypefaceEx("Family=Segoe UI;Style=Normal;Weight=Normal;Stretch=Normal;Size=18;Color=#FF010101;UnderlineDecoration=false;StrikethroughDecoration=false");
            fontSize = defaultFont.FontSize;
            fontFamily = defaultFont.FontFamily;
         }
         catch (Exception)
         {
         }

         appearanceViewModel.FontSize = fontSize;
         appearanceViewModel.FontFamily = fontFamily;

         appearanceViewModel.OnPropertyChanged("FontSize");
         appearanceViewModel.OnPropertyChanged("FontFamily");
      }
   }

   public abstract class AppearancePanel : System.Windows.Controls.UserControl
   {
      protected abstract void InitializeControl();

      /// <summary>
      /// DataContext is assigned before InitializeControl so that the override can read the view
      /// model. If resolving throws, the exception is caught and InitializeControl still runs.
      /// </summary>
      protected AppearancePanel()
      {
         try
         {
            var model = SettingsWindow.AppComponentContainer.Resolve<AppearanceViewModel>();
            DataContext = model;
         }
         catch (Exception)
         {
         }

         InitializeControl();
      }
   }
}
