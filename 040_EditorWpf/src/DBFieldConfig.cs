/*
 * Property-grid adapter for a database-field label. It translates between the field key stored on
 * the DBField and the localized display name shown in the grid, using the DBPredefinedFields
 * table, and writes the chosen key into the label text.
 */
using System.Linq;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace EditorWpf
{
    public class DBFieldConfig : CommonLabelConfig
    {
        private DBField _source;

        public DBFieldConfig(DBField field, TextBlock textBlock, Border border) : base(textBlock, border)
        {
            _source = field;
        }

        [PropertyOrder(1)]
        [LocalizedCategory("CATEGORY_DB_FIELD")]
        [LocalizedDisplayName("DISPLAY_NAME_PREDEF")]
        [ItemsSource(typeof(DBPredefinedFields))]
        public string DBField
        {
            get
            {
                // A key missing from the table is shown as entry 0's display name instead of
                // failing.
                var predef = DBPredefinedFields.PredefinedDBFields.FirstOrDefault(f => f.Item1 == _source.InitialField);
                if (predef == null)
                {
                    return DBPredefinedFields.PredefinedDBFields[0].Item2;
                }
                return predef.Item2;
            }
            set
            {
                // The grid hands back a display name, which is matched back to its key. For
                // example, picking the name at the "pin" row stores "pin" and sets the text to
                // "pin". An unknown name falls back to entry 0's key, "custom".
                var predef = DBPredefinedFields.PredefinedDBFields.FirstOrDefault(f => f.Item2 == value);
                if (predef == null)
                {
                    _source.InitialField = DBPredefinedFields.PredefinedDBFields[0].Item1;
                    _textBlock.Text = _source.InitialField;
                    return;
                }
                _source.InitialField = predef.Item1;
                _textBlock.Text = _source.InitialField;
            }
        }

        [PropertyOrder(0)]
        [LocalizedCategory("CATEGORY_DB_FIELD")]
        [LocalizedDisplayName("DISPLAY_NAME_DB_CUSTOM")]
        public string DBCustom
        {
            // Plain pass-through to the DBField; unlike DBField, changing it leaves the label text
            // as it is.
            get
            {
                return _source.CustomField;
            }
            set
            {
                _source.CustomField = value;
            }
        }
    }
}
