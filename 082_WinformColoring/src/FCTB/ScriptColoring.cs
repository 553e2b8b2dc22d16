/*
 * Colours JavaScript-like script in a FastColoredTextBox, adds brace-based auto-indent and marks
 * repeats of the word under the caret. InitSyntaxhighlight must be called for a box before
 * anything is coloured. It switches the box to a custom language, hooks the three handlers and
 * forces a first colouring pass over the existing text. After that, every TextChanged runs
 * JSSyntaxHighlight, which pairs each regex from the ITextPattern with a style from the
 * ITextStyles. The two static handler lists are shared by all instances, so initialising again
 * unhooks the handlers recorded by the previous call.
 */
using FastColoredTextBoxNS;
using System;
using System.Collections.Generic;
using System.Linq;
using WinformColoring.Interfaces;

namespace WinformColoring.FCTB
{
    internal class ScriptColoring
    {
        /// <summary>
        /// Static, so shared by every instance: each list holds the handler last attached by
        /// InitSyntaxhighlight so the next call can detach it before attaching its own.
        /// </summary>
        private static List<EventHandler<TextChangedEventArgs>> _textChangedDelegate = new List<EventHandler<TextChangedEventArgs>>();
        private static List<EventHandler> _selectionChangedDelayedDelegate = new List<EventHandler>();
        private ITextStyles _textStyles;
        private ITextPattern _textPattern;
        /// <summary>
        /// Time of the last line visit recorded by the selection handler; it is compared with a
        /// line's LastVisit so the same line is not restamped.
        /// </summary>
        private DateTime lastNavigatedDateTime = DateTime.Now;

        /// <summary>
        /// When no pattern set is passed, CommonTextPattern supplies the regexes; the style set is
        /// stored as given.
        /// </summary>
        public ScriptColoring(ITextStyles textStyle, ITextPattern textPattern = null)
        {
            _textStyles = textStyle;
            _textPattern = textPattern;

            if (textPattern == null)
            {
                _textPattern = new CommonTextPattern();
            }
        }

        /// <summary>
        /// Calling this again on the same box first detaches this instance's indent handler and the
        /// recorded selection and text handlers, so each ends up attached once.
        /// </summary>
        public void InitSyntaxhighlight(FastColoredTextBox fastColoredTextBox)
        {
            fastColoredTextBox.ClearStylesBuffer();

            InitStylesPriority(fastColoredTextBox);

            fastColoredTextBox.AutoIndentNeeded -= fctb_AutoIndentNeeded;
            // Custom language turns off the box's built-in highlighter, leaving all colouring to
            // the TextChanged handler attached below.
            fastColoredTextBox.Language = Language.Custom;
            fastColoredTextBox.AddStyle(_textStyles.SameWordsStyle);
            fastColoredTextBox.CommentPrefix = "//";

            fastColoredTextBox.AutoIndentNeeded += fctb_AutoIndentNeeded;

            foreach (var item in _selectionChangedDelayedDelegate)
                fastColoredTextBox.SelectionChangedDelayed -= item;

            _selectionChangedDelayedDelegate.Clear();
            _selectionChangedDelayedDelegate.Add(fctbScript_SelectionChangedDelayed);

            fastColoredTextBox.SelectionChangedDelayed += fctbScript_SelectionChangedDelayed;

            foreach (var item in _textChangedDelegate)
                fastColoredTextBox.TextChanged -= item;

            _textChangedDelegate.Clear();
            _textChangedDelegate.Add(TextChanged);
            fastColoredTextBox.TextChanged += TextChanged;

            // Colours the text already in the box, not just later edits: raised once this instance's
            // TextChanged handler is attached.
            fastColoredTextBox.OnTextChanged();
            fastColoredTextBox.OnSyntaxHighlight(new TextChangedEventArgs(fastColoredTextBox.Range));
        }

