/*
 * Shows the scanner settings on a WPF page and keeps them in step with App.Engine. The constructor
 * loads the XAML controls and fills in localized captions. It then copies each engine setting into
 * dependency properties or radio buttons while IsInitializing is true. After that, each event
 * handler writes one changed value straight back to App.Engine or runs an engine action, and it
 * skips this while IsInitializing is still set. UpdateSkin swaps icons from a resource dictionary
 * the caller supplies, and each method logs its own exceptions through ErrorHandlerCommon.LogError
 * instead of letting them reach the caller.
 */
namespace RalveVex.Views.Pages.Settings
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    using Talsatec;

    using static RalveVex.Resources.I18N.Settings;
    using RalveVex.Views.Windows;

    /// <summary>
    /// Interaction logic for ScanPage.xaml
    /// </summary>
    public partial class ScanPage : Page
    {
        #region Properties

        /// <summary>
        ///  Identifies the ShowGraphics dependency property
        /// </summary>
        public static readonly DependencyProperty ShowGraphicsProperty
            = DependencyProperty.Register("ShowGraphics", typeof(bool), typeof(ScanPage));
        /// <summary>
        /// The show graphics
        /// </summary>
        public bool ShowGraphics
        {
            // Registered without property metadata, so this reads false until InitSettings copies
            // App.Engine.ScanShowGraphics into it.
            get => (bool)GetValue(ShowGraphicsProperty);
            set => SetValue(ShowGraphicsProperty, value);
        }

        /// <summary>
        ///  Identifies the ScanLanguageList dependency property
        /// </summary>
        public static readonly DependencyProperty ScanLanguageListProperty
            = DependencyProperty.Register("ScanLanguageList", typeof(ObservableCollection<string>), typeof(ScanPage));
        /// <summary>
        ///    Gets or sets the scan language list.
        /// </summary>
        public ObservableCollection<string> ScanLanguageList
        {
            // Registered without metadata, so this is null until InitSettings assigns the list
            // that GetScanLanguageList builds.
            get => (ObservableCollection<string>)GetValue(ScanLanguageListProperty);
            set => SetValue(ScanLanguageListProperty, value);
        }

        /// <summary>
        ///  Identifies the CurrentScanLanguageIndex dependency property
        /// </summary>
        public static readonly DependencyProperty CurrentScanLanguageIndexProperty
            = DependencyProperty.Register("CurrentScanLanguageIndex", typeof(int), typeof(ScanPage));
        /// <summary>
        /// The current scan language index
        /// </summary>
        public int CurrentScanLanguageIndex
        {
            // Defaults to 0 until InitSettings copies the engine's index in;
            // CbxScanLanguage_SelectionChanged reads it back to update the engine.
            get => (int)GetValue(CurrentScanLanguageIndexProperty);
            set => SetValue(CurrentScanLanguageIndexProperty, value);
        }

        /// <summary>
        ///  Identifies the PreviewScan dependency property
        /// </summary>
        public static readonly DependencyProperty PreviewScanProperty
            = DependencyProperty.Register("PreviewScan", typeof(bool), typeof(ScanPage));
        /// <summary>
        /// The preview scan
        /// </summary>
        public bool PreviewScan
        {
            get => (bool)GetValue(PreviewScanProperty);
            set => SetValue(PreviewScanProperty, value);
        }

        /// <summary>
        ///  Identifies the Proofread dependency property
        /// </summary>
        public static readonly DependencyProperty ProofreadProperty
            = DependencyProperty.Register("Proofread", typeof(bool), typeof(ScanPage));
        /// <summary>
        /// The proofread
        /// </summary>
        public bool Proofread
        {
            get => (bool)GetValue(ProofreadProperty);
            set => SetValue(ProofreadProperty, value);
        }

        /// <summary>
        ///  Identifies the ViewResult dependency property
        /// </summary>
        public static readonly DependencyProperty ViewResultProperty
            = DependencyProperty.Register("ViewResult", typeof(bool), typeof(ScanPage));
        /// <summary>
        /// The view result
        /// </summary>
        public bool ViewResult
        {
            get => (bool)GetValue(ViewResultProperty);
            set => SetValue(ViewResultProperty, value);
        }

        /// <summary>
        ///  Identifies the AdvancedSaveOptions dependency property
        /// </summary>
        public static readonly DependencyProperty AdvancedSaveOptionsProperty
            = DependencyProperty.Register("AdvancedSaveOptions", typeof(bool), typeof(ScanPage));
        /// <summary>
        /// The advanced save options
        /// </summary>
        public bool AdvancedSaveOptions
        {
            get => (bool)GetValue(AdvancedSaveOptionsProperty);
            set => SetValue(AdvancedSaveOptionsProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is initializing.
        /// </summary>
        private bool IsInitializing { get; set; }

        /// <summary>
        /// Gets the owning settings window
        /// </summary>
        private SettingsWindow Owner { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanPage"/> class.
        /// </summary>
        /// <param name="owner"></param>
        public ScanPage(SettingsWindow owner)
        {
            try
            {
                // Set before InitializeComponent so that any handler running while the controls
                // are built, or while InitSettings assigns values, leaves App.Engine untouched.
                this.IsInitializing = true;
                // Must run before DoI18n and InitSettings, because the named controls they assign
                // to exist only once the XAML has been loaded.
                this.InitializeComponent();
                this.Owner = owner;

                this.DoI18n();
                this.InitSettings();
                // Cleared only after every value is loaded; from here on each handler passes user
                // changes through to the engine.
                this.IsInitializing = false;
            }
            catch (Exception ex)
            {
                // A failure in any step above is logged and the page is still constructed, keeping
                // whatever captions and values were set before the exception.
                ErrorHandlerCommon.LogError(ex);
            }
        }

        #endregion

        private void DoI18n()
        {
            // Replaces captions and tooltips with strings from the localized Scan resources. The
            // assignments run in order, so an exception stops at the failing control and leaves
            // every later one unchanged.
            try
            {
                this.groupFormat.Header = Scan.GroupFormat_Text;

                this.radKeepFormat.Content = Scan.RadKeepFormat_Text;
                this.radSimplifyFormat.Content = Scan.RadSimplifyFormat_Text;
                this.chkShowGraphics.Content = Scan.ChkShowGraphics_Text;
                this.groupScanning.Header = Scan.GroupScanning_Text;

                this.lblScanLanguage.Content = Scan.LblScanLanguage_Text;

                this.chkPreviewScan.Content = Scan.ChkPreviewScan_Text;
                this.chkProofread.Content = Scan.ChkProofread_Text;
                this.chkAdvancedSaveOptions.Content = Scan.ChkAdvancedSaveOptions_Text;

                this.chkViewResult.Content = Scan.ChkViewResult_Text;

                // The wizard button's caption goes to its inner btnScannerWizard_Caption element,
                // while its tooltip further down is set on the button itself.
                this.btnScannerWizard_Caption.Text = Scan.BtnScannerWizard_Text;
                this.btnReset.Content = Scan.BtnReset_Text;

                this.chkPreviewScan.ToolTip = Scan.ChkPreviewScan_ToolTip;
                this.chkProofread.ToolTip = Scan.ChkProofread_ToolTip;
                this.chkAdvancedSaveOptions.ToolTip = Scan.ChkAdvancedSaveOptions_ToolTip;
                this.chkViewResult.ToolTip = Scan.ChkViewResult_ToolTip;
                this.btnScannerWizard.ToolTip = Scan.BtnScannerWizard_ToolTip;
                this.btnReset.ToolTip = Scan.BtnReset_ToolTip;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Initializes the settings.
        /// </summary>
        public void InitSettings()
        {
            // Copies each current engine setting onto the page. It does not set IsInitializing
            // itself; the constructor wraps this call in that flag.
            try
            {
                // Only the two known format levels select a radio button; any other value leaves
                // both unchanged. Checking one raises its Checked event, which the handlers below
                // ignore while IsInitializing is true.
                switch (App.Engine.ScanFormat)
                {
                    case Talsatec.ClsInterface.ScanningFormatLevel.ScanFormatKeepFormat:
                        this.radKeepFormat.IsChecked = true;

                        break;

                    case Talsatec.ClsInterface.ScanningFormatLevel.ScanFormatSimplifyFormat:
                        this.radSimplifyFormat.IsChecked = true;

                        break;
                }

                this.ShowGraphics = App.Engine.ScanShowGraphics;

                // The list is assigned before the index so that the index refers to items already
                // present; the engine's index is taken as is, with no check against the list's
                // count.
                this.ScanLanguageList = this.GetScanLanguageList();
                this.CurrentScanLanguageIndex = App.Engine.ScanLanguageIndex;

                this.PreviewScan = App.Engine.ScanPreview;
                this.Proofread = App.Engine.ScanProofread;
                this.ViewResult = App.Engine.ScanViewResult;
                this.AdvancedSaveOptions = App.Engine.AdvancedSaveOptions;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///    Gets the scan language list.
        /// </summary>
        private ObservableCollection<string> GetScanLanguageList()
        {
            // Created before the try, so the method returns an empty list, or the items added
            // before a failure, rather than null when the engine call or the enumeration throws.
            var list = new ObservableCollection<string>();
            try
            {
                foreach (var item in App.Engine.GetScanLanguages().ToIEnumerableString())
                {
                    list.Add(item);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }

            return list;
        }

        #region Events

        /// <summary>
        ///    Updates the skin.
        /// </summary>
        public void UpdateSkin(ResourceDictionary settingsDict)
        {
            // Looks up four image resources by key in the caller's dictionary. A value that is not
            // an ImageSource throws InvalidCastException, which is logged and leaves the later
            // images unchanged.
            try
            {
                this.imgKeepFormat.Source = (System.Windows.Media.ImageSource)settingsDict["Icon_ScanKeepFormat"];
                this.imgSimplifyFormat.Source = (System.Windows.Media.ImageSource)settingsDict["Icon_ScanSimplifyFormat"];

                this.imgShowGraphics.Source = (System.Windows.Media.ImageSource)settingsDict["Icon_ScanGraphics"];

                // As with its caption, the wizard button's icon is set on an inner element rather
                // than on the button.
                this.btnScannerWizard_Image.Source = (System.Windows.Media.ImageSource)settingsDict["Icon_ScanSettings"];
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Handles the Checked event of the radKeepFormat control.
        /// </summary>
        private void RadKeepFormat_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Skipped during construction, when InitSettings checking this button would
                // otherwise write back the value it has just read.
                if (!this.IsInitializing)
                {
                    App.Engine.ScanFormat = Talsatec.ClsInterface.ScanningFormatLevel.ScanFormatKeepFormat;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Handles the Checked event of the radSimplifyFormat control.
        /// </summary>
        private void RadSimplifyFormat_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same guard as RadKeepFormat_Checked. This page has no Unchecked handler for
                // either radio button, so checking the other button is what changes the engine's
                // format.
                if (!this.IsInitializing)
                {
                    App.Engine.ScanFormat = Talsatec.ClsInterface.ScanningFormatLevel.ScanFormatSimplifyFormat;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Handles the Checked event of the chkShowGraphics control.
        /// </summary>
        private void ChkShowGraphics_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.IsInitializing)
                {
                    // Writes the page's ShowGraphics property rather than reading the sender, so
                    // that property must already hold the new checkbox state when this runs.
                    App.Engine.ScanShowGraphics = this.ShowGraphics;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Handles the SelectionChanged event of the cbxScanLanguage control.
        /// </summary>
        private void CbxScanLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!this.IsInitializing)
                {
                    // The int index is narrowed to short before it is handed to the engine: 3 is
                    // sent as 3, -1 stays -1, and a value outside the short range would wrap.
                    App.Engine.ScanLanguageIndex = (short)this.CurrentScanLanguageIndex;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Handles the CheckedChanged event of the chkPreviewScan control.
        /// </summary>
        private void ChkPreviewScan_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.IsInitializing)
                {
                    // Like the other checkbox handlers, this takes the value to write from the
                    // page property, not from the sender.
                    App.Engine.ScanPreview = this.PreviewScan;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Handles the CheckedChanged event of the chkProofread control.
        /// </summary>
        private void ChkProofread_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.IsInitializing)
                {
                    // Copies Proofread to App.Engine.ScanProofread, the same engine property
                    // InitSettings reads for this checkbox.
                    App.Engine.ScanProofread = this.Proofread;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        ///     Handles the CheckedChanged event of the chkViewResult control.
        /// </summary>
        private void ChkViewResult_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.IsInitializing)
                {
                    // Copies ViewResult to App.Engine.ScanViewResult, which InitSettings reads
                    // back the next time the page is built.
                    App.Engine.ScanViewResult = this.ViewResult;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }


        /// <summary>
        ///     Handles the CheckedChanged event of the chkAdvancedSaveOptions control.
        /// </summary>
        private void ChkAdvancedSaveOptions_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.IsInitializing)
                {
                    // Unlike the other settings here, this engine property has no Scan prefix; it
                    // is the same AdvancedSaveOptions that InitSettings loads.
                    App.Engine.AdvancedSaveOptions = this.AdvancedSaveOptions;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// The BtnScannerWizard Click event handler.
        /// </summary>
        private void BtnScannerWizard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.IsInitializing)
                {
                    // The IsInitializing check only matters if a click arrives before construction
                    // ends. The wizard runs inside this engine call, and any exception it throws
                    // is logged here.
                    App.Engine.RunScannerWizard();
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// The BtnReset Click event handler.
        /// </summary>
        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.IsInitializing)
                {
                    // Only the engine reset is performed; InitSettings is not run again from this
                    // handler.
                    App.Engine.ResetScanner();
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        #endregion
    }
}
