using System;
using System.Collections.Generic;
using System.IO;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Xunit;

namespace Parts.Tests.Documents
{
    public class DocumentsManagerTests
    {
        private static DocumentsManager Focus(FakeEditControl edit, BehaviourRulesManager rules, List<DocumentChangedEventArgs> changes = null)
        {
            var manager = new DocumentsManager(rules, edit);
            if (changes != null)
            {
                manager.DocumentChanged += (s, e) => changes.Add(e);
            }
            manager.ManageDocumentHandlersProxy(FakeEditControl.EditHwnd, false);
            return manager;
        }

        private static BehaviourRulesManager Rules(params BehaviourRule[] rules) => new BehaviourRulesManager(null, new List<BehaviourRule>(rules));

        [Fact]
        public void FocusedEditControlGivesWordAtCursorAndTakesTheCorrection()
        {
            var edit = new FakeEditControl("Hello wrold. Next line\r\nsecond", 8);
            var changes = new List<DocumentChangedEventArgs>();
            var manager = Focus(edit, Rules(new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap)), changes);

            Assert.Equal(DocumentHandlerType.Native, manager.DocumentType);
            Assert.Equal(DocumentSupportMode.CorrectionAndPredictionEnabled, Assert.Single(changes).Mode);
            var word = manager.GetWordAtCursor('\0', out string leftWord, out string previousText);
            Assert.Equal("wrold", word.Text);
            Assert.Equal("Hello", leftWord);
            Assert.Equal('.', word.NextChar);
            Assert.True(word.IsCursorOnWord);
            Assert.Equal(2, word.CursorIndex);
            Assert.Equal(48, word.Left);
            Assert.Equal(16, word.Bottom);

            manager.ReplaceLastActiveWord("world");
            Assert.Equal("Hello world. Next line\r\nsecond", edit.Text);
            Assert.Equal("Hello world.", manager.GetSentenceAtCursor());
        }

        [Fact]
        public void NextWordWalksAllLinesThenEnds()
        {
            var edit = new FakeEditControl("One, 2two end\r\nthree", 0);
            var manager = Focus(edit, Rules());
            var words = new List<string>();
            string previousWord = null;
            for (var word = manager.GetNextWord(default, null, false, ref previousWord, out _, true); word != null;
                 word = manager.GetNextWord(default, null, false, ref previousWord, out _))
            {
                words.Add(word.Text);
            }
            Assert.Equal(new[] { "One", "end", "three" }, words);
        }

        [Fact]
        public void OwnWindowThatIsNoDocumentKeepsTheActiveHandlerForTheReturn()
        {
            var edit = new FakeEditControl("text", 0);
            var manager = Focus(edit, Rules());
            var handler = manager.ActiveDocumentHandler;
            manager.ManageDocumentHandlersProxy(new IntPtr(200), false);
            Assert.True(manager.IsOwnProcWindowInFocus);
            Assert.Same(handler, manager.ActiveDocumentHandler);
            manager.ManageDocumentHandlersProxy(FakeEditControl.EditHwnd, false);
            Assert.False(manager.IsOwnProcWindowInFocus);
            Assert.Same(handler, manager.ActiveDocumentHandler);
        }

        [Fact]
        public void RulesPickTheClosestMatchAndFallBackToTheDefault()
        {
            var rules = Rules(
                new BehaviourRule(true, 0, DocumentSupportMode.Deactivted),
                new BehaviourRule(true, 1, DocumentSupportMode.Deactivted, "explorer"),
                new BehaviourRule(true, 0, DocumentSupportMode.Auto, "explorer", "Shell_TrayWnd"),
                new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap, "notepad", "edit"));
            Assert.Equal(DocumentSupportMode.Disabled, rules.GetSupportMode(IntPtr.Zero, "WORDPAD", "RICHEDIT50W"));
            Assert.Equal(DocumentSupportMode.Disabled, rules.GetSupportMode(IntPtr.Zero, "EXPLORER", "CabinetWClass"));
            Assert.Equal(DocumentSupportMode.DefaultBehaviour, rules.GetSupportMode(IntPtr.Zero, "EXPLORER", "Shell_TrayWnd"));
            Assert.Equal(DocumentSupportMode.CorrectionAndPredictionEnabled, rules.GetSupportMode(IntPtr.Zero, "NOTEPAD", "Edit"));
            rules.SetWindowSupportMode(new IntPtr(7), DocumentSupportMode.Sapi51, string.Empty, string.Empty, true);
            Assert.Equal(DocumentSupportMode.Sapi51, rules.GetSupportMode(new IntPtr(7), "NOTEPAD", "Edit"));
        }

        [Fact]
        public void UserRulesAreKeptInTheFileButLockedRulesStay()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "rules.xml");
            var defaults = new List<BehaviourRule>
            {
                new BehaviourRule(true, 0, DocumentSupportMode.Deactivted, "PaintDotNet"),
                new BehaviourRule(false, 1, DocumentSupportMode.Wordwrap, "notepad", "edit")
            };
            var rules = new BehaviourRulesManager(path, defaults);
            rules.SetWindowSupportMode(null, DocumentSupportMode.Disabled, "NOTEPAD", "Edit", false);
            rules.SetWindowSupportMode(null, DocumentSupportMode.Wordwrap, "PaintDotNet", null, false);

            var reloaded = new BehaviourRulesManager(path, defaults);
            Assert.Equal(DocumentSupportMode.Disabled, reloaded.GetSupportMode(IntPtr.Zero, "NOTEPAD", "Edit"));
            Assert.Equal(DocumentSupportMode.Disabled, reloaded.GetSupportMode(IntPtr.Zero, "PAINTDOTNET", "x"));
            Directory.Delete(Path.GetDirectoryName(path), true);
        }
    }
}
