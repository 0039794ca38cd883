/*
 * Turns the text control's named subtext parts into merge blocks. Blocks come either as a nested
 * tree, where each block holds the MERGEFIELD fields that lie directly inside it and not inside a
 * child, or as a flat list sorted by position. The tree is built recursively over one list sorted
 * by start, with a shared index that each block advances past itself and its children. Older
 * documents mark blocks with paired start and end document targets; these are checked for correct
 * nesting with a stack. The tree can be copied into navigation view-model nodes, and a block can
 * be renamed through an input box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Media;
using TX_Text_Control_Words.Properties;
using TXTextControl;
using TXTextControl.DocumentServer;
using TXTextControl.DocumentServer.Fields;

namespace TX_Text_Control_Words
{
    /// <summary>
    /// This class represents a merge block.
    /// </summary>
    [DebuggerDisplay("Name: {Name}, Start: {Start}, End: {End}")]
    internal class MergeBlock
    {
        #region Private Fields

        /// <summary>
        /// Only fields not contained in any child block; filled once by GetFields after the
        /// children exist.
        /// </summary>
        private List<MergeField> _fields;
        private List<MergeBlock> _children;
        /// <summary>
        /// Null for top-level blocks and for blocks made by the single-part constructor.
        /// </summary>
        private MergeBlock _parent = null;

        private SubTextPart _subTextPart = null;
        private TXTextControl.WPF.TextControl _textControl = null;

        #endregion

        #region Public Constants

        /// <summary>
        /// Subtext parts count as merge blocks only when their names start with this prefix; Name
        /// hides it.
        /// </summary>
        public const string NamePrefix = "txmb_";
        public const string LegacyStartPrefix = "blockstart_";
        public const string LegacyEndPrefix = "blockend_";

        #endregion

        #region Public Constructors

        /// <summary>
        /// Wraps one part without building children or fields; GetMergeBlocksFlattened uses it.
        /// </summary>
        public MergeBlock(SubTextPart subTextPart, TXTextControl.WPF.TextControl textControl)
        {
            _subTextPart = subTextPart;
            _textControl = textControl;
            _fields = new List<MergeField>();
            _children = new List<MergeBlock>();
        }

        /// <summary>
        /// Consumes subTextParts[i], then takes each following part whose Start lies before this
        /// block's End as a child, and each child consumes its own descendants the same way. The
        /// list must be sorted by start ascending, with longer parts first at equal starts.
        /// Example: A(start 0, length 100), B(10, 20), C(40, 10), D(120, 5). A takes B as a child;
        /// B ends at 30 and so does not take C; A then takes C; D starts at 120, not before 100, so
        /// A returns and D becomes the next root. Only the start is compared, not the end.
        /// </summary>
        public MergeBlock(List<SubTextPart> subTextParts, ref int i, TXTextControl.WPF.TextControl textControl, MergeBlock parent)
        {
            _fields = new List<MergeField>();
            _children = new List<MergeBlock>();

            _parent = parent;
            _textControl = textControl;
            _subTextPart = subTextParts[i++];
            while (i < subTextParts.Count && subTextParts[i].Start < End)
            {
                _children.Add(new MergeBlock(subTextParts, ref i, textControl, this));
            }
            // Runs after the children are built, because fields inside children are filtered out
            // against _children.
            GetFields(textControl);
        }

        #endregion

        #region Public Properties

        public string Name
        {
            get
            {
                if (_subTextPart == null)
                    return String.Empty;
                // Cuts as many characters as the prefix has, which relies on the name having
                // passed the prefix check.
                return _subTextPart.Name.Substring(NamePrefix.Length);
            }
            set
            {
                if (_subTextPart == null)
                    return;
                // Rejects an empty name by throwing. When there is no part, the setter does
                // nothing.
                if (String.IsNullOrEmpty(value))
                    throw new Exception(Resources.EXC_EMPTY_BLOCK_NAME);
                _subTextPart.Name = NamePrefix + value;
            }
        }

        public IList<MergeField> Fields => new ReadOnlyCollection<MergeField>(_fields);

        public int Start => _subTextPart == null ? 0 : _subTextPart.Start;

        /// <summary>
        /// Start plus length; Contains treats this position as inside the block.
        /// </summary>
        public int End => _subTextPart == null ? 0 : _subTextPart.Start + _subTextPart.Length;

        public int Length => _subTextPart == null ? 0 : _subTextPart.Length;

        public IList<MergeBlock> Children => new ReadOnlyCollection<MergeBlock>(_children);

        public static IComparer<MergeBlock> SortLength => new MergeBlockLengthComparer();

        public static IComparer<MergeBlock> SortPosition => new MergeBlockPositionComparer();

        public SubTextPart SubTextPart => _subTextPart;

        #endregion

        #region Public Methods

        public static MergeBlock FindBlockContainingTextPos(List<MergeBlock> blocks, int nTextPos)
        {
            // Nested blocks can all contain the position. Sorting the matches by length and taking
            // the first returns the shortest, that is, the innermost one.
            var result = blocks.FindAll(block => block.Contains(nTextPos));
            if (result.Count == 0)
                return null;
            if (result.Count == 1)
                return result[0];

            result.Sort(SortLength);
            return result[0];
        }

        public static List<MergeBlock> GetMergeBlocks(TXTextControl.WPF.TextControl textControl)
        {
            var result = new List<MergeBlock>();

            if (textControl.SubTextParts.Count == 0)
                return result;

            var subTextParts = new List<SubTextPart>();
            foreach (SubTextPart part in textControl.SubTextParts)
            {
                // The name is lowercased before the prefix test, so the match ignores case.
                if (!String.IsNullOrEmpty(part.Name) && part.Name.ToLower().StartsWith(NamePrefix))
                    subTextParts.Add(part);
            }

            // Orders by start, and at equal starts by length descending, so an enclosing part
            // comes before what it contains, as the recursive constructor needs.
            subTextParts.Sort((a, b) => a.Start != b.Start ? a.Start - b.Start : b.Length - a.Length);
            var i = 0;
            while (i < subTextParts.Count)
            {
                // Each call advances i past one root block and all its descendants.
                result.Add(new MergeBlock(subTextParts, ref i, textControl, null));
            }

            return result;
        }

        public static List<MergeBlock> GetMergeBlocksFlattened(TXTextControl.WPF.TextControl textControl)
        {
            var result = new List<MergeBlock>();

            if (textControl.SubTextParts.Count == 0)
                return result;

            var subTextParts = new List<SubTextPart>();
            foreach (SubTextPart part in textControl.SubTextParts)
            {
                if (!String.IsNullOrEmpty(part.Name) && part.Name.ToLower().StartsWith(NamePrefix))
                    subTextParts.Add(part);
            }

            // Every matching part, nested or not, becomes a separate block with no children or
            // fields.
            foreach (var part in subTextParts)
            {
                var block = new MergeBlock(part, textControl);
                result.Add(block);
            }

            result.Sort(SortPosition);

            return result;
        }

        /// <summary>
        /// True when the field lies fully inside at least one of the given blocks.
        /// </summary>
        public static bool IsInside(ApplicationField field, List<MergeBlock> blocks)
        {
            foreach (var block in blocks)
            {
                if (IsInside(field, block))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only MERGEFIELD fields get an adapter; all other types return null, and callers skip
        /// them.
        /// </summary>
        public static MergeField MakeAdapterFrom(ApplicationField fld)
        {
            var strType = fld.TypeName;

            switch (strType)
            {
                case "MERGEFIELD":
                    return new MergeField(fld);
                default:
                    return null;
            }
        }

        public static void ValidateLegacyMergeBlockNesting(ServerTextControl textControl)
        {
            // Reads the legacy markers ordered by position, then throws if their nesting is
            // broken.
            ValidateLegacyMergeBlockNesting(GetLegacyBlockMarkersSorted(textControl));
        }

        #endregion

        #region Internal Methods

        internal void ScrollTo()
        {
            if (_subTextPart == null)
                return;
            _subTextPart.ScrollTo();
        }

        #endregion

        #region Private Methods

        private static bool IsInside(ApplicationField field, MergeBlock block)
        {
            var fieldEnd = field.Start + field.Length;
            // Both boundaries count as inside: the field must start at or after the block start
            // and end at or before the block end.
            return (block.Start <= field.Start && block.End >= fieldEnd);
        }

        private void GetFields(TXTextControl.WPF.TextControl textControl)
        {
            var containedFields = new List<MergeField>();
            foreach (ApplicationField fieldUi in textControl.ApplicationFields)
            {
                var fieldEnd = fieldUi.Start + fieldUi.Length;
                if (fieldUi.Start >= Start && fieldEnd <= End)
                {
                    var fieldAdapter = MakeAdapterFrom(fieldUi);
                    if (fieldAdapter != null)
                    {
                        containedFields.Add(fieldAdapter);
                    }
                }
            }
            // Drops fields that lie inside a child block. A child's range covers its own
            // descendants, so only fields directly under this block remain.
            foreach (var field in containedFields)
            {
                if (!IsInside(field.ApplicationField, _children))
                {
                    _fields.Add(field);
                }
            }
        }

        private bool Contains(int nTextPos)
        {
            if (_subTextPart == null)
                return false;
            // Both ends are inclusive; a block at start 10 with length 5 contains positions 10
            // through 15.
            return nTextPos >= Start && nTextPos <= End;
        }

        private static void ValidateLegacyMergeBlockNesting(List<DocumentTarget> blockMarkers)
        {
            var stack = new Stack<DocumentTarget>();

            foreach (var marker in blockMarkers)
            {
                // Start markers are pushed. Each end marker pops the latest open start, and their
                // names must match, ignoring case.
                if (marker.TargetName.StartsWith(LegacyStartPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    stack.Push(marker);
                }
                else if (marker.TargetName.StartsWith(LegacyEndPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    var strEndName = marker.TargetName.Substring(LegacyEndPrefix.Length);
                    var topmost = stack.Count > 0 ? stack.Pop() : null;
                    var strStartName = topmost != null ? topmost.TargetName.Substring(LegacyStartPrefix.Length) : string.Empty;
                    // Example: blockstart_a, blockstart_b, blockend_a pops b, the names differ,
                    // and it throws naming blockstart_b. An end marker with no open start throws
                    // the unexpected-end error instead.
                    if (strEndName.ToLower() != strStartName.ToLower())
                    {
                        if (strStartName != string.Empty)
                            throw new Exception(string.Format(Resources.EXC_INVALID_BLOCK_NESTING_AFTER,
                                                              LegacyStartPrefix + strStartName));
                        throw new Exception(string.Format(Resources.EXC_UNEXPECTED_BLOCK_END_MARKER, LegacyEndPrefix + strEndName));
                    }
                }
            }

            // Start markers still open after the last marker mean the structure is incomplete.
            if (stack.Count > 0)
                throw new Exception(Resources.EXC_INVALID_BLOCK_STRUCT);
        }

        /// <summary>
        /// Gets a sorted (by start) list of legacy document targets delimiting merge blocks
        /// </summary>
        /// <param name="textControl">a text control in server mode</param>
        /// <returns>a sorted list of markers</returns>
        internal static List<DocumentTarget> GetLegacyBlockMarkersSorted(ServerTextControl textControl)
        {
            var currentBlocks = GetLegacyBlockMarkers(textControl);
            currentBlocks.Sort(new DocumentTargetComparer());
            return currentBlocks;
        }

        private static List<DocumentTarget> GetLegacyBlockMarkers(ServerTextControl textControl)
        {
            var allMarkers = new List<DocumentTarget>();
            foreach (DocumentTarget docTarget in textControl.DocumentTargets)
                allMarkers.Add(docTarget);

            var blockMarkers = new List<DocumentTarget>();
            foreach (var marker in allMarkers)
            {
                // Keeps only targets whose names start with either legacy prefix, ignoring case.
                if (marker.TargetName.StartsWith(LegacyStartPrefix, StringComparison.OrdinalIgnoreCase) ||
                    marker.TargetName.StartsWith(LegacyEndPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    blockMarkers.Add(marker);
                }
            }
            return blockMarkers;
        }

        internal static string GetLegacyBlockName(string targetName)
        {
            // The name is lowercased first, so the result is always lowercase. Null is returned
            // when neither prefix matches.
            targetName = targetName.ToLower();
            if (targetName.StartsWith(LegacyStartPrefix))
                return targetName.Substring(LegacyStartPrefix.Length);
            if (targetName.StartsWith(LegacyEndPrefix))
                return targetName.Substring(LegacyEndPrefix.Length);
            return null;
        }

        internal static string GetLegacyBlockName(DocumentTarget target)
        {
            return GetLegacyBlockName(target.TargetName);
        }

        internal bool ShowDialog(System.Windows.Window owner)
        {
            // A copy of the name is edited and written back only when the input box returns true.
            // Writing it back goes through the Name setter, which throws on an empty name.
            var name = Name;
            var bRet = false;
            if (InputBoxDialog.ShowInputBox(Resources.IDS_MERGEBLOCK, ref name, owner))
            {
                Name = name;
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Adds this block's own fields first, then one node per child block. Each child node is
        /// filled recursively before it is appended.
        /// </summary>
        internal void AddTo(FieldNavTreeItemViewModel item, ImageSource blockImage, ImageSource fieldImage)
        {
            foreach (var field in _fields)
            {
                var node = new FieldNavTreeItemViewModel(field.Name, field, fieldImage, item);
                item.Children.Add(node);
            }
            foreach (var block in _children)
            {
                var node = new FieldNavTreeItemViewModel(block.Name, block, blockImage, item);
                block.AddTo(node, blockImage, fieldImage);
                item.Children.Add(node);
            }
        }

        #endregion
    }

    internal class DocumentTargetComparer : IComparer<DocumentTarget>
    {
        public int Compare(DocumentTarget x, DocumentTarget y)
        {
            // Subtracting the two starts gives ascending order by start position.
            return x.Start - y.Start;
        }
    }

    internal class MergeBlockLengthComparer : IComparer<MergeBlock>
    {
        int IComparer<MergeBlock>.Compare(MergeBlock x, MergeBlock y)
        {
            // Shorter blocks sort first, which FindBlockContainingTextPos uses to pick the
            // innermost block.
            return x.Length - y.Length;
        }
    }

    internal class MergeBlockPositionComparer : IComparer<MergeBlock>
    {
        int IComparer<MergeBlock>.Compare(MergeBlock x, MergeBlock y)
        {
            return x.Start - y.Start;
        }
    }
}
