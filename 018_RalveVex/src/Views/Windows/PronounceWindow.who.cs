/*
 * Edits the engine's list of pronunciation rules, each a source text, its replacement and a
 * whole-word flag. The constructor loads the list from App.Engine into PronunciationsList. Picking
 * an entry copies its fields into the Source, Destination and WholeWordOnly properties. Add
 * inserts a rule or replaces one whose source matches ignoring case, and Remove drops the selected
 * entry. OK passes the edited list back through App.Engine.UpdatePronuncations and closes, while
 * Cancel closes without that call. Button enabling follows the text boxes' own text, not the
 * dependency properties.
 */
using Talsatec;
using RalveVex.Resources;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Media;
using System.Windows;
using System.Windows.Controls;

namespace RalveVex.Views.Windows
{
    public partial class PronounceWindow : Window
    {
        public ObservableCollection<ClassPronunciation> PronunciationsList
        {
            get { return (ObservableCollection<ClassPronunciation>)GetValue(PronunciationsListProperty); }
            set { SetValue(PronunciationsListProperty, value); }
        }
        /// <summary>
        /// The default collection instance is shared by every window until InitPronunciations
        /// replaces it.
        /// </summary>
        public static readonly DependencyProperty PronunciationsListProperty =
            DependencyProperty.Register("PronunciationsList", typeof(ObservableCollection<ClassPronunciation>), typeof(PronounceWindow),
                                    new UIPropertyMetadata(new ObservableCollection<ClassPronunciation>()));

        /// <summary>
        /// The entry chosen in the list, or null when nothing is chosen, which is the state
        /// InitPronunciations leaves.
        /// </summary>
        public static readonly DependencyProperty SelectedPronunciationProperty =
             DependencyProperty.Register("SelectedPronunciation", typeof(ClassPronunciation), typeof(PronounceWindow));

        public ClassPronunciation SelectedPronunciation
        {
            get { return (ClassPronunciation)GetValue(SelectedPronunciationProperty); }
            set { SetValue(SelectedPronunciationProperty, value); }
        }

        /// <summary>
        /// Source, Destination and WholeWordOnly hold the editor's values: a selection copies into
        /// them, and Add reads them to build a new ClassPronunciation.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(string), typeof(PronounceWindow));

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public static readonly DependencyProperty DestinationProperty =
            DependencyProperty.Register("Destination", typeof(string), typeof(PronounceWindow));

        public string Destination
        {
            get { return (string)GetValue(DestinationProperty); }
            set { SetValue(DestinationProperty, value); }
        }

        public static readonly DependencyProperty WholeWordOnlyProperty =
            DependencyProperty.Register("WholeWordOnly", typeof(bool), typeof(PronounceWindow));

        public bool WholeWordOnly
        {
            get { return (bool)GetValue(WholeWordOnlyProperty); }
            set { SetValue(WholeWordOnlyProperty, value); }
        }

        /// <summary>
        /// InitializeComponent must run first because DoI18n and UpdateSkin write into its named
        /// controls; InitPronunciations then swaps the default collection for the engine's list.
        /// </summary>
        public PronounceWindow()
        {
            InitializeComponent();
            DoI18n();
            UpdateSkin();
            InitPronunciations();
        }

