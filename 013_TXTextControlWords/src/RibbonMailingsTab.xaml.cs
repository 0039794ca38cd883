/*
 * Code-behind for a ribbon tab of mail-merge controls that a controller drives without touching
 * the XAML controls directly. Public properties pass enabled, checked and visibility state
 * straight through to named controls. Private command, check and gallery handlers turn user
 * actions into public events via protected On methods. Some actions are cancellable: merging into
 * the current document raises a preview event first, and the field-navigation and preview toggles
 * uncheck themselves when a subscriber cancels. ListTablesAndViews refills the single collection
 * of table items that three galleries share, then selects the current master table.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls.Ribbon;
using System.Windows.Input;
using TXTextControl;

namespace TX_Text_Control_Words
{
    /// <summary>
    /// Interaction logic for RibbonMailingsTab.xaml
    /// </summary>
    public partial class RibbonMailingsTab : TXWordsRibbonTab
    {
        /// <summary>
        /// InitializeComponent must run first, because the TableItemsSource setter touches gallery
        /// controls it creates. Assigning the field to itself through the setter binds all three
        /// galleries to it, which the field initializer alone does not do.
        /// </summary>
        public RibbonMailingsTab()
        {
            InitializeComponent();
            TableItemsSource = _tables;
        }

        #region Internally accessible members

        /// <summary>
        /// Nullable because a toggle button's IsChecked is bool?; the getter returns whatever state
        /// the control holds.
        /// </summary>
        public bool? IsFieldNavBtnChecked
        {
            get { return rtgbtnShowFieldNav.IsChecked; }
            set { rtgbtnShowFieldNav.IsChecked = value; }
        }

        /// <summary>
        /// Reads and writes the same control as IsDeleteFieldButtonEnabled, so setting either
        /// property changes what the other returns.
        /// </summary>
        public bool IsFieldDeleteButtonEnabled
        {
            get { return rbtnDeleteMergeField.IsEnabled; }
            set { rbtnDeleteMergeField.IsEnabled = value; }
        }

        public bool IsFieldPropertiesButtonEnabled
        {
            get { return rbtnFieldProps.IsEnabled; }
            set { rbtnFieldProps.IsEnabled = value; }
        }

        /// <summary>
        /// Field codes and field text are separate controls with separate properties; only their
        /// Checked transitions are forwarded as events further down.
        /// </summary>
        public bool? IsFieldCodesButtonChecked
        {
            get { return rrdbtnShowFieldCodes.IsChecked; }
            set { rrdbtnShowFieldCodes.IsChecked = value; }
        }

        public bool? IsFieldTextButtonChecked
        {
            get { return rrdbtnShowFieldText.IsChecked; }
            set { rrdbtnShowFieldText.IsChecked = value; }
        }

        /// <summary>
        /// Checked state and enabled state of the same preview toggle are exposed as two
        /// properties, IsPreviewButtonChecked and IsPreviewButtonEnabled.
        /// </summary>
        public bool? IsPreviewButtonChecked
        {
            get { return rtgbtnPreviewFields.IsChecked; }
            set { rtgbtnPreviewFields.IsChecked = value; }
        }

        public bool IsPreviewButtonEnabled
        {
            get { return rtgbtnPreviewFields.IsEnabled; }
            set { rtgbtnPreviewFields.IsEnabled = value; }
        }

        /// <summary>
        /// One collection feeds the insert-field, master-table and insert-block galleries.
        /// AddTablesAndViewsToItemSource clears and refills this instance in place, relying on
        /// observable-collection notifications to update all three galleries.
        /// </summary>
        ObservableCollection<TableGalleryItemViewModel> _tables = 
            new ObservableCollection<TableGalleryItemViewModel>();
        internal ObservableCollection<TableGalleryItemViewModel> TableItemsSource
        {
            get { return _tables; }
            // Replacing the collection rebinds all three galleries, so every later Clear or Add
            // reaches each gallery. Assigning the field directly would leave them showing the old
            // instance.
            set
            {
                _tables = value;
                rgcInsertMergeField.ItemsSource = _tables;
                rgcMasterTable.ItemsSource = _tables;
                rgcInsertMergeBlock.ItemsSource = _tables;
            }
        }

        /// <summary>
        /// A plain bool, unlike the toggle-button properties, because this control is a menu item
        /// whose IsChecked is not nullable.
        /// </summary>
        public bool IsHighlightMergeFieldsButtonChecked
        {
            get { return rmiHighlightMergeFields.IsChecked; }
            set { rmiHighlightMergeFields.IsChecked = value; }
        }

        /// <summary>
        /// AddTablesAndViewsToItemSource also writes this gallery's visibility, so a value set here
        /// is overwritten on the next table refresh.
        /// </summary>
        public Visibility InsertMergeFieldGalleryVisibility
        {
            get { return rgInsertMergeField.Visibility; }
            set { rgInsertMergeField.Visibility = value; }
        }

        public Visibility InsertMergeBlockGalleryVisibility
        {
            get { return rgInsertMergeBlock.Visibility; }
            set { rgInsertMergeBlock.Visibility = value; }
        }

        public bool IsSelectTableButtonEnabled
        {
            get { return rmbSelectTable.IsEnabled; }
            set { rmbSelectTable.IsEnabled = value; }
        }

        public bool IsEditDataRelsButtonEnabled
        {
            get { return rbtnEditDataRels.IsEnabled; }
            set { rbtnEditDataRels.IsEnabled = value; }
        }

        public bool IsMergeFinishButtonEnabled
        {
            get { return rsbMergeFinish.IsEnabled; }
            set { rsbMergeFinish.IsEnabled = value; }
        }

        public bool IsSaveConfButtonEnabled
        {
            get { return rMnuItmSaveConf.IsEnabled; }
            set { rMnuItmSaveConf.IsEnabled = value; }
        }

        public bool IsDeleteFieldButtonEnabled
        {
            get { return rbtnDeleteMergeField.IsEnabled; }
            set { rbtnDeleteMergeField.IsEnabled = value; }
        }

        public bool IsGoToFirstButtonEnabled
        {
            get { return rbtnGoToFirst.IsEnabled; }
            set { rbtnGoToFirst.IsEnabled = value; }
        }

        public bool IsGoToPrevButtonEnabled
        {
            get { return rbtnGoToPrev.IsEnabled; }
            set { rbtnGoToPrev.IsEnabled = value; }
        }

        public bool IsGoToNextButtonEnabled
        {
            get { return rbtnGoToNext.IsEnabled; }
            set { rbtnGoToNext.IsEnabled = value; }
        }

        public bool IsGoToLastButtonEnabled
        {
            get { return rbtnGoToLast.IsEnabled; }
            set { rbtnGoToLast.IsEnabled = value; }
        }
        #endregion

        #region Controller-to-SourceView event interface

        /// <summary>
        /// Each action below follows one pattern. A private handler, called with
        /// ExecutedRoutedEventArgs when its routed command executes, calls a protected On method.
        /// That method raises the public event only when there is at least one subscriber, avoiding
        /// a null delegate call.
        /// </summary>
        public event EventHandler SelectDataSourceClick;
        private void SelectDataSourceHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnSelectDataSourceClick();
        }
        protected virtual void OnSelectDataSourceClick()
        {
            if (null != SelectDataSourceClick)
                SelectDataSourceClick(this, EventArgs.Empty);
        }

        public event EventHandler EditDataRelationsClick;
        private void EditDataRelationsHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnEditDataRelationsClick();
        }
        /// <summary>
        /// Not virtual, unlike the other On methods here, so a derived tab cannot override how this
        /// event is raised.
        /// </summary>
        protected void OnEditDataRelationsClick()
        {
            if (null != EditDataRelationsClick)
                EditDataRelationsClick(this, EventArgs.Empty);
        }
        public event EventHandler LoadDataSourceConfigClick;
        private void LoadDataSourceConfigHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnLoadDataSourceConfigClick();
        }
        protected virtual void OnLoadDataSourceConfigClick()
        {
            if (null != LoadDataSourceConfigClick)
                LoadDataSourceConfigClick(this, EventArgs.Empty);
        }

        public event EventHandler SaveDataSourceConfigClick;
        private void SaveDataSourceConfigHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnSaveDataSourceConfigClick();
        }
        protected virtual void OnSaveDataSourceConfigClick()
        {
            if (null != SaveDataSourceConfigClick)
                SaveDataSourceConfigClick(this, EventArgs.Empty);
        }

        public event EventHandler LoadSampleDBClick;
        private void LoadSampleDatabaseHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnLoadSampleDBClick();
        }
        protected virtual void OnLoadSampleDBClick()
        {
            if (null != LoadSampleDBClick)
                LoadSampleDBClick(this, EventArgs.Empty);
        }

        public event EventHandler<ReadOnlyEventArgs<string>> InsertMergeFieldClick;
        private void InsertMergeFieldHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // In the standard version the user gets an information box and no event is raised.
            if (MainWindow.IsStandardVersion)
            {
                MessageBox.Show(MainWindow.StdVerExcMessage, MainWindow.ProductName, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // An empty table name marks a plain button press, as opposed to
            // RgInsertMergeField_SelectionChanged, which passes the name of the table picked in
            // the gallery.
            OnInsertMergeFieldClick(string.Empty);
        }
        protected virtual void OnInsertMergeFieldClick(string tableName)
        {
            // The null-conditional call builds the arguments from tableName only when a subscriber
            // exists. CreateArgs is called on the event delegate, so it is an extension method.
            InsertMergeFieldClick?.Invoke(this, InsertMergeFieldClick.CreateArgs(tableName));
        }

        public event EventHandler FieldPropertiesClick;
        private void FieldPropertiesHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnFieldPropertiesClick();
        }
        protected virtual void OnFieldPropertiesClick()
        {
            if (null != FieldPropertiesClick)
                FieldPropertiesClick(this, EventArgs.Empty);
        }

        public event EventHandler DeleteFieldClick;
        private void DeleteMergeFieldHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnDeleteFieldClick();
        }
        protected virtual void OnDeleteFieldClick()
        {
            if (null != DeleteFieldClick)
                DeleteFieldClick(this, EventArgs.Empty);
        }

        public event EventHandler<ReadOnlyEventArgs<string>> InsertMergeBlockClick;
        private void InsertMergeBlockHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // As with merge fields, an empty name means no block was picked from the gallery;
            // RgInsertMergeBlock_SelectionChanged passes the chosen table name instead.
            OnInsertMergeBlockClick(string.Empty);
        }
        protected virtual void OnInsertMergeBlockClick(string blockName)
        {
            InsertMergeBlockClick?.Invoke(this, InsertMergeBlockClick.CreateArgs(blockName));
        }

        public event EventHandler EditMergeBlockClick;
        private void EditMergeBlockHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnEditMergeBlockClick();
        }
        protected virtual void OnEditMergeBlockClick()
        {
            if (null != EditMergeBlockClick)
                EditMergeBlockClick(this, EventArgs.Empty);
        }

        /// <summary>
        /// The four record-navigation handlers only forward to their On methods; their events are
        /// declared together below.
        /// </summary>
        private void FirstRecordHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnFirstRecordButtonClick();
        }

        private void PreviousRecordHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnPreviousRecordButtonClick();
        }

        private void NextRecordHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnNextRecordButtonClick();
        }

        private void LastRecordHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnLastRecordButtonClick();
        }

        public event EventHandler FirstRecordButtonClick;
        public event EventHandler PreviousRecordButtonClick;
        public event EventHandler NextRecordButtonClick;
        public event EventHandler LastRecordButtonClick;

        protected virtual void OnFirstRecordButtonClick()
        {
            if (null != FirstRecordButtonClick)
                FirstRecordButtonClick(this, EventArgs.Empty);
        }

        protected virtual void OnPreviousRecordButtonClick()
        {
            if (null != PreviousRecordButtonClick)
                PreviousRecordButtonClick(this, EventArgs.Empty);
        }

        protected virtual void OnNextRecordButtonClick()
        {
            if (null != NextRecordButtonClick)
                NextRecordButtonClick(this, EventArgs.Empty);
        }

        protected virtual void OnLastRecordButtonClick()
        {
            if (null != LastRecordButtonClick)
                LastRecordButtonClick(this, EventArgs.Empty);
        }

        public event EventHandler<CancelEventArgs> MergeIntoCurrentDocumentClickPreview;
        /// <summary>
        /// bCancel starts false, so with no subscriber the merge goes ahead. All subscribers share
        /// one CancelEventArgs, so the value left by the last one decides. A later handler can
        /// clear a Cancel set by an earlier one.
        /// </summary>
        protected virtual void OnMergeIntoCurrentDocumentClickPreview(out bool bCancel)
        {
            bCancel = false;

            if (null != MergeIntoCurrentDocumentClickPreview)
            {
                CancelEventArgs args = new CancelEventArgs();
                MergeIntoCurrentDocumentClickPreview(this, args);
                bCancel = args.Cancel;
            }

        }

        public event EventHandler MergeIntoCurrentDocumentClick;
        /// <summary>
        /// Order matters: the preview event runs first and can stop the merge, and
        /// MergeIntoCurrentDocumentClick fires only when nothing cancelled it.
        /// </summary>
        private void MergeIntoCurrentDocumentHandler(object sender, ExecutedRoutedEventArgs e)
        {
            bool bCancel;
            OnMergeIntoCurrentDocumentClickPreview(out bCancel);
            if (bCancel)
                return;

            OnMergeIntoCurrentDocumentClick();
        }
        protected virtual void OnMergeIntoCurrentDocumentClick()
        {
            if (null != MergeIntoCurrentDocumentClick)
                MergeIntoCurrentDocumentClick(this, EventArgs.Empty);
        }

        public event EventHandler<ReadOnlyEventArgs<string>> MergeIntoSingleFileClick;
        private void MergeIntoSingleFileHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // A string command parameter passes through unchanged, while a missing or non-string
            // parameter becomes an empty string, so subscribers never receive null.
            string fileExt = e.Parameter as string ?? string.Empty;
            OnMergeIntoSingleFileClick(fileExt);
        }
        protected virtual void OnMergeIntoSingleFileClick(string fileExt)
        {
            MergeIntoSingleFileClick?.Invoke(this, MergeIntoSingleFileClick.CreateArgs(fileExt));
        }

        public event EventHandler<ReadOnlyEventArgs<string>> MergeIntoSeparateFilesClick;
        private void MergeIntoSeparateFilesHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // Same parameter handling as the single-file merge: anything but a string becomes
            // empty.
            string fileExt = e.Parameter as string ?? string.Empty;
            OnMergeIntoSeparateFilesClick(fileExt);
        }
        protected virtual void OnMergeIntoSeparateFilesClick(string fileExt)
        {
            MergeIntoSeparateFilesClick?.Invoke(this, MergeIntoSeparateFilesClick.CreateArgs(fileExt));
        }

        public event EventHandler MergePrintClick;
        private void MergePrintHandler(object sender, ExecutedRoutedEventArgs e)
        {
            OnMergePrintClick();
        }
        protected virtual void OnMergePrintClick()
        {
            if (null != MergePrintClick)
                MergePrintClick(this, EventArgs.Empty);
        }

        public event EventHandler HighlightMergeFieldsButtonChecked;
        /// <summary>
        /// Checking and unchecking the highlight control raise two separate events rather than one
        /// event carrying the new state.
        /// </summary>
        private void BtnHighlightMergeFields_Checked(object sender, RoutedEventArgs e)
        {
            OnHighlightMergeFieldsButtonChecked();
        }
        protected virtual void OnHighlightMergeFieldsButtonChecked()
        {
            if (null != HighlightMergeFieldsButtonChecked)
                HighlightMergeFieldsButtonChecked(this, EventArgs.Empty);
        }

        public event EventHandler HighlightMergeFieldsButtonUnchecked;
        private void BtnHighlightMergeFields_Unchecked(object sender, RoutedEventArgs e)
        {
            OnHighlightMergeFieldsButtonUnchecked();
        }
        protected virtual void OnHighlightMergeFieldsButtonUnchecked()
        {
            if (null != HighlightMergeFieldsButtonUnchecked)
                HighlightMergeFieldsButtonUnchecked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the Checked transition raises an event here; unchecking this control raises nothing
        /// from this class.
        /// </summary>
        public event EventHandler ShowFieldCodesChecked;
        private void BtnShowFieldCodes_Checked(object sender, RoutedEventArgs e)
        {
            OnShowFieldCodesChecked();
        }
        protected virtual void OnShowFieldCodesChecked()
        {
            if (null != ShowFieldCodesChecked)
                ShowFieldCodesChecked(this, EventArgs.Empty);
        }

        public event EventHandler ShowFieldTextChecked;
        private void BtnShowFieldText_Checked(object sender, RoutedEventArgs e)
        {
            OnShowFieldTextChecked();
        }
        protected virtual void OnShowFieldTextChecked()
        {
            if (null != ShowFieldTextChecked)
                ShowFieldTextChecked(this, EventArgs.Empty);
        }

        private void BtnShowFieldNav_Checked(object sender, RoutedEventArgs e)
        {
            // A fresh CancelEventArgs starts with Cancel false, so the toggle stays checked unless
            // a subscriber sets it.
            CancelEventArgs args = new CancelEventArgs();
            OnFieldNavButtonChecking(args);
            if (args.Cancel)
                rtgbtnShowFieldNav.IsChecked = false;

        }
        public event EventHandler<CancelEventArgs> FieldNavButtonChecking;
        protected virtual void OnFieldNavButtonChecking(CancelEventArgs args)
        {
            if (null != FieldNavButtonChecking)
                FieldNavButtonChecking(this, args);
        }

        public event EventHandler FieldNavButtonUnchecked;
        private void BtnShowFieldNav_UnChecked(object sender, RoutedEventArgs e)
        {
            OnFieldNavButtonUnchecked();
        }
        protected virtual void OnFieldNavButtonUnchecked()
        {
            if (null != FieldNavButtonUnchecked)
                FieldNavButtonUnchecked(this, EventArgs.Empty);
        }

        private void BtnPreviewMergeFields_Checked(object sender, RoutedEventArgs e)
        {
            // Same cancel pattern as the field-navigation toggle: a subscriber that sets Cancel
            // turns the preview toggle back off.
            CancelEventArgs args = new CancelEventArgs();
            OnPreviewButtonChecking(args);
            if (args.Cancel)
                rtgbtnPreviewFields.IsChecked = false;
        }

        public event EventHandler<CancelEventArgs> PreviewButtonChecking;
        /// <summary>
        /// Private and non-virtual, unlike most On methods in this class, so derived classes cannot
        /// raise or override it.
        /// </summary>
        private void OnPreviewButtonChecking(CancelEventArgs args)
        {
            if (null != PreviewButtonChecking)
                PreviewButtonChecking(this, args);
        }

        private void BtnPreviewMergeFields_Unchecked(object sender, RoutedEventArgs e)
        {
            OnPreviewButtonUnchecked();
        }

        public event EventHandler PreviewButtonUnchecked;
        private void OnPreviewButtonUnchecked()
        {
            if (null != PreviewButtonUnchecked)
                PreviewButtonUnchecked(this, EventArgs.Empty);
        }

        public event EventHandler<ReadOnlyEventArgs<TableGalleryItemViewModel>> MasterTableSelectionChanged;
        private void RgMasterTable_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A null or non-item value, such as a cleared selection, is ignored, so
            // MasterTableSelectionChanged only ever carries a real item.
            TableGalleryItemViewModel item = e.NewValue as TableGalleryItemViewModel;
            if (null == item)
                return;

            OnMasterTableSelectionChanged(item);
        }
        protected virtual void OnMasterTableSelectionChanged(TableGalleryItemViewModel item)
        {
            if (null != MasterTableSelectionChanged)
                MasterTableSelectionChanged(this, MasterTableSelectionChanged.CreateArgs(item));
        }

        private void RgInsertMergeField_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Clearing the selection first makes the gallery behave like a set of buttons, so
            // picking the same table twice still counts as a change. The reset raises this handler
            // again with a null NewValue, which the null check below turns into a no-op. The outer
            // call still holds the original e.NewValue.
            rgInsertMergeField.SelectedItem = null;

            TableGalleryItemViewModel item = e.NewValue as TableGalleryItemViewModel;
            if (null == item)
                return;

            OnInsertMergeFieldClick(item.TableName);
        }

        public event EventHandler<ReadOnlyEventArgs<string>> InsertSpecialFieldClick;
        private void GlryInsSpecFld_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (MainWindow.IsStandardVersion)
            {
                MessageBox.Show(MainWindow.StdVerExcMessage, MainWindow.ProductName, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Gallery entries are matched by their XAML element name, not by a view-model item, so
            // renaming an element in the XAML silently stops its field type from being raised.
            FrameworkElement item = e.NewValue as FrameworkElement;
            if (null == item)
                return;

            // Subscribers run synchronously inside OnInsertSpecialFieldClick, so any exception
            // they throw is caught here and shown in a message box instead of escaping the UI
            // handler.
            try
            {
                switch (item.Name)
                {
                    case "rgcInsSpecFld_If":
                        OnInsertSpecialFieldClick("IF");
                        break;
                    case "rgcInsSpecFld_IncludeText":
                        OnInsertSpecialFieldClick("INCLUDETEXT");
                        break;
                    case "rgcInsSpecFld_Date":
                        OnInsertSpecialFieldClick("DATE");
                        break;
                    case "rgcInsSpecFld_Next":
                        OnInsertSpecialFieldClick("NEXT");
                        break;
                    case "rgcInsSpecFld_NextIf":
                        OnInsertSpecialFieldClick("NEXTIF");
                        break;
                    // Unknown element names raise no event.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                        MainWindow.ProductName, MessageBoxButton.OK,
                        MessageBoxImage.Information);
            }

            // Runs after the try block, so the gallery is reset even when a subscriber threw. The
            // reentrant call it triggers meets the null check and returns.
            rgInsSpecFld.SelectedItem = null;

        }
        protected virtual void OnInsertSpecialFieldClick(string fieldType)
        {
            if (null != InsertSpecialFieldClick)
                InsertSpecialFieldClick(this, InsertSpecialFieldClick.CreateArgs(fieldType));
        }

        private void RgInsertMergeBlock_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Same reset-then-forward pattern as the insert-merge-field gallery: the nested call
            // with a null value returns early, and the original item is forwarded.
            rgInsertMergeBlock.SelectedItem = null;

            TableGalleryItemViewModel item = e.NewValue as TableGalleryItemViewModel;
            if (null == item)
                return;

            OnInsertMergeBlockClick(item.TableName);
        }

        public event EventHandler HighlightMergeBlocksChecked;
        private void BtnHighlightMergeBlocks_Checked(object sender, RoutedEventArgs e)
        {
            OnHighlightMergeBlocksChecked();
        }
        protected virtual void OnHighlightMergeBlocksChecked()
        {
            if (null != HighlightMergeBlocksChecked)
                HighlightMergeBlocksChecked(this, EventArgs.Empty);
        }

        public event EventHandler HighlightMergeBlocksUnchecked;
        private void BtnHighlightMergeBlocks_Unchecked(object sender, RoutedEventArgs e)
        {
            OnHighlightMergeBlocksUnchecked();
        }
        protected virtual void OnHighlightMergeBlocksUnchecked()
        {
            if (null != HighlightMergeBlocksUnchecked)
                HighlightMergeBlocksUnchecked(this, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Order matters: SelectCurrentMasterTableItem searches _tables, so the collection must be
        /// refilled first.
        /// </summary>
        internal void ListTablesAndViews(DbConnectionAdapter dbCon)
        {
            AddTablesAndViewsToItemSource(dbCon);
            SelectCurrentMasterTableItem(dbCon);
        }
        void AddTablesAndViewsToItemSource(DbConnectionAdapter dbCon)
        {
            // Clearing and hiding come before the null check, so a null adapter leaves an empty
            // list and hidden insert galleries. The master-table gallery is not hidden here.
            _tables.Clear();
            rgInsertMergeField.Visibility = rgInsertMergeBlock.Visibility = Visibility.Hidden;
            if (null == dbCon)
                return;

            // Tables come first and views after, each in the adapter's order. A table and a view
            // with the same name both become items.
            var tableViewNames = new System.Collections.Generic.List<string>();
            tableViewNames.AddRange(dbCon.TableNames);
            tableViewNames.AddRange(dbCon.ViewNames);

            foreach (var tableName in tableViewNames)
            {

                // Each table or view gets an item carrying its name and the same icon path.
                TableGalleryItemViewModel item = new TableGalleryItemViewModel(
                    "Images/Large_32bit/table.png", tableName);

                _tables.Add(item);
            }

            // Example: two tables and one view give three items and both insert galleries shown;
            // no names leaves them hidden from the reset above.
            if (tableViewNames.Count > 0)
                rgInsertMergeField.Visibility = rgInsertMergeBlock.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Passing false enters preview mode: the editing groups collapse and the Navigate group,
        /// collapsed in the XAML, becomes visible. Passing true reverses this. The two states are
        /// always mutually exclusive. The View group stays: its Preview toggle ends the preview.
        /// </summary>
        internal void EnableMergePreviewCriticalButtons(bool bEnable)
        {
            // Example: false disables these four controls, collapses the four editing groups and
            // shows Navigate; true enables and shows them and collapses Navigate.
            rmbConfigFile.IsEnabled = rsbMergeFinish.IsEnabled = rbtnEditDataRels.IsEnabled = rmbSelectTable.IsEnabled = bEnable;
            Visibility vis = bEnable ? Visibility.Visible : Visibility.Collapsed;
            rgrpDataSrc.Visibility = rgrpMergeField.Visibility = rgrpMergeBlock.Visibility = rgrpFinish.Visibility = vis;
            rgrpNavigate.Visibility = bEnable ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Does nothing when either the adapter or its selected table is null.
        /// </summary>
        void SelectCurrentMasterTableItem(DbConnectionAdapter dbCon)
        {
            if (null != dbCon && null != dbCon.SelectedTable)
            {
                foreach (var item in _tables)
                {
                    // Uses C# string equality, which is ordinal and case-sensitive. The first
                    // match wins, and with no match the gallery keeps its current selection.
                    if (item.TableName == dbCon.SelectedTable.Name)
                    {
                        rgMasterTable.SelectedItem = item;
                        break;
                    }
                }
            }
        }

    }
}
