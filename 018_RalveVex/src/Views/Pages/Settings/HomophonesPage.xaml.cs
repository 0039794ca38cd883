/*
 * Loads the homophone exclusion list on a background thread and shows it beside a few homophone
 * display options, all read from and written back to App.Engine. The constructor hooks the worker,
 * sets the captions and calls InitSettings under the IsInitializing flag; InitSettings starts the
 * worker and copies the simple settings at once. The worker calls SpellingDb.PopulateHPhoneList
 * off the UI thread, then queues a UI-thread callback that copies SpellingDb.HomophonesList into a
 * new HomophoneList. That callback raises IsInitializing again so item checkbox events during the
 * rebind are ignored. Until the list arrives the list view shows a wait cursor, and the colour
 * button opens a modal picker whose choice is stored through a dispatcher callback.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using static RalveVex.Resources.I18N.Settings;
using RalveVex.Utility;
using static RalveVex.Utility.SpellingDb;
using RalveVex.Views.Components;
using RalveVex.Views.Windows;

namespace RalveVex.Views.Pages.Settings
{
    /// <summary>
    /// Interaction logic for HomophonesPage.xaml
    /// </summary>
    public partial class HomophonesPage : Page
    {
        /// <summary>
        /// Null until the worker's callback sets it; lstExclude_MouseMove uses that null to choose
        /// the cursor.
        /// </summary>
        public static readonly DependencyProperty HomophoneListProperty =
          DependencyProperty.Register("HomophoneList", typeof(ObservableCollection<HomophoneListItem>), typeof(HomophonesPage));

        public ObservableCollection<HomophoneListItem> HomophoneList
        {
            get { return (ObservableCollection<HomophoneListItem>)GetValue(HomophoneListProperty); }
            set { SetValue(HomophoneListProperty, value); }
        }

        public static readonly DependencyProperty ShowHomophonesProperty =
         DependencyProperty.Register("ShowHomophones", typeof(Boolean), typeof(HomophonesPage));
        public bool ShowHomophones
        {
            get { return (bool)GetValue(ShowHomophonesProperty); }
            set { SetValue(ShowHomophonesProperty, value); }
        }

        public static readonly DependencyProperty ShowCompoundWordsProperty =
         DependencyProperty.Register("ShowCompoundWords", typeof(Boolean), typeof(HomophonesPage));
        public bool ShowCompoundWords
        {
            get { return (bool)GetValue(ShowCompoundWordsProperty); }
            set { SetValue(ShowCompoundWordsProperty, value); }
        }

        public static readonly DependencyProperty HomophonesColourProperty =
         DependencyProperty.Register("HomophonesColour", typeof(Color), typeof(HomophonesPage));
        public Color HomophonesColour
        {
            get { return (Color)GetValue(HomophonesColourProperty); }
            set { SetValue(HomophonesColourProperty, value); }
        }

        private SettingsWindow Owner { get; set; }

        private bool IsInitializing { get; set; }
        /// <summary>
        /// Created with the page and supports cancellation, which DoWork checks before and after
        /// the database call; its DoWork handler is attached in the constructor.
        /// </summary>
        private BackgroundWorker HomophoneWorker { get; set; } = new BackgroundWorker() { WorkerSupportsCancellation = true };

        public HomophonesPage(SettingsWindow owner)
        {
            try
            {
                IsInitializing = true;

                InitializeComponent();

                Owner = owner;

                // Must be attached before InitSettings, which starts the worker.
                HomophoneWorker.DoWork += new DoWorkEventHandler(HomophoneWorker_DoWork);

                DoI18n();

                InitSettings();

                IsInitializing = false;
            }
            catch (Exception e)
            {
                Talsatec.ErrorHandlerCommon.LogError(e);
            }
        }

        private void DoI18n()
        {
            try
            {
                groupExclude.Header = Homophones.GroupExclude_Text;
                chkShowHomophones.Content = Homophones.ChkShowHomophones_Text;
                chkShowCompoundWords.Content = Homophones.ChkShowCompoundWords_Text;
                btnHomophonesColour.Content = Homophones.BtnHomophoneColour_Text;

                chkShowCompoundWords.ToolTip = Homophones.ChkShowCompoundWords_ToolTip;
            }
            catch (Exception e)
            {
                Talsatec.ErrorHandlerCommon.LogError(e);
            }
        }

        public void InitSettings()
        {
            try
            {
                // Skipping the start while busy avoids the InvalidOperationException that
                // RunWorkerAsync throws on a busy worker; the run already in progress will still
                // set HomophoneList.
                if (!HomophoneWorker.IsBusy)
                {
                    HomophoneWorker.RunWorkerAsync();
                }

                ShowHomophones = App.Engine.ShowHomophones;
                ShowCompoundWords = App.Engine.ShowCompoundWords;

                // Rebuilt from red, green and blue only, so the page colour is always opaque: an
                // engine colour with alpha 128 shows here with alpha 255.
                HomophonesColour = System.Windows.Media.Color.FromRgb(App.Engine.HomophonesColour.R,
                                                                      App.Engine.HomophonesColour.G, 
                                                                      App.Engine.HomophonesColour.B);

                // The compound-words option is hidden entirely when SpellingDb reports that
                // component was not found.
                chkShowCompoundWords.Visibility = SpellingDb.CompoundWordsComponentFound ? 
                                                      Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception e)
            {
                Talsatec.ErrorHandlerCommon.LogError(e);
            }
        }

        public void UpdateSkin(ResourceDictionary settingsDict)
        {
            try
            {
                imgShowHomophones.Source = (ImageSource)settingsDict["Icon_HomophonesTab"];
            }
            catch (Exception e)
            {
                Talsatec.ErrorHandlerCommon.LogError(e);
            }
        }

        /// <summary>
        /// The sender's DataContext is expected to be a HomophoneListItem whose Index and Ignore go
        /// to the engine; a DataContext of any other type makes the member access throw, which is
        /// only logged.
        /// </summary>
        private void ChkHomophone_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    CheckBox ctrl = sender as CheckBox;
                    if (ctrl != null)
                    {
                        HomophoneListItem homophoneListItem = ctrl.DataContext as HomophoneListItem;
                        int index = homophoneListItem.Index;

                        App.Engine.SetHomophoneListItemChecked(homophoneListItem.Index, homophoneListItem.Ignore);
                    }
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void ChkShowHomophones_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.ShowHomophones = ShowHomophones;
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void ChkShowCompoundWords_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.ShowCompoundWords = ShowCompoundWords;
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// ShowDialog blocks until the picker closes; the choice arrives through the ColorSelected
        /// event, not a return value.
        /// </summary>
        private void BtnHomophonesColour_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ColorWindow colorWindow = new ColorWindow();
                colorWindow.Owner = Owner;
                colorWindow.ColorSelected += HomophonesColourSelected;

                colorWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void HomophonesColourSelected(object sender, ColorSelectedArgs e)
        {
            // Queued on the dispatcher, so the update runs on the UI thread after the current
            // handler returns, whichever thread raised ColorSelected.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate ()
                {
                    HomophonesColour = e.Color;
                    // Converted to a System.Drawing colour keeping alpha, unlike the load in
                    // InitSettings, which drops it.
                    App.Engine.HomophonesColour = System.Drawing.Color.FromArgb(e.Color.A, e.Color.R, e.Color.G, e.Color.B);
                }));
        }

        private void HomophoneWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Pool threads are reused by the worker, so the null check avoids renaming a thread
            // that already carries a name.
            if (System.Threading.Thread.CurrentThread.Name == null)
            {
                System.Threading.Thread.CurrentThread.Name = "HomophoneWorker";
            }
            Talsatec.ErrorHandlerCommon.LogInfo($"Thread started: {System.Threading.Thread.CurrentThread.Name} {System.Threading.Thread.CurrentThread.ManagedThreadId.ToString()}");


            try
            {
                // Checked before and again after the database call, since the app may begin
                // closing or a cancel may be requested while it runs; e.Cancel marks the run as
                // cancelled and no list is shown.
                if (App.IsClosing)
                {
                    e.Cancel = true;
                    return;
                }

                BackgroundWorker bw = sender as BackgroundWorker;
                if (bw.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                SpellingDb.PopulateHPhoneList();

                if (App.IsClosing)
                {
                    e.Cancel = true;
                    return;
                }

                if (bw.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // HomophoneList is a dependency property owned by the UI thread, so it must be set
                // through the dispatcher; touching it from the worker thread would throw.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                    delegate ()
                    {

                        try
                        {
                            // Raised while the new collection is assigned so checkbox events from
                            // the rebuilt list are ignored; finally lowers it even when the copy
                            // fails.
                            IsInitializing = true;
                            // The new collection is filled from the items in
                            // SpellingDb.HomophonesList at this moment, so later additions or
                            // removals on that list do not show here.
                            HomophoneList = new ObservableCollection<HomophoneListItem>(SpellingDb.HomophonesList);
                        }
                        catch (Exception ex)
                        {
                            Talsatec.ErrorHandlerCommon.LogError(ex);
                        }
                        finally
                        {
                            IsInitializing = false;
                        }
                    }));

            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// The cursor is assigned only when it differs, so mouse movement does not reset it on
        /// every event; it stays Wait until the worker's callback sets HomophoneList.
        /// </summary>
        private void lstExclude_MouseMove(object sender, MouseEventArgs e)
        {
            if (HomophoneList == null)
            {
                // Display 'Wait' cursor
                if (lstExclude.Cursor != Cursors.Wait)
                {
                    lstExclude.Cursor = System.Windows.Input.Cursors.Wait;
                }
            }
            else
            {
                // Display 'Arrow' cursor
                if (lstExclude.Cursor != Cursors.Arrow)
                {
                    lstExclude.Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }
        }
    }
}
