/*
 * A modal dialog that lets the user define a parent-child relation between two tables or views of
 * a DbConnectionAdapter. Both combo boxes are filled with the same table and view names. Choosing
 * a table lists its columns as CheckedListItem entries, and the check mark follows the single
 * selected column. On OK, the first selected column of each side is passed to AddDataRelation, and
 * the dialog closes with a true result only if that call succeeds; user messages go through the
 * caller's message-box function.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TX_Text_Control_Words.Properties;

namespace TX_Text_Control_Words
{
    public partial class CreateDataRelationDialog : Window
    {
        private readonly DbConnectionAdapter _dbCon;
        private readonly Func<string, MessageBoxButton, MessageBoxImage, MessageBoxResult> _externalMessageBoxExFunc;
        /// <summary>
        /// Creates the dialog over the given owner and copies its FlowDirection so right-to-left
        /// layouts match. Returns true only when the dialog closed with DialogResult true;
        /// cancelling or closing the window yields false.
        /// </summary>
        internal static bool ShowDialog(
            DbConnectionAdapter dbCon, 
            Window owner,
            Func<string, MessageBoxButton,MessageBoxImage, MessageBoxResult> externalMessageBoxExFunc)
        {
            var dlg = new CreateDataRelationDialog(dbCon, externalMessageBoxExFunc)
            {
                Owner = owner,
                FlowDirection = owner.FlowDirection
            };
            return dlg.ShowDialog() == true;
        }
        private CreateDataRelationDialog(
            DbConnectionAdapter dbCon,
            Func<string, MessageBoxButton, MessageBoxImage, MessageBoxResult> externalMessageBoxExFunc)
        {
            InitializeComponent();
            _externalMessageBoxExFunc = externalMessageBoxExFunc;
            _dbCon = dbCon;
            PopulateControls();
        }

        private void PopulateControls() { PopulateComboBoxes(); }
        private void PopulateComboBoxes()
        {
            // Tables are added before views in each combo box, so both lists share the same order.
            _dbCon.TableNames.ForEach(name => _cbMainTable.Items.Add(name));
            _dbCon.ViewNames.ForEach(name => _cbMainTable.Items.Add(name));
            _dbCon.TableNames.ForEach(name => _cbChildTable.Items.Add(name));
            _dbCon.ViewNames.ForEach(name => _cbChildTable.Items.Add(name));
            // Without a selected table on the connection, nothing is preselected and both column
            // lists start empty.
            if (_dbCon.SelectedTable == null) { return; }
            _cbMainTable.SelectedItem = _dbCon.SelectedTable.Name;
            // Math.Min picks index 0 when the list has items and -1, meaning no selection, when it
            // is empty.
            _cbChildTable.SelectedIndex = Math.Min(_cbChildTable.Items.Count - 1, 0);
        }

        private void CbMainTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
            => PopulateCheckedList(_lbMainTable, (string)_cbMainTable.SelectedItem);

        private void CbChildTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
            => PopulateCheckedList(_lbChildTable, (string)_cbChildTable.SelectedItem);

        private void PopulateCheckedList(ListBox lb, string tableName)
        {
            // Clearing first stops columns of the previous table from lingering; an unknown table
            // name leaves the list empty.
            lb.Items.Clear();
            var table = _dbCon.GetTable(tableName);
            if (table == null) return;
            foreach (System.Data.DataColumn col in table.Columns)
            {
                lb.Items.Add(new CheckedListItem { Name = col.ColumnName });
            }
            if (lb.Items.Count == 0) { return; }
            // The first column is preselected and checked, so each side offers a default key
            // column whenever the table has columns.
            lb.SelectedIndex = 0;
            ((CheckedListItem)(lb.SelectedItem)).IsChecked = true;
        }
        private void LbMainTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { if (sender is ListBox lb) { ListBox_SelectionChanged(lb, e); } }

        private void LbChildTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { if (sender is ListBox lb) { ListBox_SelectionChanged(lb, e); } }

        private static void ListBox_SelectionChanged(ListBox listBox, SelectionChangedEventArgs e)
        {
            // Only the first removed item is unchecked and the newly selected one is checked,
            // which keeps a single check mark in step with the single selection.
            if (e.RemovedItems.Count > 0)
            {
                if (e.RemovedItems[0] is CheckedListItem removedItem)
                {
                    removedItem.IsChecked = false;
                }
            }
            if (!(listBox.SelectedItem is CheckedListItem newItem)) { return; }
            newItem.IsChecked = true;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (_lbMainTable.SelectedItems.Count == 0)
            {
                _externalMessageBoxExFunc.Invoke(Properties.Resources.IDS_SELECTCOLUMN, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (_lbChildTable.SelectedItems.Count == 0)
            {
                _externalMessageBoxExFunc.Invoke(Properties.Resources.IDS_SELECTCHILDCOLUMN, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // If AddDataRelation returns false, the dialog stays open with DialogResult unset, so
            // the user can change the choice.
            if (!_dbCon.AddDataRelation(
                (string)_cbMainTable.SelectedItem,
                ((CheckedListItem)_lbMainTable.SelectedItems[0]).Name,
                (string)_cbChildTable.SelectedItem,
                ((CheckedListItem)_lbChildTable.SelectedItems[0]).Name))
            { return; }
            DialogResult = true;
            Close();
        }
    }
}
