using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using TX_Text_Control_Words.Properties;
using TXTextControl;
using TXTextControl.DocumentServer;
using TXTextControl.DocumentServer.Fields;

namespace TX_Text_Control_Words
{
    /// <summary>
    /// The mailings tab's data source, data relations, merge blocks and fields, their view and
    /// preview; merging and printing go to the engine.
    /// </summary>
    public partial class MainWindow
    {
        private const string MasterTableProperty = "MasterTable";

        private DbConnectionAdapter _dbCon;
        private int _nextSubTextPartId = 1;
        private Window _fieldNavigator;
        private string _previewTemplate;
        private int _previewRecord;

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
            _mailingsTab.EditMergeBlockClick += (s, e) => BlockAtCaret()?.ShowDialog(this);
            _mailingsTab.rbtnDeleteMergeBlock.Click += (s, e) =>
            {
                // The block's text and fields stay in the document.
                var block = BlockAtCaret();
                if (block != null)
                    _textControl.SubTextParts.Remove(block.SubTextPart);
            };
            // A saved configuration is an XML data file with its schema, read like any other.
            _mailingsTab.LoadDataSourceConfigClick += MailingsTab_SelectDataSourceClick;
            _mailingsTab.SaveDataSourceConfigClick += MailingsTab_SaveDataSourceConfigClick;
            _mailingsTab.LoadSampleDBClick += (s, e) => LoadDataSource(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleDatabase.xml"));

            _mailingsTab.InsertMergeFieldClick += MailingsTab_InsertMergeFieldClick;
            _mailingsTab.InsertSpecialFieldClick += (s, e) => InsertField(new ApplicationField(e.Parameter), e.Parameter);
            _mailingsTab.FieldPropertiesClick += MailingsTab_FieldPropertiesClick;
            _mailingsTab.DeleteFieldClick += (s, e) =>
            {
                var field = FieldAtCaret();
                if (field == null)
                    return;
                _textControl.ApplicationFields.Remove(field);
                Replace(string.Empty, field.Start, field.Start + field.Length);
            };

            _mailingsTab.HighlightMergeFieldsButtonChecked += (s, e) => UpdateFieldView();
            _mailingsTab.HighlightMergeFieldsButtonUnchecked += (s, e) => UpdateFieldView();
            _mailingsTab.HighlightMergeBlocksChecked += (s, e) => UpdateFieldView();
            _mailingsTab.HighlightMergeBlocksUnchecked += (s, e) => UpdateFieldView();
            _mailingsTab.ShowFieldCodesChecked += (s, e) => UpdateFieldView();
            _mailingsTab.ShowFieldTextChecked += (s, e) => UpdateFieldView();
            _mailingsTab.FieldNavButtonChecking += (s, e) => ShowFieldNavigator();
            _mailingsTab.FieldNavButtonUnchecked += (s, e) => _fieldNavigator?.Close();

            _mailingsTab.PreviewButtonChecking += MailingsTab_PreviewButtonChecking;
            _mailingsTab.PreviewButtonUnchecked += MailingsTab_PreviewButtonUnchecked;
            _mailingsTab.FirstRecordButtonClick += (s, e) => PreviewRecord(0);
            _mailingsTab.PreviousRecordButtonClick += (s, e) => PreviewRecord(_previewRecord - 1);
            _mailingsTab.NextRecordButtonClick += (s, e) => PreviewRecord(_previewRecord + 1);
            _mailingsTab.LastRecordButtonClick += (s, e) => PreviewRecord(int.MaxValue);

            // Merging and printing are the engine's work.
            _mailingsTab.MergeIntoCurrentDocumentClick += (s, e) =>
            {
                if (MasterRows != null)
                    new MailMerge(_textControl).Merge(MasterRows);
            };
            _mailingsTab.MergeIntoSingleFileClick += (s, e) => MergeIntoFiles(e.Parameter, false);
            _mailingsTab.MergeIntoSeparateFilesClick += (s, e) => MergeIntoFiles(e.Parameter, true);
            _mailingsTab.MergePrintClick += (s, e) =>
            {
                if (MasterRows != null)
                    new MailMerge(_textControl).Print(MasterRows, ProductName);
            };
        }

        /// <summary>
        /// The rows of the master table, or null without a data source.
        /// </summary>
        private DataRow[] MasterRows => _dbCon?.SelectedTable?.DataTable?.Select();

        private MergeBlock BlockAtCaret() =>
            MergeBlock.FindBlockContainingTextPos(MergeBlock.GetMergeBlocksFlattened(_textControl), _textControl.CaretIndex);

