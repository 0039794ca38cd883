/*
 * Shows one checkbox row per column of a data table and lets the user pick, reorder and check
 * columns, choose a table-row or paragraph layout, and set a highlight color. Ticking a row raises
 * PropertyChanged, which turns the OK button on or off depending on how many rows are checked.
 * Move up and move down reorder the shared item collection, so that order carries into
 * SelectedColumnNames. The caller reads SelectedColumnNames, BlockType, AddTableHeaderRow and
 * HighlightColor after the dialog returns true.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TXTextControl;

namespace TX_Text_Control_Words
{
    public partial class InsertMergeBlockDialog
    {
        /// <summary>
        /// Layout chosen for the block. TableRow is the first member, so it is the value BlockType
        /// keeps when neither radio button is checked at OK.
        /// </summary>
        public enum BlockTemplateType
        {
            TableRow,
            PlainParagraph
        }


        /// <summary>
        /// Bound as the list box's ItemsSource, so removing and inserting items here reorders the
        /// visible rows.
        /// </summary>
        private readonly ObservableCollection<CheckedListItem> _items = new ObservableCollection<CheckedListItem>();
        private TXTextControl.WPF.TextControl _textControl;
        private DbConnectionAdapter _dbCon;
        /// <summary>
        /// Kept at alpha 255 so the color picker works on an opaque color; the real alpha is stored
        /// separately in _defAlpha.
        /// </summary>
        private Color _colHighlight;
        private byte _defAlpha;

        internal InsertMergeBlockDialog(string strBlockName, DbConnectionAdapter dbCon, TXTextControl.WPF.TextControl textControl)
        {
            InitializeComponent();

            SelectedColumnNames = new List<string>();

            _textControl = textControl;
            _dbCon = dbCon;
            var dataTable = _dbCon.GetTable(strBlockName);
            // With no table, the constructor returns before the list is filled and before the
            // highlight fields are read, so both keep their default values.
            if (dataTable == null) return;
            AddTableHeaderRow = _cbHeaderRow.IsChecked == true;
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                var item = new CheckedListItem { Name = dataColumn.ColumnName };
                // Every item is subscribed so that checking or unchecking any row updates the OK
                // button.
                item.PropertyChanged += Item_PropertyChanged;
                _items.Add(item);
            }
            _checkedListBox.ItemsSource = _items;
            // A new SubTextPart is made only to read its default HighlightColor, which is split
            // here into an opaque RGB part and its alpha.
            var dummySubtextPart = new SubTextPart("", 0);
            _colHighlight = Color.FromArgb(255, dummySubtextPart.HighlightColor.R, dummySubtextPart.HighlightColor.G,
                dummySubtextPart.HighlightColor.B);
            _defAlpha = dummySubtextPart.HighlightColor.A;
        }

        public List<string> SelectedColumnNames { get; private set; }

        public bool AddTableHeaderRow { get; private set; }

        /// <summary>
        /// Recombines the picked RGB with the default alpha. For example, a default alpha of 128
        /// and a picked color of (10, 20, 30) give ARGB (128, 10, 20, 30).
        /// </summary>
        public Color HighlightColor => Color.FromArgb(_defAlpha, _colHighlight.R, _colHighlight.G, _colHighlight.B);

        public BlockTemplateType BlockType { get; private set; }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                _btnOK.IsEnabled = CheckedItemsCount > 0;
            }
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (_rbParagraph.IsChecked == true)
            {
                BlockType = BlockTemplateType.PlainParagraph;
            }
            else if (_rbTableRow.IsChecked == true)
            {
                BlockType = BlockTemplateType.TableRow;
            }

            // Walks the rows in their current on-screen order, so columns that were moved up or
            // down come out in that order. Names are appended, so each OK click adds to the
            // existing list.
            foreach (CheckedListItem item in _checkedListBox.Items)
                if (item.IsChecked)
                    SelectedColumnNames.Add(item.Name);

            DialogResult = true;
            Close();
        }

        private void CheckedListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var nCurIdx = _checkedListBox.SelectedIndex;
            // Index -1 means no selection, which disables both buttons. Move down is also disabled
            // on the last row.
            _btnMoveUp.IsEnabled = nCurIdx > 0;
            _btnMoveDown.IsEnabled = nCurIdx > -1 && nCurIdx < _items.Count - 1;
        }

        private void CbHeaderRow_Checked(object sender, RoutedEventArgs e)
        {
            AddTableHeaderRow = true;
        }

        private void CbHeaderRow_Unchecked(object sender, RoutedEventArgs e)
        {
            AddTableHeaderRow = false;
        }

        private void BtnMoveUp_Click(object sender, RoutedEventArgs e)
        {
            var nCurIdx = _checkedListBox.SelectedIndex;
            if (nCurIdx < 1)
                return;
            var selItem = _items[nCurIdx];
            // Removing the item drops its selection. After the item is reinserted, focus goes back
            // to the list and the item is reselected at its new index; for example, a row at index
            // 2 ends up selected at index 1.
            _items.RemoveAt(nCurIdx);
            _items.Insert(nCurIdx - 1, selItem);
            _checkedListBox.Focus();
            _checkedListBox.SelectedIndex = nCurIdx - 1;
        }

        private void BtnMoveDown_Click(object sender, RoutedEventArgs e)
        {
            var nCurIdx = _checkedListBox.SelectedIndex;
            // Stops when nothing is selected or the row is already last, so Insert at nCurIdx + 1
            // stays within the collection.
            if (nCurIdx < 0 || nCurIdx >= _items.Count - 1)
                return;
            var selItem = _items[nCurIdx];
            _items.RemoveAt(nCurIdx);
            _items.Insert(nCurIdx + 1, selItem);
            _checkedListBox.Focus();
            _checkedListBox.SelectedIndex = nCurIdx + 1;
        }

        /// <summary>
        /// Selects a row as soon as it gets keyboard focus, so the key handler and the move buttons
        /// act on the focused row.
        /// </summary>
        private void SelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((ListViewItem)sender).IsSelected = true;
        }

        private void CheckedListBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var selItem = _checkedListBox.SelectedItem as CheckedListItem;
            if (selItem == null)
                return;

            switch (e.Key)
            {
                case System.Windows.Input.Key.Space:
                    // Space toggles the check mark of the selected row. This raises
                    // PropertyChanged, which re-evaluates the OK button.
                    selItem.IsChecked = !selItem.IsChecked;
                    break;
            }
        }

        private void BtnColor_Click(object sender, RoutedEventArgs e)
        {
            Color clrTmp = _colHighlight;
            // The current color is passed by reference and copied back only when the picker
            // returns true; otherwise the previous color stays.
            bool? bRet = Win32.ColorDialog.ShowDialog(ref clrTmp, this);
            if (bRet == true)
                _colHighlight = clrTmp;
        }

        /// <summary>
        /// Counted fresh on every read by scanning all rows; nothing caches it.
        /// </summary>
        private int CheckedItemsCount
        {
            get
            {
                var nCount = 0;
                foreach (CheckedListItem item in _checkedListBox.Items)
                    if (item.IsChecked)
                        nCount++;
                return nCount;
            }
        }
    }
}