        public void DoI18n()
        {
            // A failure on any label stops the remaining labels from being set, but it is logged
            // rather than thrown, so the window still opens.
            try
            {
                this.Title = I18N.Settings.Pronounce.Title;
                this.groupPronunciation.Header = I18N.Settings.Pronounce.GroupPronunciation_Text;
                this.lblOriginal.Content = I18N.Settings.Pronounce.LblSource_Text;
                this.btnTestSource.Content = I18N.Settings.Pronounce.BtnTest_Text;
                this.chkWholeWords.Content = I18N.Settings.Pronounce.ChkWholeWords_Text;
                this.lblReplace.Content = I18N.Settings.Pronounce.LblDestination_Text;
                this.btnTestDestination.Content = I18N.Settings.Pronounce.BtnTest_Text;
                this.btnAdd.Content = I18N.Settings.Pronounce.BtnAdd_Text;
                this.btnRemove.Content = I18N.Settings.Pronounce.BtnRemove_Text;
                this.btnOK_Text.Text = I18N.Settings.Pronounce.BtnOK_Text;
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        public void UpdateSkin()
        {
            try
            {
                System.Windows.ResourceDictionary SettingsSkinRD = ResourceHelper.GetSettingsSkin(App.Toolbar.ToolbarSkin);
                this.btnOK_Image.Source = ((System.Windows.Media.ImageSource)SettingsSkinRD["Icon_OK"]);
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        public void InitPronunciations()
        {
            // Replaces the default instance from the registered metadata, which is one object and
            // would otherwise be the same list in every PronounceWindow.
            PronunciationsList = App.Engine.Pronunciations();
            SelectedPronunciation = null;
        }

        private void LstExceptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With no selection only Remove is disabled; the editor keeps its last values, so
                // pressing Add right after a removal re-creates the removed rule unless the text
                // is changed.
                if (SelectedPronunciation != null)
                {
                    btnRemove.IsEnabled = true;
                    Source = SelectedPronunciation.Source;
                    Destination = SelectedPronunciation.Destination;
                    WholeWordOnly = SelectedPronunciation.WholeWordOnly;
                }
                else
                {
                    btnRemove.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnTestOriginalWord_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.Speak(Source, false, true);
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnTestReplaceWord_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Engine.Speak(Destination, false, true);
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Trim runs before the blank check, so a null Source or Destination throws here
                // and ends in the catch. The check itself tests the untrimmed Source, which gives
                // the same answer for blank text.
                string source = Source.Trim();
                string destination = Destination.Trim();
                if (String.IsNullOrWhiteSpace(Source))
                {
                    SystemSounds.Beep.Play();
                    return;
                }

                // Finds the first entry whose source equals the new one ignoring case; for
                // example, an existing "Dr" matches a typed " dr " once it is trimmed and
                // lowercased. An index of -1 means no entry matched.
                int index = -1;
                for (int i = 0; i < PronunciationsList.Count; i++)
                {
                    if (PronunciationsList[i].Source.ToLowerInvariant() == source.ToLowerInvariant())
                    {
                        index = i;
                        break;
                    }
                }

                // A new source is appended and selected. A match is replaced in place by a new
                // object, which keeps its list position but takes the new casing, replacement and
                // flag, so "Dr" becomes "dr".
                if (index == -1)
                {
                    PronunciationsList.Add(new ClassPronunciation(source, destination) { WholeWordOnly = WholeWordOnly });
                    SelectedPronunciation = PronunciationsList[PronunciationsList.Count - 1];
                }
                else
                {
                    PronunciationsList[index] = new ClassPronunciation(source, destination) { WholeWordOnly = WholeWordOnly };
                    SelectedPronunciation = PronunciationsList[index];
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes the first entry equal to the selection; when the selection is null and
                // no entry is null, the list stays unchanged.
                PronunciationsList.Remove(SelectedPronunciation);
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {

        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only OK pushes the edited list to the engine; BtnCancel_Click closes without
                // this call.
                App.Engine.UpdatePronuncations(PronunciationsList);
                Close();
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void txtDestination_TextChanged(object sender, TextChangedEventArgs e)
        {
            DoButtonEnabling();
        }
        private void txtSource_TextChanged(object sender, TextChangedEventArgs e)
        {
            DoButtonEnabling();
        }

        private void DoButtonEnabling()
        {
            // Add and the source test need non-blank source text. A blank destination still allows
            // Add, which gives a rule with an empty replacement, and it only disables the
            // destination test.
            if (String.IsNullOrWhiteSpace(txtSource.Text))
            {
                this.btnAdd.IsEnabled = false;
                this.btnTestSource.IsEnabled = false;
            }
            else
            {
                this.btnAdd.IsEnabled = true;
                this.btnTestSource.IsEnabled = true;
            }

            if (String.IsNullOrWhiteSpace(txtDestination.Text))
            {
                this.btnTestDestination.IsEnabled = false;
            }
            else
            {
                this.btnTestDestination.IsEnabled = true;
            }
        }


    }
}