        /// <summary>
        /// Styles are first removed from the changed range, so text that no longer matches a
        /// pattern loses its colour. Comments are matched over the whole text, since a multi-line
        /// comment can start or end outside the edited range. Every later pattern is applied only
        /// within the changed range.
        /// </summary>
        private void JSSyntaxHighlight(TextChangedEventArgs e, FastColoredTextBox fastColoredTextBox)
        {
            fastColoredTextBox.LeftBracket = '(';
            fastColoredTextBox.RightBracket = ')';
            // '\0' disables the second bracket pair, leaving bracket matching to parentheses only.
            fastColoredTextBox.LeftBracket2 = '\x0';
            fastColoredTextBox.RightBracket2 = '\x0';

            // Reflection reads every public property of the style object's runtime type. 'as'
            // turns any property that is not a TextStyle, such as the MarkerStyle SameWordsStyle,
            // into a null entry.
            Style[] styles = _textStyles.GetType().GetProperties().Select(p => p.GetValue(_textStyles, null) as TextStyle)
                .ToArray();

            e.ChangedRange.ClearStyle(styles);
            
            fastColoredTextBox.ClearStylesBuffer();
            fastColoredTextBox.Range.SetStyle(_textStyles.CommentsStyle, _textPattern.SingleLineCommentPattern,
                      System.Text.RegularExpressions.RegexOptions.Singleline);

            // The same single-line pattern is run again right to left, which can find matches the
            // forward pass skipped because an earlier match had already consumed their start.
            fastColoredTextBox.Range.SetStyle(_textStyles.CommentsStyle, _textPattern.SingleLineCommentPattern,
                      System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.RightToLeft);

            fastColoredTextBox.Range.SetStyle(_textStyles.CommentsStyle, _textPattern.MultiLineCommentPattern
                , System.Text.RegularExpressions.RegexOptions.Multiline);
            
            e.ChangedRange.SetStyle(_textStyles.StringStyle, _textPattern.StringPattern);
            e.ChangedRange.SetStyle(_textStyles.StatementStyle, _textPattern.StatementPattern);
            e.ChangedRange.SetStyle(_textStyles.JSPropertyStyle, _textPattern.JSPropertyPattern);
            e.ChangedRange.SetStyle(_textStyles.GlobalEventStyle, _textPattern.GlobalEventPattern);
            e.ChangedRange.SetStyle(_textStyles.GlobalObjectStyle, _textPattern.GlobalObjectPattern);
            e.ChangedRange.SetStyle(_textStyles.GlobalActionStyle, _textPattern.GlobalActionPattern);
            e.ChangedRange.SetStyle(_textStyles.JSPropertyStyle, _textPattern.OwnPropertyPattern);
            e.ChangedRange.SetStyle(_textStyles.OwnVariable, _textPattern.OwnVariablePattern);
            e.ChangedRange.SetStyle(_textStyles.JsMethods, _textPattern.OwnMethodsPattern, System.Text.RegularExpressions.RegexOptions.Multiline);
            e.ChangedRange.SetStyle(_textStyles.JsMethods, _textPattern.JsMethodsPattern, System.Text.RegularExpressions.RegexOptions.Multiline);
            e.ChangedRange.SetStyle(_textStyles.JsMethods, _textPattern.JsMethodsAfterDotPattern, System.Text.RegularExpressions.RegexOptions.Multiline);
            e.ChangedRange.SetStyle(_textStyles.JsObjects, _textPattern.JsObjectsPattern);
            e.ChangedRange.SetStyle(_textStyles.JsObjects, _textPattern.JSObjectAfterDotPattern);
            e.ChangedRange.SetStyle(_textStyles.NewObjectStyle, _textPattern.NewObjectPattern);
            e.ChangedRange.SetStyle(_textStyles.NormalItalicStyle, _textPattern.NormalItalicPattern);
            e.ChangedRange.SetStyle(_textStyles.PropertyStyle, _textPattern.PropertyPattern);
            e.ChangedRange.SetStyle(_textStyles.ClassStyle, _textPattern.ClassPattern);

            // Folding markers are rebuilt for the changed range only, so braces, #region pairs and
            // block comments there become collapsible.
            e.ChangedRange.ClearFoldingMarkers();
            e.ChangedRange.SetFoldingMarkers("{", "}"); //allow to collapse brackets block
            e.ChangedRange.SetFoldingMarkers(@"#region\b", @"#endregion\b"); //allow to collapse #region blocks
            e.ChangedRange.SetFoldingMarkers(@"/\*", @"\*/"); //allow to collapse comment block
        }

        /// <summary>
        /// Registers the same-word marker in the box's style table right after the buffer is
        /// cleared, before any text style is applied.
        /// </summary>
        private void InitStylesPriority(FastColoredTextBox fastColoredTextBox)
        {
            fastColoredTextBox.AddStyle(_textStyles.SameWordsStyle);
        }

