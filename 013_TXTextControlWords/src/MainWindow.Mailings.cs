using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Win32;
using TXTextControl;

namespace TX_Text_Control_Words
{
    /// <summary>
    /// The mailings tab's data source, data relations and merge blocks.
    /// </summary>
    public partial class MainWindow
    {
        private DbConnectionAdapter _dbCon;
        private int _nextSubTextPartId = 1;

        /// <summary>
        /// The application's message box, or the system's when none is set.
        /// </summary>
        private Func<string, MessageBoxButton, MessageBoxImage, MessageBoxResult> MessageBoxEx =>
            ExternalMessageBoxExFunc ?? ((text, buttons, image) => MessageBox.Show(this, text, ProductName, buttons, image));

        private void InitializeMailings()
        {
            _mailingsTab.SelectDataSourceClick += MailingsTab_SelectDataSourceClick;
            _mailingsTab.MasterTableSelectionChanged += (s, e) =>
                _dbCon.SelectedTable = new DataTableAdapter(_dbCon.GetTable(e.Parameter.TableName));
            _mailingsTab.EditDataRelationsClick += (s, e) =>
            {
                if (_dbCon != null)
                    CreateDataRelationDialog.ShowDialog(_dbCon, this, MessageBoxEx);
            };
            _mailingsTab.InsertMergeBlockClick += MailingsTab_InsertMergeBlockClick;
            _mailingsTab.EditMergeBlockClick += (s, e) =>
                MergeBlock.FindBlockContainingTextPos(MergeBlock.GetMergeBlocksFlattened(_textControl), _textControl.CaretIndex)?.ShowDialog(this);
        }

        /// <summary>
        /// Reads the tables of an XML data file and lists them in the tab.
        /// </summary>
        private void MailingsTab_SelectDataSourceClick(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "XML data (*.xml)|*.xml" };
            if (dialog.ShowDialog(this) != true)
                return;
            var dataSet = new DataSet();
            try
            {
                dataSet.ReadXml(dialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBoxEx(ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            _dbCon = new DbConnectionAdapter(dataSet);
            if (dataSet.Tables.Count > 0)
                _dbCon.SelectedTable = new DataTableAdapter(dataSet.Tables[0]);
            _mailingsTab.ListTablesAndViews(_dbCon);
        }

        /// <summary>
        /// Inserts a block for the table (the master table when none is named) at the caret: one
        /// line of MERGEFIELDs for the chosen columns, after a header line when asked for. In a
        /// table row the fields are separated by tabs.
        /// </summary>
        private void MailingsTab_InsertMergeBlockClick(object sender, ReadOnlyEventArgs<string> e)
        {
            var tableName = string.IsNullOrEmpty(e.Parameter) ? _dbCon?.SelectedTable?.Name : e.Parameter;
            if (_dbCon == null || string.IsNullOrEmpty(tableName))
                return;
            var dialog = new InsertMergeBlockDialog(tableName, _dbCon, _textControl) { Owner = this };
            if (dialog.ShowDialog() != true || dialog.SelectedColumnNames.Count == 0)
                return;

            var separator = dialog.BlockType == InsertMergeBlockDialog.BlockTemplateType.TableRow ? "\t" : " ";
            var start = _textControl.SelectionStart;
            var text = new StringBuilder();
            if (dialog.AddTableHeaderRow)
                text.Append(string.Join(separator, dialog.SelectedColumnNames)).Append("\r\n");
            var blockStart = start + text.Length;
            foreach (var column in dialog.SelectedColumnNames)
            {
                if (text.Length > blockStart - start)
                    text.Append(separator);
                var field = new ApplicationField("MERGEFIELD", column) { Start = start + text.Length, Length = column.Length + 2 };
                _textControl.ApplicationFields.Add(field);
                text.Append('«').Append(column).Append('»');
            }
            text.Append("\r\n");
            InsertText(text.ToString());

            var color = dialog.HighlightColor;
            _textControl.SubTextParts.Add(new SubTextPart(MergeBlock.NamePrefix + tableName, _nextSubTextPartId++)
            {
                Start = blockStart,
                Length = start + text.Length - blockStart,
                HighlightColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B)
            });
        }
    }
}
