using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ixrarel.Windows.Common.UI;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Settings;
using MahApps.Metro.Controls;
using Autofac;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    /// <summary>
    /// Base for word-list rule editors. A derived control supplies the search box and wires these
    /// handlers.
    /// </summary>
    public abstract class UserWordsRulesUserControl : UserControl
    {
        private bool _isUpdateSearchText;

        /// <summary>
        /// Returns active search box
        /// </summary>
        protected abstract TextBox GetSearchTextBox { get; }

        /// <summary>
        /// Initializes control
        /// </summary>
        public UserWordsRulesUserControl()
        {
            // In the designer no container is available, so DataContext stays unset.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                var viewModel = SettingsWindow.AppComponentContainer.Resolve<WordlistEditorPartialRulesViewModel>();
                DataContext = viewModel;
                // With no active word lists, WordlistId is left as it is.
                if (viewModel.ActiveWordLists.Count > 0)
                {
                    viewModel.WordlistId = viewModel.ActiveWordLists[0].Id;
                }
            }
        }

        #region Event handlers

        /// <summary>
        /// Update search text
        /// </summary>
        /// <param name="sender">Event sender, could be null</param>
        /// <param name="e">Event args</param>
        protected virtual void SearchTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text below raises TextChanged again; this flag stops that from recursing.
            if (_isUpdateSearchText)
            {
                return;
            }

            _isUpdateSearchText = true;
            if (Equals(e.Source, GetSearchTextBox))
            {
                GetSearchTextBox.Text = GetSearchTextBox.Text;
            }
            else
            {
                GetSearchTextBox.Text = GetSearchTextBox.Text;
            }
            _isUpdateSearchText = false;

        }

        #endregion


        #region Properties

        /// <summary>
        /// Event is fired when search text has been changed
        /// </summary>
        public event TextChangedEventHandler SearchTextChanged
        {
            add
            {
                // GetSearchTextBox is read on every add and remove, so it must return the same
                // non-null box both times.
                this.GetSearchTextBox.AddHandler(TextBoxBase.TextChangedEvent, value);
            }
            remove
            {
                this.GetSearchTextBox.RemoveHandler(TextBoxBase.TextChangedEvent, value);
            }
        }

        #endregion
        /// <summary>
        /// Set main window for custom controls
        /// </summary>
        protected void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((WordlistEditorPartialRulesViewModel)DataContext).MainWindow = (MetroWindow)Window.GetWindow(this);
        }

        /// <summary>
        /// Get root tab control object
        /// </summary>
        protected TabControl GetTabControl()
        {
            // The settings window's MetroTabControl, or the plain TabControl of the word-list tab.
            return (TabControl)TreeHelper.GetParentObject(this.Parent);
        }
    }
}
