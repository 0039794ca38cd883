namespace Ixrarel.Windows.Common.Reading
{
    /// <summary>
    /// To track events chain of reading
    /// </summary>
    public enum ReadingStatus
    {
        /// <summary>
        /// Started and Stopped bound one reading, and InProgress is raised between them.
        /// </summary>
        Started,
        InProgress,
        Stopped,
        Reading = Started
    }
}
