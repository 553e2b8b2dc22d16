// Stands in for the text ranges of the FastColoredTextBox editor control (FastColoredTextBoxNS):
// only the members 082_WinformColoring calls. A range is a span of character offsets of its box.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace FastColoredTextBoxNS
{
    /// <summary>A line and a character of the text.</summary>
    public struct Place
    {
        public int iChar;
        public int iLine;

        public Place(int iChar, int iLine)
        {
            this.iChar = iChar;
            this.iLine = iLine;
        }
    }

    public class Range
    {
        readonly FastColoredTextBox tb;
        internal int from, to;

        internal Range(FastColoredTextBox tb, int from, int to)
        {
            this.tb = tb;
            this.from = Math.Min(from, to);
            this.to = Math.Max(from, to);
        }

        public string Text { get { return tb.Text.Substring(from, to - from); } }
        public bool IsEmpty { get { return from == to; } }
        public Place Start { get { return tb.PlaceOf(from); } }
        public Place End { get { return tb.PlaceOf(to); } }

        /// <summary>The ranges matching the pattern; where it has a group "range", only that group.</summary>
        public IEnumerable<Range> GetRanges(string regexPattern)
        {
            return GetRanges(regexPattern, RegexOptions.None);
        }

        public IEnumerable<Range> GetRanges(string regexPattern, RegexOptions options)
        {
            var regex = new Regex(regexPattern, options);
            int rangeGroup = regex.GroupNumberFromName("range");
            var text = Text;
            var found = new List<Range>();
            foreach (Match m in regex.Matches(text))
            {
                Group g = rangeGroup >= 0 && m.Groups[rangeGroup].Success ? m.Groups[rangeGroup] : m.Groups[0];
                found.Add(new Range(tb, from + g.Index, from + g.Index + g.Length));
            }
            return found;
        }

        public void SetStyle(Style style)
        {
            tb.SetStyle(from, to, style, true);
        }

        public void SetStyle(Style style, string regexPattern)
        {
            SetStyle(style, regexPattern, RegexOptions.None);
        }

        public void SetStyle(Style style, string regexPattern, RegexOptions options)
        {
            foreach (var r in GetRanges(regexPattern, options))
                r.SetStyle(style);
        }

        public void ClearStyle(params Style[] styles)
        {
            foreach (var style in styles)
                if (style != null)
                    tb.SetStyle(from, to, style, false);
        }

        /// <summary>The word characters around an empty range (the caret), as far as allowedChars matches.</summary>
        public Range GetFragment(string allowedCharsPattern)
        {
            var regex = new Regex(allowedCharsPattern);
            var text = tb.Text;
            int start = from, end = from;
            while (start > 0 && text[start - 1] != '\n' && regex.IsMatch(text[start - 1].ToString())) start--;
            while (end < text.Length && text[end] != '\n' && regex.IsMatch(text[end].ToString())) end++;
            return new Range(tb, start, end);
        }

        public void ClearFoldingMarkers()
        {
            for (int i = Start.iLine; i <= End.iLine; i++)
            {
                tb[i].FoldingStartMarker = null;
                tb[i].FoldingEndMarker = null;
            }
        }

        /// <summary>Marks each line of the range where a block opens or closes, so the block can fold.</summary>
        public void SetFoldingMarkers(string startFoldingPattern, string finishFoldingPattern)
        {
            string marker = startFoldingPattern + finishFoldingPattern;
            foreach (var r in GetRanges(startFoldingPattern))
                tb[r.Start.iLine].FoldingStartMarker = marker;
            foreach (var r in GetRanges(finishFoldingPattern))
                tb[r.Start.iLine].FoldingEndMarker = marker;
        }
    }

    /// <summary>One line's state: the last time the caret came to it and its folding markers.</summary>
    public class Line
    {
        public DateTime LastVisit { get; set; }
        public string FoldingStartMarker { get; set; }
        public string FoldingEndMarker { get; set; }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public Range ChangedRange { get; set; }

        public TextChangedEventArgs(Range changedRange)
        {
            ChangedRange = changedRange;
        }
    }

    public class AutoIndentEventArgs : EventArgs
    {
        public int iLine { get; internal set; }
        public int TabLength { get; internal set; }
        public string LineText { get; internal set; }
        public string PrevLineText { get; internal set; }
        /// <summary>Shift of this line's indent.</summary>
        public int Shift { get; set; }
        /// <summary>Shift of the indent of the lines that follow.</summary>
        public int ShiftNextLines { get; set; }
    }
}
