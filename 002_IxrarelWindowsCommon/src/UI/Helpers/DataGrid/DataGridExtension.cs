/*
 * Starts cell editing in a WPF DataGrid. It focuses the grid and makes a cell current: the first
 * selected cell, or, when nothing is selected, the first column of the last row. Then it calls
 * BeginEdit. GetRow returns a row container and scrolls the item into view when virtualization has
 * not generated it yet.
 */
using System.Windows.Controls;

namespace Ixrarel.Windows.Common.UI.Helpers.DataGrid
{
    public static class DataGridExtension
    {
        public static void EditGridCell(this System.Windows.Controls.DataGrid grid)
        {
            grid.Focus();

            if (grid.SelectedCells.Count == 0)
            {
                // With no selection the grid must hold at least one item and one column, since the
                // last row index is Count - 1.
                int numRows = grid.Items.Count - 1;
                DataGridCellInfo dci = new DataGridCellInfo(grid.Items[numRows], grid.Columns[0]);

                DataGridRow row = GetRow(grid, numRows);
                if (row != null) row.IsSelected = true;

                grid.CurrentCell = dci;
            }
            else
            {
                grid.CurrentCell = grid.SelectedCells[0];
            }

            grid.BeginEdit();
        }

        public static DataGridRow GetRow(this System.Windows.Controls.DataGrid dg, int index)
        {
            DataGridRow row = (DataGridRow)dg.ItemContainerGenerator.ContainerFromIndex(index);

            // The second lookup can still give null, so callers check the result; EditGridCell
            // only selects the row when one comes back.
            if (row == null)
            {
                // May be virtualized, bring into view and try again.
                dg.ScrollIntoView(dg.Items[index]);
                row = (DataGridRow)dg.ItemContainerGenerator.ContainerFromIndex(index);

            }
            return row;
        }
    }
}
