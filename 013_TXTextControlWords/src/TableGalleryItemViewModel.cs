namespace TX_Text_Control_Words
{
    /// <summary>
    /// A table or view of the data source as listed in the mailings galleries.
    /// </summary>
    public class TableGalleryItemViewModel
    {
        public TableGalleryItemViewModel(string image, string tableName)
        {
            Image = image;
            TableName = tableName;
        }

        /// <summary>
        /// Path of the item's icon.
        /// </summary>
        public string Image { get; }

        public string TableName { get; }
    }
}
