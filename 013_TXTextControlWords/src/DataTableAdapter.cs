/*
 * Snapshots a DataTable's row count and column names at construction for display. A null table
 * gives zero rows, an empty column list and an empty Name.
 */
using System.Collections.Generic;
using System.Data;

namespace TX_Text_Control_Words
{
    internal class DataTableAdapter
    {
        #region Constructors and destructors
        public DataTableAdapter(DataTable table)
        {
            //  initial values for row count
            RowCount = 0;
            DataTable = table;
            ColumnNames = new List<string>();
            if (DataTable == null)
            {
                return;
            }
            // RowCount and ColumnNames are not refreshed afterwards, so rows or columns added
            // later are not reflected, while Name is read from the table on each access.
            RowCount = DataTable.Rows.Count;
            
            foreach (DataColumn col in DataTable.Columns)
            {
                ColumnNames.Add(col.ColumnName);
            }
        }
        #endregion

        #region Properties
        public DataTable DataTable { get; private set; }
        public int RowCount { get; private set; }
        public List<string> ColumnNames { get; private set; }
        public string Name {
            get
            {
                if (DataTable == null) { return string.Empty; }
                return DataTable.TableName;
            }
        }
        #endregion
    }
}