        /// <summary>
        /// The rules are checked in order, and the first match decides the indent, in units of the
        /// box's TabLength. A brace only counts when no quote comes before an opening brace or
        /// after a closing one. With TabLength 4, 'if (a) { b(); }' opens and closes on one line
        /// and returns with no shift. 'function f() {' sets ShiftNextLines to 4, and a line ending
        /// in '}' moves itself and the following lines back 4.
        /// </summary>
        private void fctb_AutoIndentNeeded(object sender, AutoIndentEventArgs args)
        {
            //block {}
            if (System.Text.RegularExpressions.Regex.IsMatch(args.LineText, @"^[^""']*\{.*\}[^""']*$"))
                return;
            //start of block {}
            if (System.Text.RegularExpressions.Regex.IsMatch(args.LineText, @"^[^""']*\{"))
            {
                args.ShiftNextLines = args.TabLength;
                return;
            }
            //end of block {}
            if (System.Text.RegularExpressions.Regex.IsMatch(args.LineText, @"}[^""']*$"))
            {
                args.Shift = -args.TabLength;
                args.ShiftNextLines = -args.TabLength;
                return;
            }
            //label
            if (System.Text.RegularExpressions.Regex.IsMatch(args.LineText, @"^\s*\w+\s*:\s*($|//)") &&
                !System.Text.RegularExpressions.Regex.IsMatch(args.LineText, @"^\s*default\s*:"))
            {
                // A bare label such as 'retry:' is pulled back one tab; 'default:' is excluded
                // here and left to the case rule below.
                args.Shift = -args.TabLength;
                return;
            }
            //some statements: case, default
            if (System.Text.RegularExpressions.Regex.IsMatch(args.LineText, @"^\s*(case|default)\b.*:\s*($|//)"))
            {
                // case and default labels move back half a tab. With TabLength 4 that is -2, and
                // integer division gives -1 for a TabLength of 3.
                args.Shift = -args.TabLength / 2;
                return;
            }
            //is unclosed operator in previous line ?
            if (System.Text.RegularExpressions.Regex.IsMatch(args.PrevLineText, @"^\s*(if|for|foreach|while|[\}\s]*else)\b[^{]*$"))
                if (!System.Text.RegularExpressions.Regex.IsMatch(args.PrevLineText, @"(;\s*$)|(;\s*//)"))
                {
                    // The previous line is an if, for, foreach, while or else header with no brace
                    // and no trailing semicolon, so this line is its single-statement body and is
                    // indented one tab.
                    args.Shift = args.TabLength;
                    return;
                }
        }

        /// <summary>
        /// sender is cast straight to the box, since InitSyntaxhighlight only attaches this handler
        /// to a FastColoredTextBox.
        /// </summary>
        private void fctbScript_SelectionChangedDelayed(object sender, EventArgs e)
        {
            FastColoredTextBox fastColoredTextBox = sender as FastColoredTextBox;

            if (fastColoredTextBox.Selection.IsEmpty)
            {
                if (fastColoredTextBox.Selection.Start.iLine < fastColoredTextBox.LinesCount)
                {
                    // The caret's line is stamped with the current time only when its LastVisit
                    // differs from the recorded time, and that stamp then becomes the recorded
                    // time.
                    if (lastNavigatedDateTime != fastColoredTextBox[fastColoredTextBox.Selection.Start.iLine].LastVisit)
                    {
                        fastColoredTextBox[fastColoredTextBox.Selection.Start.iLine].LastVisit = DateTime.Now;
                        lastNavigatedDateTime = fastColoredTextBox[fastColoredTextBox.Selection.Start.iLine].LastVisit;
                    }
                }
            }

            // Old marks are cleared on every call, so a range selection or a caret away from any
            // word leaves nothing marked.
            fastColoredTextBox.Range.ClearStyle(_textStyles.SameWordsStyle);

            if (!fastColoredTextBox.Selection.IsEmpty)
                return;//user selected diapason

            // The fragment holds only word characters around the caret, which is why it can be
            // placed straight into the \b...\b pattern.
            var str = fastColoredTextBox.Selection.GetFragment(@"\w").Text;
            if (str.Length == 0)
                return;

            Range[] ranges = fastColoredTextBox.Range.GetRanges(@"\b" + str + @"\b").ToArray();
            // One hit is just the word itself, so marks appear only when the word occurs at least
            // twice.
            if (ranges.Length > 1)
            {
                foreach (Range r in ranges)
                    r.SetStyle(_textStyles.SameWordsStyle);
            }
        }

        /// <summary>
        /// Passes each edit's changed range to the highlighter, together with the box that raised
        /// the event.
        /// </summary>
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            JSSyntaxHighlight(e, sender as FastColoredTextBox);
        }
    }
}