        private ApplicationField FieldAtCaret() =>
            _textControl.ApplicationFields.FirstOrDefault(f => f.Start <= _textControl.CaretIndex && _textControl.CaretIndex <= f.Start + f.Length);

        private void MailingsTab_SelectDataSourceClick(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "XML data (*.xml)|*.xml" };
            if (dialog.ShowDialog(this) == true)
                LoadDataSource(dialog.FileName);
        }

        /// <summary>
        /// Reads the tables (and, with a schema, their relations and the master table) of an XML
        /// data file and lists them in the tab; the first table is the master table unless the
        /// file names one.
        /// </summary>
        private void LoadDataSource(string fileName)
        {
            var dataSet = new DataSet();
            try
            {
                dataSet.ReadXml(fileName);
            }
            catch (Exception ex)
            {
                MessageBoxEx(ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            _dbCon = new DbConnectionAdapter(dataSet);
            if (dataSet.Tables.Count > 0)
                _dbCon.SelectedTable = new DataTableAdapter(_dbCon.GetTable(dataSet.ExtendedProperties[MasterTableProperty] as string) ?? dataSet.Tables[0]);
            _mailingsTab.ListTablesAndViews(_dbCon);
        }

        /// <summary>
        /// Writes the data source with its schema (tables, relations, the master table's name) to
        /// an XML file that Load Configuration and Select Data Source read back.
        /// </summary>
        private void MailingsTab_SaveDataSourceConfigClick(object sender, EventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = "XML data (*.xml)|*.xml" };
            if (_dbCon == null || dialog.ShowDialog(this) != true)
                return;
            _dbCon.DataSet.ExtendedProperties[MasterTableProperty] = _dbCon.SelectedTable?.Name ?? string.Empty;
            try
            {
                _dbCon.DataSet.WriteXml(dialog.FileName, XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
                MessageBoxEx(ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Offers the columns of the table (the master table when none is named) at the mouse; the
        /// chosen one is inserted as a MERGEFIELD at the caret.
        /// </summary>
        private void MailingsTab_InsertMergeFieldClick(object sender, ReadOnlyEventArgs<string> e)
        {
            var table = _dbCon?.GetTable(string.IsNullOrEmpty(e.Parameter) ? _dbCon.SelectedTable?.Name : e.Parameter);
            if (table == null)
                return;
            var menu = new ContextMenu();
            foreach (DataColumn column in table.Columns)
            {
                var item = new MenuItem { Header = column.ColumnName };
                item.Click += (s, a) => InsertField(new ApplicationField("MERGEFIELD", column.ColumnName), column.ColumnName);
                menu.Items.Add(item);
            }
            menu.IsOpen = true;
        }

        /// <summary>
        /// Inserts the field at the caret, shown as «text».
        /// </summary>
        private void InsertField(ApplicationField field, string text)
        {
            field.Start = _textControl.SelectionStart;
            field.Length = text.Length + 2;
            _textControl.ApplicationFields.Add(field);
            InsertText("«" + text + "»");
            UpdateFieldView();
        }

        /// <summary>
        /// Lets the user rename the column of the MERGEFIELD at the caret.
        /// </summary>
        private void MailingsTab_FieldPropertiesClick(object sender, EventArgs e)
        {
            var field = FieldAtCaret();
            if (field == null || field.Parameters.Length == 0)
                return;
            var name = field.Parameters[0];
            if (!InputBoxDialog.ShowInputBox("Field Properties", ref name, this))
                return;
            field.Parameters[0] = name;
            Replace("«" + name + "»", field.Start, field.Start + field.Length);
            field.Length = name.Length + 2;
        }

        /// <summary>
        /// Hands the View group's field codes choice and the highlight menu items to the fields
        /// and blocks, which the engine draws accordingly.
        /// </summary>
        private void UpdateFieldView()
        {
            foreach (var field in _textControl.ApplicationFields)
            {
                field.ShowCode = _mailingsTab.IsFieldCodesButtonChecked == true;
                field.Highlighted = _mailingsTab.IsHighlightMergeFieldsButtonChecked;
            }
            foreach (var block in MergeBlock.GetMergeBlocksFlattened(_textControl))
                block.SubTextPart.Highlighted = _mailingsTab.rmiHighlightMergeBlocks.IsChecked;
        }

        /// <summary>
        /// An owned window with the tree of the merge blocks (with their fields and nested blocks)
        /// and of the merge fields outside blocks; choosing an item selects it in the text.
        /// Closing it unchecks the Field Navigator button.
        /// </summary>
        private void ShowFieldNavigator()
        {
            var blocks = MergeBlock.GetMergeBlocks(_textControl);
            var root = new FieldNavTreeItemViewModel(string.Empty, null, null);
            foreach (var block in blocks)
            {
                var node = new FieldNavTreeItemViewModel(block.Name, block, null, root);
                block.AddTo(node, null, null);
                root.Children.Add(node);
            }
            foreach (var field in _textControl.ApplicationFields.Select(MergeBlock.MakeAdapterFrom))
                if (field != null && !MergeBlock.IsInside(field.ApplicationField, blocks))
                    root.Children.Add(new FieldNavTreeItemViewModel(field.Name, field, null, root));

            var template = new HierarchicalDataTemplate { ItemsSource = new Binding("Children"), VisualTree = new FrameworkElementFactory(typeof(TextBlock)) };
            template.VisualTree.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            var tree = new TreeView { ItemsSource = root.Children, ItemTemplate = template };
            tree.SelectedItemChanged += (s, e) =>
            {
                var item = (e.NewValue as FieldNavTreeItemViewModel)?.MailMergeItem;
                var block = item as MergeBlock;
                var field = (item as MergeField)?.ApplicationField;
                if (block != null)
                {
                    block.ScrollTo();
                    _textControl.Select(block.Start, block.Length);
                }
                else if (field != null)
                {
                    ScrollToTextPosition(field.Start);
                    _textControl.Select(field.Start, field.Length);
                }
            };
            _fieldNavigator = new Window { Title = "Field Navigator", Content = tree, Owner = this, Width = 250, Height = 400, ShowInTaskbar = false };
            _fieldNavigator.Closed += (s, e) =>
            {
                _fieldNavigator = null;
                _mailingsTab.IsFieldNavBtnChecked = false;
            };
            _fieldNavigator.Show();
        }

        /// <summary>
        /// Refused without master table rows. Otherwise the document becomes read-only, the tab
        /// shows the record navigation, and the first record is merged into the template.
        /// </summary>
        private void MailingsTab_PreviewButtonChecking(object sender, CancelEventArgs e)
        {
            var rows = MasterRows;
            e.Cancel = rows == null || rows.Length == 0;
            if (e.Cancel)
                return;
            _previewTemplate = _textControl.Text;
            _textControl.IsReadOnly = true;
            _mailingsTab.EnableMergePreviewCriticalButtons(false);
            PreviewRecord(0);
        }

        private void MailingsTab_PreviewButtonUnchecked(object sender, EventArgs e)
        {
            // A refused preview unchecks the button too.
            if (_previewTemplate == null)
                return;
            _textControl.Text = _previewTemplate;
            _previewTemplate = null;
            _textControl.IsReadOnly = false;
            _mailingsTab.EnableMergePreviewCriticalButtons(true);
        }

        /// <summary>
        /// Shows the template merged with one record of the master table (from 0, at most
        /// MergePreviewMaxRows of them) and enables the navigation buttons that lead elsewhere.
        /// </summary>
        private void PreviewRecord(int record)
        {
            var rows = MasterRows;
            var count = Math.Min(rows.Length, Settings.Default.MergePreviewMaxRows);
            _previewRecord = Math.Max(0, Math.Min(record, count - 1));
            _textControl.Text = _previewTemplate;
            new MailMerge(_textControl).Merge(new[] { rows[_previewRecord] });
            _mailingsTab.IsGoToFirstButtonEnabled = _mailingsTab.IsGoToPrevButtonEnabled = _previewRecord > 0;
            _mailingsTab.IsGoToNextButtonEnabled = _mailingsTab.IsGoToLastButtonEnabled = _previewRecord < count - 1;
        }

        /// <summary>
        /// Merges the master table into the file the user names, or into one file a record beside
        /// it (name_1.ext, name_2.ext, ...). fileExt, when given, is the default extension.
        /// </summary>
        private void MergeIntoFiles(string fileExt, bool separateFiles)
        {
            var rows = MasterRows;
            var dialog = new SaveFileDialog { DefaultExt = fileExt };
            if (rows == null || dialog.ShowDialog(this) != true)
                return;
            var mailMerge = new MailMerge(_textControl);
            if (!separateFiles)
                mailMerge.MergeToFile(rows, dialog.FileName);
            else
                for (var i = 0; i < rows.Length; i++)
                    mailMerge.MergeToFile(new[] { rows[i] }, Path.Combine(Path.GetDirectoryName(dialog.FileName),
                        Path.GetFileNameWithoutExtension(dialog.FileName) + "_" + (i + 1) + Path.GetExtension(dialog.FileName)));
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
            UpdateFieldView();
        }
    }
}
