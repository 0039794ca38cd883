using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TX_Text_Control_Words
{
    /// <summary>
    /// The merge data source: the tables of a data set, the master table and their relations.
    /// </summary>
    internal class DbConnectionAdapter
    {
        private readonly DataSet _dataSet;

        public DbConnectionAdapter(DataSet dataSet)
        {
            _dataSet = dataSet;
        }

        public DataSet DataSet => _dataSet;

        public List<string> TableNames => _dataSet.Tables.Cast<DataTable>().Select(table => table.TableName).ToList();

        /// <summary>
        /// A data set holds no views, so this list stays empty.
        /// </summary>
        public List<string> ViewNames { get; } = new List<string>();

        public DataTableAdapter SelectedTable { get; set; }

        /// <summary>
        /// Returns null for an unknown name.
        /// </summary>
        public DataTable GetTable(string name)
        {
            return name != null && _dataSet.Tables.Contains(name) ? _dataSet.Tables[name] : null;
        }

        /// <summary>
        /// Relates the parent column to the child column. Returns false when a table or column is
        /// unknown or the data set refuses the relation (mismatched types, parent values not
        /// unique, relation already there).
        /// </summary>
        public bool AddDataRelation(string parentTable, string parentColumn, string childTable, string childColumn)
        {
            var parent = GetTable(parentTable)?.Columns[parentColumn];
            var child = GetTable(childTable)?.Columns[childColumn];
            if (parent == null || child == null)
                return false;
            try
            {
                _dataSet.Relations.Add(parent, child);
                return true;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is DataException)
            {
                return false;
            }
        }
    }
}
