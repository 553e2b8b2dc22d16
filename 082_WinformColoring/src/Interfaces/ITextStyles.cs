/*
 * Gives a read-only TextStyle for each kind of token ScriptColoring colours, plus the settable
 * marker that highlights repeats of the word under the caret. ScriptColoring reads every public
 * property by reflection when it clears styles.
 */
using FastColoredTextBoxNS;

namespace WinformColoring.Interfaces
{
    public interface ITextStyles
    {
        TextStyle StatementStyle { get; }
        TextStyle OwnVariable { get; }
        TextStyle ClassStyle { get; }
        TextStyle NormalItalicStyle { get; }
        TextStyle CommentsStyle { get; }
        TextStyle NewObjectStyle { get; }
        TextStyle JSPropertyStyle { get; }
        TextStyle PropertyStyle { get; }
        TextStyle StringStyle { get; }
        TextStyle GlobalEventStyle { get; }
        TextStyle GlobalObjectStyle { get; }
        TextStyle GlobalActionStyle { get; }
        TextStyle JsMethods { get; }
        TextStyle JsObjects { get; }
        MarkerStyle SameWordsStyle { get; set; }
    }
}
