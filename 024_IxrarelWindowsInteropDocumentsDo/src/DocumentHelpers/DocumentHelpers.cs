using System.Linq;

namespace Ixrarel.Windows.Interop.Documents.DocumentHelpers
{
    public static class DocumentHelpers
    {
        public static class StringHelper
        {
            /// <summary>
            /// Moves index back to the first letter of the word it lies in; an index past the end
            /// is first set to the end of the text.
            /// </summary>
            public static void FindWordBeginingByIndex(string text, ref int index)
            {
                if (string.IsNullOrEmpty(text))
                {
                    index = 0;
                    return;
                }
                if (index > text.Length)
                {
                    index = text.Length;
                }
                while (index > 0 && (char.IsLetterOrDigit(text[index - 1]) || EditDocHandler.EditDocHandlerManager.ValidSymbols.Contains(text[index - 1])))
                {
                    index--;
                }
            }
        }
    }
}
