/*
 * Shows the progress of an operation that reports through INotifyProgressChanged events, and binds
 * to itself so the XAML can read Maximum, Progress and IsProgressIndeterminate.
 * StartProgressIndication puts the bar into indeterminate mode. When the total becomes known, the
 * bar switches to determinate mode with that maximum, and each change event advances Progress by
 * one. Cancelling detaches both handlers, asks the source to cancel and closes the window.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Ixrarel.Windows.Common.Ocr;
using MahApps.Metro.Controls;
using ProgressChangedEventArgs = Ixrarel.Windows.Common.Ocr.ProgressChangedEventArgs;

namespace Ixrarel.Windows.Common.UI.Controls.Dialogs
{
    public partial class ProgressDialog : MetroWindow, INotifyPropertyChanged
    {
        private int _maximum;

        private int _progress;

        private INotifyProgressChanged _progressChangedIndicator;

        public ProgressDialog(INotifyProgressChanged progressChangedIndicator)
        {
            ShouldCancel = false;

            DataContext = this;

            _progressChangedIndicator = progressChangedIndicator;
            _progressChangedIndicator.OnProgressKnown += ProgressChangedIndicatorOnOnProgressKnown;
            _progressChangedIndicator.OnProgressChenged += ProgressChangedIndicatorOnOnProgressChenged;

            InitializeComponent();
        }

        private void ProgressChangedIndicatorOnOnProgressChenged(object sender, ProgressChangedEventArgs e)
        {
            // Progress counts events and ignores the event arguments, so with Maximum 10, ten
            // change events fill the bar.
            Progress++;
        }

        private void ProgressChangedIndicatorOnOnProgressKnown(object sender, ProgressKnownEventArgs e)
        {
            // IsProgressIndeterminate is an auto-property that raises no notification itself, so
            // the change is announced explicitly.
            IsProgressIndeterminate = false;
            OnPropertyChanged(nameof(IsProgressIndeterminate));

            Maximum = e.Maximum;
        }

        public bool ShouldCancel { get; set; }

        public bool IsProgressIndeterminate { get; set; }

        public int Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                _maximum = value;
                OnPropertyChanged();
            }
        }

        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
                OnPropertyChanged();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Handlers are detached before Cancel so events raised by the source afterwards no
            // longer update this closing window.
            _progressChangedIndicator.OnProgressKnown -= ProgressChangedIndicatorOnOnProgressKnown;
            _progressChangedIndicator.OnProgressChenged -= ProgressChangedIndicatorOnOnProgressChenged;

            _progressChangedIndicator.Cancel();
            Close();
        }

        #region PropertyChangedHandler
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, which is how the Maximum and
        /// Progress setters notify without passing a name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Only callable inside this assembly; it shows an indeterminate bar until OnProgressKnown
        /// supplies a maximum.
        /// </summary>
        internal void StartProgressIndication()
        {
            IsProgressIndeterminate = true;
            OnPropertyChanged(nameof(IsProgressIndeterminate));
        }
    }
}
