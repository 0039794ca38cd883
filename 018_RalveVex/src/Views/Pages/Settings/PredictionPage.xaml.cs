/*
 * Settings page that mirrors the prediction options held by App.Engine and writes each user change
 * straight back to it. The constructor fills the page's dependency properties from the engine
 * through InitSettings while IsInitializing is true, so the checked and selection handlers that
 * fire as controls receive their first values do nothing. After that, each checkbox, combo box and
 * numeric handler copies its bound page property into the matching engine setting, and several
 * also post an analytics event describing the change. Font and colour choices go through modal
 * dialogs and are applied to both the page's preview properties and the engine. DoDictState keeps
 * the dictionary controls' enabled state in step with the chosen style and dictionary.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using RalveVex.Views.Windows;
using Talsatec;
using Jalnetro.Components.GoogleAnalytics4;
using Helper = Jalnetro.Components.GoogleAnalytics4.Helper;

namespace RalveVex.Views.Pages.Settings
{
    /// <summary>
    /// Interaction logic for PredictionPage.xaml
    /// </summary>
    public partial class PredictionPage : Page
    {
        #region DependencyProperties

        /// <summary>
        /// Filled by GetStyleList in a fixed order; the style combo's position in this list is what
        /// ends up in CurrentPredictionStyle.
        /// </summary>
        public static readonly DependencyProperty PredictionStyleListProperty = DependencyProperty.Register("PredictionStyleList", typeof (ObservableCollection<string>), typeof (PredictionPage));
        public ObservableCollection<string> PredictionStyleList
        {
            get { return (ObservableCollection<string>) GetValue(PredictionStyleListProperty); }
            set { SetValue(PredictionStyleListProperty, value); }
        }

        // Held as an int, the type of the combo's SelectedIndex bound to it (WPF has no default enum-Int32 conversion)
        public static readonly DependencyProperty CurrentPredictionStyleProperty = DependencyProperty.Register("CurrentPredictionStyle", typeof (int), typeof (PredictionPage));
        /// <summary>
        /// The getter casts the stored int to PredictionType and the setter casts back, so a combo
        /// index of 2 reads as whichever PredictionType member has the value 2.
        /// </summary>
        public modPrediction.PredictionType CurrentPredictionStyle
        {
            get { return (modPrediction.PredictionType) GetValue(CurrentPredictionStyleProperty); }
            set { SetValue(CurrentPredictionStyleProperty, (int)value); }
        }

        /// <summary>
        /// Filled by GetDictionaryList: position 0 is the basic-dictionary-only entry and the
        /// engine's dictionaries follow, and it is empty when prediction is unavailable.
        /// </summary>
        public static readonly DependencyProperty PredictionDictionaryListProperty = DependencyProperty.Register("PredictionDictionaryList", typeof (ObservableCollection<string>), typeof (PredictionPage));
        public ObservableCollection<string> PredictionDictionaryList
        {
            get { return (ObservableCollection<string>) GetValue(PredictionDictionaryListProperty); }
            set { SetValue(PredictionDictionaryListProperty, value); }
        }

        /// <summary>
        /// Index into PredictionDictionaryList; 0 means the basic-dictionary-only entry, which
        /// DoDictState checks when enabling the include-base-dictionary checkbox.
        /// </summary>
        public static readonly DependencyProperty CurrentPredictionDictionaryProperty = DependencyProperty.Register("CurrentPredictionDictionary", typeof (int), typeof (PredictionPage));
        public int CurrentPredictionDictionary
        {
            get { return (int) GetValue(CurrentPredictionDictionaryProperty); }
            set { SetValue(CurrentPredictionDictionaryProperty, value); }
        }

        /// <summary>
        /// Whether the base dictionary is included; its checkbox is enabled or disabled by
        /// DoDictState, independently of this value.
        /// </summary>
        public static readonly DependencyProperty IncludeBaseDictProperty = DependencyProperty.Register("IncludeBaseDict", typeof (bool), typeof (PredictionPage));
        public bool IncludeBaseDict
        {
            get { return (bool) GetValue(IncludeBaseDictProperty); }
            set { SetValue(IncludeBaseDictProperty, value); }
        }

        public static readonly DependencyProperty ShowIgnoredWordsProperty = DependencyProperty.Register("ShowIgnoredWords", typeof (bool), typeof (PredictionPage));
        public bool ShowIgnoredWords
        {
            get { return (bool) GetValue(ShowIgnoredWordsProperty); }
            set { SetValue(ShowIgnoredWordsProperty, value); }
        }

        public static readonly DependencyProperty PredictNextWordProperty = DependencyProperty.Register("PredictNextWord", typeof (bool), typeof (PredictionPage));
        public bool PredictNextWord
        {
            get { return (bool) GetValue(PredictNextWordProperty); }
            set { SetValue(PredictNextWordProperty, value); }
        }

        /// <summary>
        /// Registered under the name LearnNewWords, not AddNewWords, so bindings must use
        /// LearnNewWords; the field name only matters to code in this class.
        /// </summary>
        public static readonly DependencyProperty AddNewWordsProperty = DependencyProperty.Register("LearnNewWords", typeof (bool), typeof (PredictionPage));
        public bool LearnNewWords
        {
            get { return (bool) GetValue(AddNewWordsProperty); }
            set { SetValue(AddNewWordsProperty, value); }
        }

        public static readonly DependencyProperty LearnWordOrderProperty = DependencyProperty.Register("LearnWordOrder", typeof (bool), typeof (PredictionPage));
        public bool LearnWordOrder
        {
            get { return (bool) GetValue(LearnWordOrderProperty); }
            set { SetValue(LearnWordOrderProperty, value); }
        }

        /// <summary>
        /// Registered under the name LearnFrequency, not SortFrequency, so bindings must use
        /// LearnFrequency.
        /// </summary>
        public static readonly DependencyProperty SortFrequencyProperty = DependencyProperty.Register("LearnFrequency", typeof (bool), typeof (PredictionPage));
        public bool LearnFrequency
        {
            get { return (bool) GetValue(SortFrequencyProperty); }
            set { SetValue(SortFrequencyProperty, value); }
        }

        public static readonly DependencyProperty SaveDictionaryProperty = DependencyProperty.Register("SaveDictionary", typeof (bool), typeof (PredictionPage));
        public bool SaveDictionary
        {
            get { return (bool) GetValue(SaveDictionaryProperty); }
            set { SetValue(SaveDictionaryProperty, value); }
        }

        public static readonly DependencyProperty ShowPicturesProperty = DependencyProperty.Register("ShowPictures", typeof (bool), typeof (PredictionPage));
        public bool ShowPictures
        {
            get { return (bool) GetValue(ShowPicturesProperty); }
            set { SetValue(ShowPicturesProperty, value); }
        }

        public static readonly DependencyProperty WindowFollowsCursorProperty = DependencyProperty.Register("WindowFollowsCursor", typeof (bool), typeof (PredictionPage));
        public bool WindowFollowsCursor
        {
            get { return (bool) GetValue(WindowFollowsCursorProperty); }
            set { SetValue(WindowFollowsCursorProperty, value); }
        }

        /// <summary>
        /// Bound to numPredictAfterLetters; its range comes from the engine in InitSettings, and
        /// edits reach the engine through NumPredictAfterLetters_ValueChanged.
        /// </summary>
        public static readonly DependencyProperty PredictAfterLettersProperty = DependencyProperty.Register("PredictAfterLetters", typeof (int), typeof (PredictionPage));
        public int PredictAfterLetters
        {
            get { return (int) GetValue(PredictAfterLettersProperty); }
            set { SetValue(PredictAfterLettersProperty, value); }
        }

        /// <summary>
        /// Bound to numPredictionEntries, ranged and forwarded to the engine the same way as
        /// PredictAfterLetters.
        /// </summary>
        public static readonly DependencyProperty PredictionEntriesProperty = DependencyProperty.Register("PredictionEntries", typeof (int), typeof (PredictionPage));
        public int PredictionEntries
        {
            get { return (int) GetValue(PredictionEntriesProperty); }
            set { SetValue(PredictionEntriesProperty, value); }
        }

        /// <summary>
        /// Bound to numMinimumWordLength, ranged and forwarded to the engine the same way as
        /// PredictAfterLetters.
        /// </summary>
        public static readonly DependencyProperty MinimumWordLengthProperty = DependencyProperty.Register("MinimumWordLength", typeof (int), typeof (PredictionPage));
        public int MinimumWordLength
        {
            get { return (int) GetValue(MinimumWordLengthProperty); }
            set { SetValue(MinimumWordLengthProperty, value); }
        }

        /// <summary>
        /// The font and colour properties start with these metadata defaults (Calibri, 16, normal
        /// weight and style, black on white) until InitSettings replaces them with the engine's
        /// values.
        /// </summary>
        public static readonly DependencyProperty PredictionFontFamilyProperty = DependencyProperty.Register("PredictionFontFamily", typeof (FontFamily), typeof (PredictionPage), new UIPropertyMetadata(new FontFamily("Calibri")));
        public FontFamily PredictionFontFamily
        {
            get { return (FontFamily) GetValue(PredictionFontFamilyProperty); }
            set { SetValue(PredictionFontFamilyProperty, value); }
        }

		public static readonly DependencyProperty PredictionFontSizeProperty = DependencyProperty.Register("PredictionFontSize", typeof (double), typeof (PredictionPage), new UIPropertyMetadata((double) 16));
		public double PredictionFontSize
        {
            get { return (double) GetValue(PredictionFontSizeProperty); }
            set { SetValue(PredictionFontSizeProperty, value); }
        }

        public static readonly DependencyProperty PredictionFontWeightProperty = DependencyProperty.Register("PredictionFontWeight", typeof (FontWeight), typeof (PredictionPage), new UIPropertyMetadata(FontWeights.Normal));
        public FontWeight PredictionFontWeight
        {
            get { return (FontWeight) GetValue(PredictionFontWeightProperty); }
            set { SetValue(PredictionFontWeightProperty, value); }
        }

        public static readonly DependencyProperty PredictionFontStyleProperty = DependencyProperty.Register("PredictionFontStyle", typeof (FontStyle), typeof (PredictionPage), new UIPropertyMetadata(FontStyles.Normal));
        public FontStyle PredictionFontStyle
        {
            get { return (FontStyle) GetValue(PredictionFontStyleProperty); }
            set { SetValue(PredictionFontStyleProperty, value); }
        }

        public static readonly DependencyProperty PredictionFontForegroundProperty = DependencyProperty.Register("PredictionFontForeground", typeof (Color), typeof (PredictionPage), new UIPropertyMetadata(Colors.Black));
        public Color PredictionFontForeground
        {
            get { return (Color) GetValue(PredictionFontForegroundProperty); }
            set { SetValue(PredictionFontForegroundProperty, value); }
        }

        public static readonly DependencyProperty PredictionFontBackgroundProperty = DependencyProperty.Register("PredictionFontBackground", typeof (Color), typeof (PredictionPage), new UIPropertyMetadata(Colors.White));
        public Color PredictionFontBackground
        {
            get { return (Color) GetValue(PredictionFontBackgroundProperty); }
            set { SetValue(PredictionFontBackgroundProperty, value); }
        }

        /// <summary>
        /// Sample text from the engine, assigned once in InitSettings; nothing else on the page
        /// reassigns it.
        /// </summary>
        public static readonly DependencyProperty PredictionPreviewProperty = DependencyProperty.Register("PredictionPreview", typeof (string), typeof (PredictionPage), new UIPropertyMetadata(string.Empty));
        public string PredictionPreview
        {
            get { return (string) GetValue(PredictionPreviewProperty); }
            set { SetValue(PredictionPreviewProperty, value); }
        }

        #endregion

        /// <summary>
        /// The settings window hosting this page, used as the owner of the colour dialogs.
        /// </summary>
        private SettingsWindow Owner { get; }
        /// <summary>
        /// True while the page is being built; every change handler checks it and skips writing to
        /// the engine, so loading values into the controls is not treated as a user edit.
        /// </summary>
        private bool IsInitializing { get; set; }
        public PredictionPage(SettingsWindow owner)
        {
            try
            {
                // Set before InitializeComponent because both loading the XAML and InitSettings
                // assign values that can raise the checked and selection handlers.
                IsInitializing = true;
                InitializeComponent();
                Owner = owner;

                DoI18n();
                InitSettings();

                // The numeric handlers are attached only after InitSettings has set the ranges and
                // values, so those assignments never reach them.
                numPredictAfterLetters.ValueChanged += NumPredictAfterLetters_ValueChanged;
                numPredictionEntries.ValueChanged += NumPredictionEntries_ValueChanged;
                numMinimumWordLength.ValueChanged += NumMinimumWordLength_ValueChanged;

                // Reached only if every step above succeeded; if one throws, the catch logs it and
                // IsInitializing stays true, so every handler guarded by it ignores changes from
                // then on.
                IsInitializing = false;
            }
            catch (Exception e)
            {
                ErrorHandlerCommon.LogError(e);
            }
        }

        /// <summary>
        /// Sets each label, checkbox caption, group header, button caption and tooltip from the
        /// localized Prediction resources; they share one try, so a failing lookup leaves the later
        /// controls without their text.
        /// </summary>
        private void DoI18n()
        {
            try
            {
                chkUsePrediction.Content = RalveVex.Resources.I18N.Settings.Prediction.ChkUsePrediction_Text;
                groupPrediction.Header = RalveVex.Resources.I18N.Settings.Prediction.GroupPrediction_Text;
                lblPredictionStyle.Content = RalveVex.Resources.I18N.Settings.Prediction.LblPredictionStyle_Text;
                lblPredictionDictionary.Content = RalveVex.Resources.I18N.Settings.Prediction.LblPredictionDictionary_Text;
                chkIncludeBaseDict.Content = RalveVex.Resources.I18N.Settings.Prediction.ChkIncludeBasicDictionary_Text;
                chkShowIgnoredWords.Content = RalveVex.Resources.I18N.Settings.Prediction.ChkShowIgnored_Text;
                chkPredictNextWord.Content = RalveVex.Resources.I18N.Settings.Prediction.ChkPredictNextWord_Text;

                groupLearnPrediction.Header = RalveVex.Resources.I18N.Settings.Prediction.GroupLearnPrediction_Text;
                chkAddNewWords.Content = RalveVex.Resources.I18N.Settings.Prediction.ChkAddNewWords_Text;
                chkLearnWordOrder.Content = RalveVex.Resources.I18N.Settings.Prediction.ChkLearnWordOrder_Text;
                chkSortFrequency.Content = RalveVex.Resources.I18N.Settings.Prediction.ChkSortFrequency_Text;
                chkSaveDictionary.Content = RalveVex.Resources.I18N.Settings.Prediction.ChkSaveDictionary_Text;

                groupPredictionList.Header = RalveVex.Resources.I18N.Settings.Prediction.GroupPredictionList_Text;
                chkShowPictures.Content = RalveVex.Resources.I18N.Settings.Prediction.ChkShowPictures_Text;
                chkWindowFollowsCursor.Content = RalveVex.Resources.I18N.Settings.Prediction.ChkWindowFollowsCursor_Text;
                lblPredictAfterLetters.Content = RalveVex.Resources.I18N.Settings.Prediction.LblPredictAfterLetters_Text;
                lblPredictionEntries.Content = RalveVex.Resources.I18N.Settings.Prediction.LblPredictionEntries_Text;
                lblMinimumWordLength.Content = RalveVex.Resources.I18N.Settings.Prediction.LblMinimumWordLength_Text;
                btnFont_Caption.Text = RalveVex.Resources.I18N.Settings.Prediction.BtnFont_Text;
                btnBackground_Caption.Text = RalveVex.Resources.I18N.Settings.Prediction.BtnBackground_Text;
                btnBackground.ToolTip = RalveVex.Resources.I18N.Settings.Prediction.BtnBackground_ToolTip;
                btnForeground_Caption.Text = RalveVex.Resources.I18N.Settings.Prediction.BtnForeground_Text;
                btnForeground.ToolTip = RalveVex.Resources.I18N.Settings.Prediction.BtnForeground_ToolTip;
            }
            catch (Exception e)
            {
                ErrorHandlerCommon.LogError(e);
            }
        }

        /// <summary>
        /// Copies every prediction setting from App.Engine into the page's properties, from which
        /// the bindings update the controls. Being public it can be called again after
        /// construction; it does not set IsInitializing itself.
        /// </summary>
        public void InitSettings()
        {
            try
            {
                PredictionStyleList = GetStyleList();
                // Stored through the enum setter as an int, so the style combo's SelectedIndex
                // follows it.
                CurrentPredictionStyle = App.Engine.PredictionStyleIndex;

                PredictionDictionaryList = GetDictionaryList();
                // Set after the new list is assigned, so the selected index points into the list
                // just loaded.
                CurrentPredictionDictionary = App.Engine.PredictionDictIndex;

                IncludeBaseDict = App.Engine.IncludeBaseDictionary;
                ShowIgnoredWords = App.Engine.ShowIgnoredWords;
                PredictNextWord = App.Engine.PredictNextWord;

                LearnNewWords = App.Engine.PredictionLearnNewWords;
                LearnWordOrder = App.Engine.PredictionLearnWordOrder;
                LearnFrequency = App.Engine.PredictionLearnFrequency;
                SaveDictionary = App.Engine.PredictionSaveDictionary;

                ShowPictures = App.Engine.PredictionShowPictures;
                WindowFollowsCursor = App.Engine.PredictionFollowsCursor;

                // The numeric control's range is set from the engine before its value is loaded,
                // so the value is applied against the engine's bounds rather than whatever range
                // the XAML declared.
                numPredictAfterLetters.Minimum = App.Engine.PredictAfterLettersMin;
                numPredictAfterLetters.Maximum = App.Engine.PredictAfterLettersMax;
                PredictAfterLetters = App.Engine.PredictAfterLetters;

                numPredictionEntries.Minimum = App.Engine.PredictionEntriesMin;
                numPredictionEntries.Maximum = App.Engine.PredictionEntriesMax;
                PredictionEntries = App.Engine.PredictionEntriesShown;

                numMinimumWordLength.Minimum = App.Engine.PredictionMinWordLengthMin;
                numMinimumWordLength.Maximum = App.Engine.PredictionMinWordLengthMax;
                MinimumWordLength = App.Engine.PredictionMinWordLength;

                PredictionFontFamily = new FontFamily(App.Engine.PredictionFontName);
                PredictionFontSize = App.Engine.PredictionFontSize;
                // Bold maps to FontWeights.Bold and anything else to Normal; italic maps the same
                // way to FontStyles.Italic or Normal.
                PredictionFontWeight = App.Engine.PredictionFontBold ? FontWeights.Bold : FontWeights.Normal;
                PredictionFontStyle = App.Engine.PredictionFontItalic ? FontStyles.Italic : FontStyles.Normal;
                // Only R, G and B are copied, so the page colour is always fully opaque; for
                // example engine colour (10, 20, 30) becomes #FF0A141E whatever alpha the engine
                // holds.
                PredictionFontForeground = System.Windows.Media.Color.FromRgb(App.Engine.PredictionFontColor.R, App.Engine.PredictionFontColor.G, App.Engine.PredictionFontColor.B);
                PredictionFontBackground = System.Windows.Media.Color.FromRgb(App.Engine.PredictionFontBackground.R, App.Engine.PredictionFontBackground.G, App.Engine.PredictionFontBackground.B);
                PredictionPreview = App.Engine.GetPredictionPreview();

                // Run last because it reads the style from the engine and the dictionary index
                // loaded just above.
                DoDictState();
            }
            catch (Exception e)
            {
                ErrorHandlerCommon.LogError(e);
            }
        }

        /// <summary>
        /// Builds the style names in a fixed order: as typed, phonetic, in order first match,
        /// anywhere. An entry's position is the index stored as CurrentPredictionStyle, so
        /// reordering these lines changes which style a choice selects. If a lookup throws, the
        /// entries added so far are returned.
        /// </summary>
        private ObservableCollection<string> GetStyleList()
        {
            ObservableCollection<string> returnList = new ObservableCollection<string>();
            try
            {
                returnList.Add(RalveVex.Resources.I18N.GetText("Prediction.AsTyped"));
                returnList.Add(RalveVex.Resources.I18N.GetText("Prediction.Phonetic"));
                returnList.Add(RalveVex.Resources.I18N.GetText("Prediction.InOrderFirstMatch"));
                returnList.Add(RalveVex.Resources.I18N.GetText("Prediction.Anywhere"));
            }
            catch (Exception e)
            {
                ErrorHandlerCommon.LogError(e);
            }

            return returnList;
        }

        /// <summary>
        /// With prediction unavailable it returns an empty list; otherwise the basic-only entry
        /// comes first, followed by each engine dictionary's Name in the order
        /// GetPredictionDictionaries yields them. It has no try of its own, so a failure here is
        /// caught and logged by InitSettings.
        /// </summary>
        private ObservableCollection<string> GetDictionaryList()
        {
            ObservableCollection<string> returnList = new ObservableCollection<string>();

            if (FeaturesUtils.HasPrediction)
            {
                returnList.Add(RalveVex.Resources.I18N.Settings.Prediction.BasicDictionaryOnly);
                foreach (ClsPredictionDictionaryFile dict in App.Engine.GetPredictionDictionaries())
                {
                    returnList.Add(dict.Name);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Swaps the three button icons for images looked up by key in the given skin dictionary;
        /// if one lookup or cast throws, the icons after it keep their previous image.
        /// </summary>
        public void UpdateSkin(ResourceDictionary settingsDict)
        {
            try
            {
                btnFont_Image.Source = (ImageSource) settingsDict["Icon_Font"];
                btnBackground_Image.Source = (ImageSource) settingsDict["Icon_Background"];
                btnForeground_Image.Source = (ImageSource) settingsDict["Icon_Foreground"];
            }
            catch (Exception e)
            {
                ErrorHandlerCommon.LogError(e);
            }
        }

        /// <summary>
        /// Copies the global UsePrediction flag into the engine, since the page holds no property
        /// of its own for this checkbox, then posts an on or off analytics event matching the new
        /// value.
        /// </summary>
        private async void ChkUsePrediction_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.UsePrediction = App.GlobalState.UsePrediction;
                    if (App.GlobalState.UsePrediction)
                    {
						((Helper)Talsatec.GA4Helper.GoogleAnalytics4.GA4).PostEvent("PredictionOn", "Feature", "Prediction");
					}
					else
                    {
						((Helper)Talsatec.GA4Helper.GoogleAnalytics4.GA4).PostEvent("PredictionOff", "Feature", "Prediction");
					}
				}
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Writes the chosen style to the engine, refreshes the dictionary controls, then posts an
        /// analytics event naming the style. Only the analytics part sits inside the try, and its
        /// failures are logged wrapped in a new exception with a fixed message.
        /// </summary>
        private void CbxPredictionStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Catch the case when the panel is being initialized
            if (!IsInitializing)
            {
                App.Engine.PredictionStyleIndex = CurrentPredictionStyle;
                DoDictState();

                try
                {
					Event ev = new Event("PredictionStyleChanged", "Settings", "NA");
		            // Maps each style to its event label; InOrder is reported as InOrderFirstMatch
		            // to match the list entry, and any unrecognised value is reported as AsTyped.
		            switch (CurrentPredictionStyle)
		            {
			            case modPrediction.PredictionType.AsTyped:
				            ev.AddProperty("prediction_style", "AsTyped");
                            break;
			            case modPrediction.PredictionType.Phonetic:
				            ev.AddProperty("prediction_style", "Phonetic");
                            break;
			            case modPrediction.PredictionType.InOrder:
				            ev.AddProperty("prediction_style", "InOrderFirstMatch");
                            break;
			            case modPrediction.PredictionType.Anywhere:
				            ev.AddProperty("prediction_style", "Anywhere");
                            break;
			            default:
				            ev.AddProperty("prediction_style", "AsTyped");
                            break;
                    }

		            ((Helper)Talsatec.GA4Helper.GoogleAnalytics4.GA4).PostEvent(ev);
                }
                catch (System.Exception ex)
                {
					ErrorHandlerCommon.LogError(new System.Exception("Error logging PredictionStyle change in Google Analytics", ex));
                }
            }
        }

        /// <summary>
        /// Enables or disables the dictionary controls from the engine's style and the page's
        /// dictionary index. Phonetic disables both the dictionary combo and the include-base
        /// checkbox; any other style enables the combo and enables the checkbox only when an entry
        /// other than 0 (basic only) is chosen. For example AsTyped with index 2 enables both,
        /// while AsTyped with index 0 leaves the checkbox disabled.
        /// </summary>
        private void DoDictState()
        {
            if (App.Engine.PredictionStyleIndex == modPrediction.PredictionType.Phonetic)
            {
                chkIncludeBaseDict.IsEnabled = false;
                cbxPredictionDict.IsEnabled = false;
            }
            else
            {
                chkIncludeBaseDict.IsEnabled = CurrentPredictionDictionary != (short)0;
                cbxPredictionDict.IsEnabled = true;
            }
        }

        /// <summary>
        /// Writes the chosen index to the engine as a short, updates the dependent controls, and
        /// posts an event carrying the selected item's display text; when nothing is selected no
        /// event is posted, though the engine is still updated.
        /// </summary>
        private async void CbxPredictionDictionary_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Catch the case when the panel is being initialized
                if (!IsInitializing)
                {
                    App.Engine.PredictionDictIndex = (short)CurrentPredictionDictionary;

                    DoDictState();

					Event ev = new Event("PredictionDictionaryChanged", "Settings", "NA");
					if (cbxPredictionDict.SelectedItem != null)
					{
						ev.AddProperty("dictionary_name", cbxPredictionDict.SelectedItem.ToString());

						((Helper)Talsatec.GA4Helper.GoogleAnalytics4.GA4).PostEvent(ev);
					}
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Like the other plain checkbox handlers, copies its bound page property into one engine
        /// setting once initialization is over and does nothing else.
        /// </summary>
        private void ChkIncludeBaseDict_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.IncludeBaseDictionary = IncludeBaseDict;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Forwards the show-ignored-words flag to the engine after initialization.
        /// </summary>
        private void ChkShowIgnoredWords_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.ShowIgnoredWords = ShowIgnoredWords;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Forwards the predict-next-word flag to the engine after initialization.
        /// </summary>
        private void ChkPredictNextWord_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.PredictNextWord = PredictNextWord;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Besides updating the engine, posts a LearnAsYouTypeChanged event whose enabled property
        /// is the flag as the text True or False.
        /// </summary>
        private void ChkAddNewWords_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.PredictionLearnNewWords = LearnNewWords;

                    Event ev = new Event("LearnAsYouTypeChanged", "Settings", "NA");
                    ev.AddProperty("enabled", LearnNewWords.ToString());
					((Helper)Talsatec.GA4Helper.GoogleAnalytics4.GA4).PostEvent(ev);
				}
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Forwards the learn-word-order flag to the engine after initialization.
        /// </summary>
        private void ChkLearnWordOrder_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.PredictionLearnWordOrder = LearnWordOrder;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Forwards the LearnFrequency flag to the engine's PredictionLearnFrequency setting after
        /// initialization.
        /// </summary>
        private void ChkSortFrequency_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.PredictionLearnFrequency = LearnFrequency;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Forwards the save-dictionary flag to the engine after initialization.
        /// </summary>
        private void ChkSaveDictionary_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.PredictionSaveDictionary = SaveDictionary;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Besides updating the engine, posts a ShowImagesInPredictionChanged event whose enabled
        /// property is the flag as the text True or False.
        /// </summary>
        private void ChkShowPictures_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.PredictionShowPictures = ShowPictures;

                    Event ev = new Event("ShowImagesInPredictionChanged", "Settings", "NA");
                    ev.AddProperty("enabled", ShowPictures.ToString());
					((Helper)Talsatec.GA4Helper.GoogleAnalytics4.GA4).PostEvent(ev);
				}
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Forwards the follows-cursor flag to the engine's PredictionFollowsCursor setting after
        /// initialization.
        /// </summary>
        private void ChkWindowFollowsCursor_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.PredictionFollowsCursor = WindowFollowsCursor;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Reads the bound page property rather than e.NewValue and passes it to the engine.
        /// </summary>
        private void NumPredictAfterLetters_ValueChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.PredictAfterLetters = PredictAfterLetters;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Reads the bound page property rather than e.NewValue and passes it to the engine's
        /// PredictionEntriesShown.
        /// </summary>
        private void NumPredictionEntries_ValueChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.PredictionEntriesShown = PredictionEntries;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Reads the bound page property rather than e.NewValue and passes it to the engine's
        /// PredictionMinWordLength.
        /// </summary>
        private void NumMinimumWordLength_ValueChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.PredictionMinWordLength = MinimumWordLength;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Opens a font dialog seeded with the current preview font; only when SelectFont reports a
        /// choice are the page properties and then the engine updated.
        /// </summary>
        private void BtnFont_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Views.Components.FontDialog fontDialog;
                fontDialog = new Views.Components.FontDialog();
                fontDialog.FontFamily = PredictionFontFamily;
                fontDialog.FontSize = PredictionFontSize;
                fontDialog.FontWeight = PredictionFontWeight;
                fontDialog.FontStyle = PredictionFontStyle;
                if (fontDialog.SelectFont())
                {
                    PredictionFontFamily = fontDialog.FontFamily;
                    PredictionFontSize = fontDialog.FontSize;
                    PredictionFontWeight = fontDialog.FontWeight;
                    PredictionFontStyle = fontDialog.FontStyle;

                    // The engine gets the family's Source name and the size converted by
                    // ToWinForms_FontSize, and is marked bold or italic only when the weight or
                    // style equals exactly Bold or Italic, so a SemiBold choice is stored as not
                    // bold.
                    App.Engine.PredictionFontName = fontDialog.FontFamily.Source;
                    App.Engine.PredictionFontSize = fontDialog.FontSize.ToWinForms_FontSize();
                    App.Engine.PredictionFontBold = fontDialog.FontWeight == FontWeights.Bold;
                    App.Engine.PredictionFontItalic = fontDialog.FontStyle == FontStyles.Italic;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Creates a fresh colour window per click, owned by the settings window, and subscribes
        /// the background handler before ShowDialog so a colour picked while the dialog is open is
        /// applied.
        /// </summary>
        private void BtnBackground_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ColorWindow colorWindow;
                colorWindow = new ColorWindow();
                colorWindow.Owner = Owner;
                colorWindow.ColorSelected += BackgroundColorSelected;
                colorWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Same flow as the background button, but routes the chosen colour to
        /// ForegroundColorSelected.
        /// </summary>
        private void BtnForeground_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ColorWindow colorWindow;
                colorWindow = new ColorWindow();
                colorWindow.Owner = Owner;
                colorWindow.ColorSelected += ForegroundColorSelected;
                colorWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Applies the picked colour to the preview property and stores it in the engine as a
        /// System.Drawing colour built from all four channels, alpha included.
        /// </summary>
        private void BackgroundColorSelected(object sender, Views.Components.ColorSelectedArgs e)
        {
            try
            {
                PredictionFontBackground = e.Color;
                App.Engine.PredictionFontBackground = System.Drawing.Color.FromArgb(e.Color.A, e.Color.R, e.Color.G, e.Color.B);
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Foreground counterpart of BackgroundColorSelected, writing all four channels to the
        /// engine's PredictionFontColor.
        /// </summary>
        private void ForegroundColorSelected(object sender, Views.Components.ColorSelectedArgs e)
        {
            try
            {
                PredictionFontForeground = e.Color;
                App.Engine.PredictionFontColor = System.Drawing.Color.FromArgb(e.Color.A, e.Color.R, e.Color.G, e.Color.B);
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }
    }
}
