// Stand-in for the TX Text Control mail-merge engine (not served). Merging and printing need the
// real engine: every member here does nothing, so the template stays as it is, no file is written
// and nothing is printed.
using System.Data;

namespace TXTextControl.DocumentServer
{
    /// <summary>
    /// Merges a template (the editor's document with its merge fields and blocks) with data rows.
    /// </summary>
    public class MailMerge
    {
        public MailMerge(WPF.TextControl template)
        {
        }

        /// <summary>
        /// Replaces the template's document with the merged rows.
        /// </summary>
        public void Merge(DataRow[] rows)
        {
        }

        /// <summary>
        /// Writes the merged rows to one file, in the format its extension names.
        /// </summary>
        public void MergeToFile(DataRow[] rows, string fileName)
        {
        }

        /// <summary>
        /// Prints the merged rows as one print job.
        /// </summary>
        public void Print(DataRow[] rows, string documentName)
        {
        }
    }
}
