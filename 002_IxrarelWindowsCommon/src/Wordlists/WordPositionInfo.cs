/*
 * Holds a word together with its position and length.
 */
namespace Ixrarel.Windows.Common.Wordlists
{
    public class WordPositionInfo
    {
        public string Word { get; set; }

        public int Position { get; set; }

        public int Length { get; set; }
    }
}
