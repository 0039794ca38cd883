// Stand-in for the TX Text Control engine (not served): a plain-text document model with only the
// types and members the word processor and its callers use. It holds no tables or drawings.
using System;
using System.Collections;
using System.Collections.Generic;

namespace TXTextControl
{
    public enum TableAddPosition
    {
        Before,
        After
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom
    }

    public enum HorizontalAlignment
    {
        Left,
        Right,
        Center,
        Justify
    }

    public enum CssSaveMode
    {
        None,
        Inline,
        CreateFile,
        OverwriteFile
    }

    /// <summary>
    /// A text line: Number and Start count from 1; Text includes the line break.
    /// </summary>
    public class Line
    {
        public Line(int number, int start, string text)
        {
            Number = number;
            Start = start;
            Text = text;
        }

        public int Number { get; }

        public int Start { get; }

        public int Length => Text.Length;

        public string Text { get; }
    }

    public class ParagraphFormat
    {
        private HorizontalAlignment alignment;

        internal event EventHandler AlignmentChanged;

        public HorizontalAlignment Alignment
        {
            get { return alignment; }
            set
            {
                alignment = value;
                AlignmentChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The selected range (Start from 0) and its text.
    /// </summary>
    public class Selection
    {
        public Selection(int start, int length, string text, ParagraphFormat paragraphFormat)
        {
            Start = start;
            Length = length;
            Text = text;
            ParagraphFormat = paragraphFormat;
        }

        public int Start { get; }

        public int Length { get; }

        public string Text { get; }

        public ParagraphFormat ParagraphFormat { get; }
    }

    /// <summary>
    /// A named range of the text.
    /// </summary>
    public class SubTextPart
    {
        internal Action<int> scrollTo;

        public SubTextPart(string name, int id)
        {
            Name = name;
            ID = id;
        }

        public string Name { get; set; }

        public int ID { get; }

        public int Start { get; set; }

        public int Length { get; set; }

        public System.Drawing.Color HighlightColor { get; set; } = System.Drawing.Color.FromArgb(64, 255, 255, 0);

        /// <summary>
        /// Whether the engine draws the part in its HighlightColor; the stand-in draws nothing.
        /// </summary>
        public bool Highlighted { get; set; }

        public void ScrollTo()
        {
            scrollTo?.Invoke(Start);
        }
    }

    /// <summary>
    /// A field over a range of the text, of a type such as MERGEFIELD, with its parameters.
    /// </summary>
    public class ApplicationField
    {
        public ApplicationField(string typeName, params string[] parameters)
        {
            TypeName = typeName;
            Parameters = parameters;
        }

        public string TypeName { get; }

        public string[] Parameters { get; }

        public int Start { get; set; }

        public int Length { get; set; }

        /// <summary>
        /// Whether the engine draws the field highlighted; the stand-in draws nothing.
        /// </summary>
        public bool Highlighted { get; set; }

        /// <summary>
        /// Whether the engine shows the field's code in place of its text; the stand-in's text
        /// stays as it is.
        /// </summary>
        public bool ShowCode { get; set; }
    }

    /// <summary>
    /// A named position in the document.
    /// </summary>
    public class DocumentTarget
    {
        public DocumentTarget(string targetName, int start)
        {
            TargetName = targetName;
            Start = start;
        }

        public string TargetName { get; }

        public int Start { get; }
    }

    public class TextCollection<T> : IEnumerable<T>
    {
        protected readonly List<T> items = new List<T>();

        public int Count => items.Count;

        public virtual void Add(T item)
        {
            items.Add(item);
        }

        public bool Remove(T item)
        {
            return items.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class SubTextPartCollection : TextCollection<SubTextPart>
    {
        private readonly Action<int> scrollTo;

        internal SubTextPartCollection(Action<int> scrollTo)
        {
            this.scrollTo = scrollTo;
        }

        public override void Add(SubTextPart item)
        {
            item.scrollTo = scrollTo;
            // Listed in document order (by start), as the engine lists them.
            items.Insert(items.FindLastIndex(part => part.Start <= item.Start) + 1, item);
        }
    }

    public class ApplicationFieldCollection : TextCollection<ApplicationField>
    {
    }

    public class DocumentTargetCollection : TextCollection<DocumentTarget>
    {
    }

    /// <summary>
    /// The document engine without a view.
    /// </summary>
    public class ServerTextControl
    {
        public DocumentTargetCollection DocumentTargets { get; } = new DocumentTargetCollection();
    }
}
