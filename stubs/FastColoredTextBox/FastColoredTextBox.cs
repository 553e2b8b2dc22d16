// Stands in for the FastColoredTextBox editor control (FastColoredTextBoxNS.FastColoredTextBox), which
// no registry here serves: only the members 082_WinformColoring and 032_ScriptEditor call, over a
// RichTextBox. Each character keeps a set of style bits (one a registered Style); a run of text is shown
// with its first text style's colours and its marker's background, all in the box's font: no bold or
// italic (Mono's RichTextBox lays mixed fonts out wrongly, a bold run drawn over the text after it); a
// text change raises TextChanged with the changed lines, Enter asks AutoIndentNeeded for the new line's
// indent, and a caret move raises SelectionChangedDelayed once it has rested 100 ms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FastColoredTextBoxNS
{
    public class FastColoredTextBox : RichTextBox
    {
        readonly List<Style> styles = new List<Style>();
        readonly List<uint> charStyles = new List<uint>();
        readonly List<Line> lines = new List<Line> { new Line() };
        readonly Timer delayTimer = new Timer { Interval = 100 };
        string lastText = "";
        bool updating;

        public FastColoredTextBox()
        {
            delayTimer.Tick += (s, e) => { delayTimer.Stop(); SelectionChangedDelayed?.Invoke(this, EventArgs.Empty); };
        }

        public Language Language { get; set; }
        public string CommentPrefix { get; set; }
        public char LeftBracket { get; set; } = '(';
        public char RightBracket { get; set; } = ')';
        public char LeftBracket2 { get; set; } = '{';
        public char RightBracket2 { get; set; } = '}';
        public int TabLength { get; set; } = 4;

        public new event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AutoIndentEventArgs> AutoIndentNeeded;
        public event EventHandler SelectionChangedDelayed;

        /// <summary>The whole text.</summary>
        public Range Range { get { return new Range(this, 0, Text.Length); } }

        public Range Selection { get { return new Range(this, SelectionStart, SelectionStart + SelectionLength); } }

        public int LinesCount { get { return Text.Split('\n').Length; } }

        public Line this[int iLine]
        {
            get
            {
                while (lines.Count <= iLine) lines.Add(new Line());
                return lines[iLine];
            }
        }

        /// <summary>Registers a style; its index is its priority (lower is drawn over higher).</summary>
        public int AddStyle(Style style)
        {
            int i = styles.IndexOf(style);
            if (i >= 0) return i;
            if (styles.Count == 32) throw new Exception("Too many styles: a box keeps 32");
            styles.Add(style);
            return styles.Count - 1;
        }

        /// <summary>Forgets every registered style and clears them from the text.</summary>
        public void ClearStylesBuffer()
        {
            styles.Clear();
            for (int i = 0; i < charStyles.Count; i++) charStyles[i] = 0;
            Render(0, charStyles.Count);
        }

        /// <summary>Raises TextChanged for the whole text.</summary>
        public void OnTextChanged()
        {
            TextChanged?.Invoke(this, new TextChangedEventArgs(Range));
        }

        /// <summary>The built-in highlighters; Language.Custom has none, its colouring comes from TextChanged.</summary>
        public virtual void OnSyntaxHighlight(TextChangedEventArgs args)
        {
        }

        internal Place PlaceOf(int offset)
        {
            var text = Text;
            offset = Math.Min(offset, text.Length);
            int line = 0, lineStart = 0;
            for (int i = 0; i < offset; i++)
                if (text[i] == '\n') { line++; lineStart = i + 1; }
            return new Place(offset - lineStart, line);
        }

        internal void SetStyle(int from, int to, Style style, bool on)
        {
            int index = styles.IndexOf(style);
            if (index < 0)
            {
                if (!on) return;
                index = AddStyle(style);
            }
            uint bit = 1u << index;
            to = Math.Min(to, charStyles.Count);
            for (int i = from; i < to; i++)
                charStyles[i] = on ? charStyles[i] | bit : charStyles[i] & ~bit;
            Render(from, to);
        }

        /// <summary>Shows each run of equal style bits with the colours of its styles.</summary>
        void Render(int from, int to)
        {
            if (from >= to) return;
            bool wasUpdating = updating;
            updating = true;
            int selStart = SelectionStart, selLength = SelectionLength;
            try
            {
                int runStart = from;
                for (int i = from + 1; i <= to; i++)
                {
                    if (i < to && charStyles[i] == charStyles[runStart]) continue;
                    Color fore = ForeColor, back = BackColor;
                    bool foreSet = false;
                    for (int s = 0; s < styles.Count; s++)
                    {
                        if ((charStyles[runStart] & (1u << s)) == 0) continue;
                        var text = styles[s] as TextStyle;
                        if (text != null && !foreSet)
                        {
                            foreSet = true;
                            if (text.ForeBrush is SolidBrush) fore = ((SolidBrush)text.ForeBrush).Color;
                            if (text.BackgroundBrush is SolidBrush) back = ((SolidBrush)text.BackgroundBrush).Color;
                        }
                        var marker = styles[s] as MarkerStyle;
                        if (marker != null && marker.BackgroundBrush is SolidBrush)
                            back = Blend(((SolidBrush)marker.BackgroundBrush).Color, back);
                    }
                    Select(runStart, i - runStart);
                    SelectionColor = fore;
                    SelectionBackColor = back;
                    runStart = i;
                }
            }
            finally
            {
                Select(selStart, selLength);
                updating = wasUpdating;
            }
        }

        static Color Blend(Color over, Color under)
        {
            int a = over.A;
            return Color.FromArgb((over.R * a + under.R * (255 - a)) / 255, (over.G * a + under.G * (255 - a)) / 255, (over.B * a + under.B * (255 - a)) / 255);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (updating) return;
            string text = Text, old = lastText;
            lastText = text;
            int prefix = 0;
            while (prefix < old.Length && prefix < text.Length && old[prefix] == text[prefix]) prefix++;
            int suffix = 0;
            while (suffix < old.Length - prefix && suffix < text.Length - prefix && old[old.Length - 1 - suffix] == text[text.Length - 1 - suffix]) suffix++;
            string removed = old.Substring(prefix, old.Length - prefix - suffix);
            string inserted = text.Substring(prefix, text.Length - prefix - suffix);
            charStyles.RemoveRange(prefix, removed.Length);
            charStyles.InsertRange(prefix, new uint[inserted.Length]);

            // Lines keep their state across the edit: the removed line breaks drop lines, the inserted add them.
            int line = PlaceOf(prefix).iLine;
            int linesDelta = Count(inserted, '\n') - Count(removed, '\n');
            while (lines.Count <= line) lines.Add(new Line());
            if (linesDelta < 0) lines.RemoveRange(line + 1, Math.Min(-linesDelta, lines.Count - line - 1));
            for (int i = 0; i < linesDelta; i++) lines.Insert(line + 1, new Line());

            int start = text.LastIndexOf('\n', Math.Max(prefix - 1, 0)) + 1;
            if (prefix == 0) start = 0;
            int end = text.IndexOf('\n', prefix + inserted.Length);
            if (end < 0) end = text.Length;
            TextChanged?.Invoke(this, new TextChangedEventArgs(new Range(this, start, end)));

            // Enter: the new line begins at the caret (after a line break the diff can't place alone).
            if (inserted == "\n" && AutoIndentNeeded != null)
                AutoIndent(SelectionLength == 0 && SelectionStart > 0 && text[SelectionStart - 1] == '\n' ? SelectionStart : prefix + 1);
        }

        static int Count(string s, char c)
        {
            int n = 0;
            foreach (var ch in s) if (ch == c) n++;
            return n;
        }

        static int Indent(string line)
        {
            int n = 0;
            while (n < line.Length && line[n] == ' ') n++;
            return n;
        }

        /// <summary>
        /// Indents the line just begun at newLineStart: the line before it may shift itself back (a closing
        /// brace, a case label), then the new line takes that line's indent, less its own shift, plus the
        /// shift it asks for the lines after it and the shift the new line asks for.
        /// </summary>
        void AutoIndent(int newLineStart)
        {
            string[] all = Text.Split('\n');
            int iLine = PlaceOf(newLineStart).iLine;
            string prev = all[iLine - 1], prevPrev = iLine > 1 ? all[iLine - 2] : "";
            var before = new AutoIndentEventArgs { iLine = iLine - 1, TabLength = TabLength, LineText = prev, PrevLineText = prevPrev };
            AutoIndentNeeded(this, before);
            int prevStart = newLineStart - 1 - prev.Length;
            if (before.Shift < 0)
            {
                int remove = Math.Min(-before.Shift, Indent(prev));
                Select(prevStart, remove);
                SelectedText = "";
                newLineStart -= remove;
                prev = prev.Substring(remove);
            }
            var args = new AutoIndentEventArgs { iLine = iLine, TabLength = TabLength, LineText = all[iLine], PrevLineText = prev };
            AutoIndentNeeded(this, args);
            int indent = Math.Max(0, Indent(prev) - before.Shift + before.ShiftNextLines + args.Shift);
            Select(newLineStart, 0);
            if (indent > 0) SelectedText = new string(' ', indent);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (updating) return;
            delayTimer.Stop();
            delayTimer.Start();
        }
    }
}
