/*
 * Supplies the regular-expression strings, one for each kind of script token, that ScriptColoring
 * pairs with the matching ITextStyles style. The two comment patterns are applied to the whole
 * text and the rest only to the edited range. CommonTextPattern is used when no other
 * implementation is passed.
 */
namespace WinformColoring.Interfaces
{
    public interface ITextPattern
    {
        string SingleLineCommentPattern { get; set; }
        string MultiLineCommentPattern { get; set; }
        string StringPattern { get; set; }
        string StatementPattern { get; set; }
        string JSPropertyPattern { get; set; }
        string GlobalEventPattern { get; set; }
        string GlobalObjectPattern { get; set; }
        string GlobalActionPattern { get; set; }
        string OwnPropertyPattern { get; set; }
        string OwnVariablePattern { get; set; }
        string OwnMethodsPattern { get; set; }
        string JsMethodsPattern { get; set; }
        string JsMethodsAfterDotPattern { get; set; }
        string JsObjectsPattern { get; set; }
        string JSObjectAfterDotPattern { get; set; }
        string NewObjectPattern { get; set; }
        string NormalItalicPattern { get; set; }
        string PropertyPattern { get; set; }
        string ClassPattern { get; set; }
    }
}
