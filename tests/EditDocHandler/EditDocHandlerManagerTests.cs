using Ixrarel.Windows.Interop.EditDocHandler;
using Xunit;

namespace Parts.Tests.EditDocHandler
{
    public class EditDocHandlerManagerTests
    {
        private const string Separators = " ,.-!?";
        private readonly EditDocHandlerManager _manager = new EditDocHandlerManager(null);

        [Fact]
        public void WordAtCaretThenPreviousWordAndText()
        {
            // As the editor document does it: the word at the caret, then what precedes it.
            const string line = "One two. Three four";
            string word = _manager.FindActiveWord(line, '\0', 116, 100, out int start, out int end, Separators);
            Assert.Equal("four", word);
            Assert.Equal(115, start);
            Assert.Equal(119, end);
            Assert.Equal("Three", EditDocHandlerManager.GetPreviousWord(line, start - 100, word.Length, Separators, start));
            Assert.Equal("Three", EditDocHandlerManager.GetPreviousText(line, start - 100, Separators, false));
            Assert.Equal("One two. Three", EditDocHandlerManager.GetPreviousText(line, start - 100, Separators, true));
        }

        [Fact]
        public void ActiveWordAtEdges()
        {
            // Caret on the separator just after a word still takes that word.
            Assert.Equal("hello", _manager.FindActiveWord("hello world", '\0', 5, 0, out int start, out int end, Separators));
            Assert.Equal(0, start);
            Assert.Equal(5, end);
            // Caret on the last character: the word runs to the line end.
            Assert.Equal("world", _manager.FindActiveWord("hello world", '\0', 10, 0, out start, out end, Separators));
            Assert.Equal(6, start);
            Assert.Equal(11, end);
            Assert.Null(_manager.FindActiveWord("", ' ', 0, 0, out start, out end, Separators));
            // Enter after a line ending in a separator gives no word.
            Assert.Null(_manager.FindActiveWord("hello world.", '\r', 3, 0, out start, out end, Separators));
        }

        [Fact]
        public void PreviousWordNeedsASpaceBeforeTheWord()
        {
            Assert.Null(EditDocHandlerManager.GetPreviousWord("hello", 0, 5, Separators, 0));
            Assert.Null(EditDocHandlerManager.GetPreviousWord("", 0, 0, Separators, 0));
            Assert.Null(EditDocHandlerManager.GetPreviousWord("hello,world", 6, 5, Separators, 6));
            Assert.Null(EditDocHandlerManager.GetPreviousWord("hello, world", 7, 5, Separators, 7));
            Assert.Equal("hello", EditDocHandlerManager.GetPreviousWord("hello  world", 7, 5, Separators, 7));
        }

        [Fact]
        public void PreviousTextStopsAtLineBreaksAndTextStart()
        {
            Assert.Null(EditDocHandlerManager.GetPreviousText("one\ntwo", 4, Separators, true));
            Assert.Equal(string.Empty, EditDocHandlerManager.GetPreviousText("", 0, Separators, false));
            Assert.Equal(string.Empty, EditDocHandlerManager.GetPreviousText("a b", 1, Separators, false));
        }

        [Fact]
        public void NextWordSkipsTokensWithDigits()
        {
            Assert.Equal("two", _manager.FindNextWord("one a1 two, x", 3, out int current, out int next, out char after));
            Assert.Equal(7, current);
            Assert.Equal(11, next);
            Assert.Equal(',', after);
            Assert.Equal("x", _manager.FindNextWord("one a1 two, x", 11, out current, out next, out after));
            Assert.Equal(13, next);
            Assert.Null(_manager.FindNextWord("one", 3, out current, out next, out after));
            Assert.Null(_manager.FindNextWord("", 0, out current, out next, out after));
        }
    }
}
