// Stand-in for the TX Text Control table API (not served): the plain-text engine holds no tables,
// so the collection never has a table at the input position.
namespace TXTextControl
{
    public class TableCollection
    {
        public bool GridLines { get; set; }

        /// <summary>
        /// The table at the input position, or null.
        /// </summary>
        public Table GetItem()
        {
            return null;
        }

        public bool Remove()
        {
            return false;
        }
    }

    public class Table
    {
        public TableRowCollection Rows { get; } = new TableRowCollection();

        public TableColumnCollection Columns { get; } = new TableColumnCollection();

        public TableCellCollection Cells { get; } = new TableCellCollection();

        public bool CanMergeCells => false;

        public bool CanSplitCells => false;

        public bool CanSplit => false;

        public void Select()
        {
        }

        public bool MergeCells()
        {
            return false;
        }

        public bool SplitCells()
        {
            return false;
        }

        public bool Split(TableAddPosition position)
        {
            return false;
        }
    }

    public class TableRow
    {
        public void Select()
        {
        }
    }

    public class TableColumn
    {
        public void Select()
        {
        }
    }

    public class TableCellFormat
    {
        public VerticalAlignment VerticalAlignment { get; set; }
    }

    public class TableCell
    {
        public TableCellFormat CellFormat { get; } = new TableCellFormat();

        public void Select()
        {
        }
    }

    public class TableRowCollection
    {
        public bool CanAdd => false;

        public bool CanRemove => false;

        public TableRow GetItem()
        {
            return null;
        }

        public bool Add(TableAddPosition position, int count)
        {
            return false;
        }

        public bool Remove()
        {
            return false;
        }
    }

    public class TableColumnCollection
    {
        public bool CanAdd => false;

        public bool CanRemove => false;

        public TableColumn GetItem()
        {
            return null;
        }

        public bool Add(TableAddPosition position)
        {
            return false;
        }

        public bool Remove()
        {
            return false;
        }
    }

    public class TableCellCollection
    {
        public bool CanRemove => false;

        public TableCell GetItem()
        {
            return null;
        }

        public bool Remove()
        {
            return false;
        }
    }
}
