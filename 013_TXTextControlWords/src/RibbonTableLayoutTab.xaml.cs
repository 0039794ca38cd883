/*
 * A ribbon tab that edits the table at the current input position of the shared
 * TextControlInstance. The CanExecute handlers decide whether a routed command may run, and each
 * Executed handler fetches the current table with Tables.GetItem() and applies one operation:
 * select, delete, insert, merge, split, grid lines or cell alignment. The cell alignment command
 * packs a vertical and a horizontal choice into one two-letter parameter; it writes the vertical
 * part to the cell and the horizontal part to the selection's paragraph format. Update is called
 * with the current table and refreshes the enabled and checked state of the buttons that these
 * handlers do not gate.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Windows;
using System.Windows.Input;
using TXTextControl;
using Microsoft.Windows.Controls.Ribbon;
using VerticalAlignment = TXTextControl.VerticalAlignment;
using HorizontalAlignment = TXTextControl.HorizontalAlignment;

// https://www.textcontrol.com/kb/content/en/a/13633/how_to_set_up_a_customized_ribbon_in_net_word_processor/
// https://www.textcontrol.com/kb/content/en/a/13645/how_to_set_up_customized_ribbon_tab_in_net_word_processor/
namespace TX_Text_Control_Words
{
    public partial class RibbonTableLayoutTab : TXWordsRibbonTab
    {
        /// <summary>
        /// InitializeComponent builds the named controls from the markup, such as rbtnMergeCells
        /// and the twelve TableCellAlignRadioBtn fields, so it must run before any handler or
        /// Update touches them.
        /// </summary>
        public RibbonTableLayoutTab() => InitializeComponent();

#pragma warning disable IDE0060 // Remove unused parameter

        /// <summary>
        /// Enables a command whenever the input position is inside any table, whatever the cell,
        /// row or column state.
        /// </summary>
        void CanExecuteTableRelated(object sender, CanExecuteRoutedEventArgs e)
        {
            // Returning early leaves e.CanExecute at its WPF default of false, so the command
            // stays disabled until a control instance is attached.
            if (TextControlInstance == null)
                return;

            // GetItem() without arguments yields the table at the input position, or null outside
            // a table, which is how Update also reads a null table.
            e.CanExecute = TextControlInstance.Tables != null
                && TextControlInstance.Tables.GetItem() != null;
        }

        /// <summary>
        /// This handler and the three after it share one pattern: they disable the command unless
        /// there is a current table, then defer to one capability flag of that table.
        /// </summary>
        void CanRemoveTableCells(object sender, CanExecuteRoutedEventArgs e)
        {
            if ((null == TextControlInstance) || (null == TextControlInstance.Tables))
                return;

            var tbl = TextControlInstance.Tables.GetItem();

            if (null == tbl)
                return;

            // The table reports whether the current cell selection can be removed, so the ribbon
            // never offers a removal the table would refuse.
            e.CanExecute = tbl.Cells.CanRemove;
        }

        void CanRemoveTableColumns(object sender, CanExecuteRoutedEventArgs e)
        {
            if ((null == TextControlInstance) || (null == TextControlInstance.Tables))
                return;

            var tbl = TextControlInstance.Tables.GetItem();

            if (null == tbl)
                return;

            // Same guard as the cell variant, but it reads the columns collection's flag.
            e.CanExecute = tbl.Columns.CanRemove;
        }

        void CanRemoveTableRows(object sender, CanExecuteRoutedEventArgs e)
        {
            if ((null == TextControlInstance) || (null == TextControlInstance.Tables))
                return;

            var tbl = TextControlInstance.Tables.GetItem();

            if (null == tbl)
                return;

            // Same guard again, reading the rows flag.
            e.CanExecute = tbl.Rows.CanRemove;
        }

        void CanSplitTable(object sender, CanExecuteRoutedEventArgs e)
        {
            if ((null == TextControlInstance) || (null == TextControlInstance.Tables))
                return;

            var tbl = TextControlInstance.Tables.GetItem();

            if (null == tbl)
                return;

            // Whether the table can be split at the input position is left entirely to the table's
            // CanSplit flag.
            e.CanExecute = tbl.CanSplit;
        }

        private void TableGridLinesHandler(object target, ExecutedRoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing with true maps both unchecked and
            // indeterminate to false. The setting goes on the Tables collection, not on the single
            // current table.
            TextControlInstance.Tables.GridLines = TableGridLinesToggleButton.IsChecked == true;
        }

        private void TablePropertiesHandler(object target, ExecutedRoutedEventArgs e)
        {
            // Opens the control's own table formatting dialog for the current table; the tab does
            // no formatting itself here.
            TextControlInstance.TableFormatDialog();
        }

        private void SelectTableHandler(object target, ExecutedRoutedEventArgs e)
        {
            // Unlike the column, row and cell variants, this call has no try block, so it relies
            // on a current table being present.
            TextControlInstance.Tables.GetItem().Select();
        }

        private void SelectTableColumnHandler(object target, ExecutedRoutedEventArgs e)
        {
            // GetItem() on the columns may give null when there is no single current column. The
            // chained Select() then throws, and the empty catch turns that into a command that
            // silently does nothing. The row and cell handlers below behave the same way.
            try
            {
                TextControlInstance.Tables.GetItem().Columns.GetItem().Select();
            }
            catch { }
        }

        private void SelectTableRowHandler(object target, ExecutedRoutedEventArgs e)
        {
            try
            {
                TextControlInstance.Tables.GetItem().Rows.GetItem().Select();
            }
            catch { }
        }

        private void SelectTableCellHandler(object target, ExecutedRoutedEventArgs e)
        {
            try
            {
                TextControlInstance.Tables.GetItem().Cells.GetItem().Select();
            }
            catch { }
        }

        private void DeleteTableHandler(object target, ExecutedRoutedEventArgs e)
        {
            // Remove() on the collection, with no table passed, removes the table at the input
            // position.
            TextControlInstance.Tables.Remove();
        }

        private void DeleteTableColumnsHandler(object target, ExecutedRoutedEventArgs e)
        {
            // Removes columns of the current table through its columns collection, the same call
            // as DeleteCellsWholeColumnHandler.
            TextControlInstance.Tables.GetItem().Columns.Remove();
        }

        private void DeleteTableRowsHandler(object target, ExecutedRoutedEventArgs e)
        {
            // Removes rows of the current table, the same call as DeleteCellsWholeRowHandler.
            TextControlInstance.Tables.GetItem().Rows.Remove();
        }

        private void DeleteCellsMoveLeftHandler(object target, ExecutedRoutedEventArgs e)
        {
            // Removing cells through the cells collection is the shift-left variant; the whole-row
            // and whole-column variants below go through the rows and columns collections instead.
            TextControlInstance.Tables.GetItem().Cells.Remove();
        }

        private void DeleteCellsWholeRowHandler(object target, ExecutedRoutedEventArgs e)
        {
            // The whole-row choice of cell deletion is carried out as a plain row removal.
            TextControlInstance.Tables.GetItem().Rows.Remove();
        }

        private void DeleteCellsWholeColumnHandler(object target, ExecutedRoutedEventArgs e)
        {
            // The whole-column choice of cell deletion is carried out as a plain column removal.
            TextControlInstance.Tables.GetItem().Columns.Remove();
        }

        private void InsertColumnRightHandler(object target, ExecutedRoutedEventArgs e)
        {
            // After places the new column to the right of the current one, and Before places it to
            // the left.
            TextControlInstance.Tables.GetItem().Columns.Add(TableAddPosition.After);
        }

        private void InsertColumnLeftHandler(object target, ExecutedRoutedEventArgs e)
        {
            TextControlInstance.Tables.GetItem().Columns.Add(TableAddPosition.Before);
        }

        private void InsertRowAboveHandler(object target, ExecutedRoutedEventArgs e)
        {
            // The row overload also takes a count; 1 inserts a single row above the current one,
            // and the next handler inserts one below.
            TextControlInstance.Tables.GetItem().Rows.Add(TableAddPosition.Before, 1);
        }

        private void InsertRowBelowHandler(object target, ExecutedRoutedEventArgs e)
        {
            TextControlInstance.Tables.GetItem().Rows.Add(TableAddPosition.After, 1);
        }

        private void MergeCellsHandler(object target, ExecutedRoutedEventArgs e)
        {
            // Merging acts on the current cell selection; EnableSplitAndMergeBtns keeps the button
            // in step with CanMergeCells.
            TextControlInstance.Tables.GetItem().MergeCells();
        }

        private void SplitCellsHandler(object target, ExecutedRoutedEventArgs e)
        {
            // Splitting reverses a merge on the current cell, and its button follows
            // CanSplitCells.
            TextControlInstance.Tables.GetItem().SplitCells();
        }

        private void SplitTableAboveHandler(object target, ExecutedRoutedEventArgs e)
        {
            // Before splits the table above the current row and After splits it below;
            // CanSplitTable gates both.
            TextControlInstance.Tables.GetItem().Split(TableAddPosition.Before);
        }

        private void SplitTableBelowHandler(object target, ExecutedRoutedEventArgs e)
        {
            TextControlInstance.Tables.GetItem().Split(TableAddPosition.After);
        }

        private void TableCellAlignHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not a string, including null, leaves the table untouched.
            if (!(e.Parameter is string param))
                return;

            var tbl = TextControlInstance.Tables.GetItem();

            if (null == tbl)
                return;

            // The horizontal part is written to the selection's paragraph format, so it applies to
            // the selected paragraphs rather than being stored on the cell.
            var pf = TextControlInstance.Selection.ParagraphFormat;

            // With no single current cell there is nowhere to put the vertical alignment, so
            // nothing changes, not even the paragraph alignment.
            if (null == tbl.Cells.GetItem())
                return;

            // The first letter picks the vertical alignment (T top, C center, B bottom) and the
            // second the horizontal one (L, C, R, J). For example "CR" centers the cell vertically
            // and right-aligns the paragraphs. Any other string matches no case and changes
            // nothing.
            switch (param)
            {
                case "TL":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Top;
                    pf.Alignment = HorizontalAlignment.Left;
                    break;

                case "TC":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Top;
                    pf.Alignment = HorizontalAlignment.Center;
                    break;

                case "TR":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Top;
                    pf.Alignment = HorizontalAlignment.Right;
                    break;

                case "TJ":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Top;
                    pf.Alignment = HorizontalAlignment.Justify;
                    break;

                case "CL":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Center;
                    pf.Alignment = HorizontalAlignment.Left;
                    break;

                case "CC":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Center;
                    pf.Alignment = HorizontalAlignment.Center;
                    break;

                case "CR":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Center;
                    pf.Alignment = HorizontalAlignment.Right;
                    break;

                case "CJ":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Center;
                    pf.Alignment = HorizontalAlignment.Justify;
                    break;

                case "BL":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
                    pf.Alignment = HorizontalAlignment.Left;
                    break;

                case "BC":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
                    pf.Alignment = HorizontalAlignment.Center;
                    break;

                case "BR":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
                    pf.Alignment = HorizontalAlignment.Right;
                    break;

                case "BJ":
                    tbl.Cells.GetItem().CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
                    pf.Alignment = HorizontalAlignment.Justify;
                    break;
            }
        }

        /// <summary>
        /// Switches all twelve alignment radio buttons on or off together, and Update drives it
        /// from whether a current cell exists.
        /// </summary>
        private void EnableTblCellAlignBtns(bool bEnable)
        {
            TableCellAlignRadioBtnBR.IsEnabled = TableCellAlignRadioBtnBJ.IsEnabled = bEnable;
            TableCellAlignRadioBtnBC.IsEnabled = bEnable;
            TableCellAlignRadioBtnBL.IsEnabled = bEnable;
            TableCellAlignRadioBtnCJ.IsEnabled = bEnable;
            TableCellAlignRadioBtnCR.IsEnabled = bEnable;
            TableCellAlignRadioBtnCC.IsEnabled = bEnable;
            TableCellAlignRadioBtnCL.IsEnabled = bEnable;
            TableCellAlignRadioBtnTJ.IsEnabled = bEnable;
            TableCellAlignRadioBtnTR.IsEnabled = bEnable;
            TableCellAlignRadioBtnTC.IsEnabled = bEnable;
            TableCellAlignRadioBtnTL.IsEnabled = bEnable;
        }

        /// <summary>
        /// Mirrors TableCellAlignHandler in reverse: it reads the cell's vertical alignment and the
        /// selection's paragraph alignment, then checks the matching radio button.
        /// </summary>
        private void CheckTblCellAlignBtns(TableCell cell)
        {
            // A null cell leaves every radio button in its previous checked state.
            if (null == cell)
                return;
            try
            {
                // Only the Top, Center and Bottom values of either alignment have a case, so any
                // other value checks no button and keeps the previous one.
                switch (cell.CellFormat.VerticalAlignment)
                {
                    case VerticalAlignment.Top:

                        // The horizontal half is read from the selection, not the cell, so a
                        // selection that holds several paragraphs reports whatever alignment its
                        // format gives.
                        switch (TextControlInstance.Selection.ParagraphFormat.Alignment)
                        {
                            case HorizontalAlignment.Left: // Top Left
                                TableCellAlignRadioBtnTL.IsChecked = true;
                                break;

                            case HorizontalAlignment.Center: // Top Center
                                TableCellAlignRadioBtnTC.IsChecked = true;
                                break;

                            case HorizontalAlignment.Right: // Top Right
                                TableCellAlignRadioBtnTR.IsChecked = true;
                                break;

                            case HorizontalAlignment.Justify: // Top Justify
                                TableCellAlignRadioBtnTJ.IsChecked = true;
                                break;
                        }

                        break;

                    case VerticalAlignment.Center:

                        switch (TextControlInstance.Selection.ParagraphFormat.Alignment)
                        {
                            case HorizontalAlignment.Left: // Center Left
                                TableCellAlignRadioBtnCL.IsChecked = true;
                                break;

                            case HorizontalAlignment.Center: // Center Center
                                TableCellAlignRadioBtnCC.IsChecked = true;
                                break;

                            case HorizontalAlignment.Right: // Center Right
                                TableCellAlignRadioBtnCR.IsChecked = true;
                                break;

                            case HorizontalAlignment.Justify: // Center Justify
                                TableCellAlignRadioBtnCJ.IsChecked = true;
                                break;
                        }

                        break;

                    case VerticalAlignment.Bottom:

                        switch (TextControlInstance.Selection.ParagraphFormat.Alignment)
                        {
                            case HorizontalAlignment.Left: // Bottom Left
                                TableCellAlignRadioBtnBL.IsChecked = true;
                                break;

                            case HorizontalAlignment.Center: // Bottom Center
                                TableCellAlignRadioBtnBC.IsChecked = true;
                                break;

                            case HorizontalAlignment.Right: // Bottom Right
                                TableCellAlignRadioBtnBR.IsChecked = true;
                                break;

                            case HorizontalAlignment.Justify: // Bottom Justify
                                TableCellAlignRadioBtnBJ.IsChecked = true;
                                break;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure while reading the formats is shown to the user as an information box
                // titled with the product name instead of being thrown out of Update.
                MessageBox.Show(ex.Message, MainWindow.ProductName, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// The merge and split buttons follow the table's own flags. A null table disables them.
        /// </summary>
        private void EnableSplitAndMergeBtns(Table tbl)
        {
            rbtnMergeCells.IsEnabled = null != tbl && tbl.CanMergeCells;
            rbtnSplitCells.IsEnabled = null != tbl && tbl.CanSplitCells;
        }

        /// <summary>
        /// Above and below share the rows flag; left and right share the columns flag. A null table
        /// disables them.
        /// </summary>
        private void EnableInsertBtns(Table tbl)
        {
            rbtnInsertAbove.IsEnabled = rbtnInsertBelow.IsEnabled = null != tbl && tbl.Rows.CanAdd;
            rbtnInsertRight.IsEnabled = rbtnInsertLeft.IsEnabled = null != tbl && tbl.Columns.CanAdd;
        }

        /// <summary>
        /// Refreshes the tab for the table at the input position (null: the input position is not
        /// in a table). The cell can be null when there is no single current cell. The alignment
        /// buttons are then disabled, but their checked state is left as it was, because
        /// CheckTblCellAlignBtns returns early on null.
        /// </summary>
        internal void Update(Table table)
        {
            // The null-conditional means a null table gives a null cell without touching Cells.
            // Outside a table, every button that Update handles is therefore disabled.
            var cell = table?.Cells.GetItem();

            EnableSplitAndMergeBtns(table);
            EnableTblCellAlignBtns(null != cell);
            // This runs after the enabling call, so the checked state shown matches the cell whose
            // presence just enabled the buttons.
            CheckTblCellAlignBtns(cell);
            EnableInsertBtns(table);
        }
    }
#pragma warning restore IDE0060 // Remove unused parameter
}
