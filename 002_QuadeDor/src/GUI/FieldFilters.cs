/*
 * Three person filter controls: one for a custom combo field, one for the id or name core field,
 * and one for a date-time field. Each follows the same pattern. Both constructors route into init,
 * which builds the designer controls and then mirrors control state into private fields through
 * event handlers. appendDataToXElement writes the settings as XML attributes, and the static
 * TryUnpack reads them back, returning false with a null filter on any missing or unparsable
 * attribute or unknown field. checkPerson tests one Person against the mirrored fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuadeDor.StorageObjects;
using AM;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    internal partial class CustomValuesFieldFilter : ExpressionControl
    {
        private bool _inversion;
        private string _value;
        private PersonFieldComboDescriptor _fieldDescriptor;

        /// <summary>
        /// InitializeComponent must run first, because the descriptor's title and values are
        /// written into the controls it creates.
        /// </summary>
        private void init(PersonFieldComboDescriptor fieldDescriptor, int selectedIndex, bool inverted)
        {
            InitializeComponent();
            _fieldDescriptor = fieldDescriptor;
            fieldDescriptionLabel.Text = _fieldDescriptor.Title;

            valuesCombo.Items.AddRange(_fieldDescriptor.PossibleValues.Cast<string>().ToArray());

            // An index past the end of the value list falls back to the first item. For example, a
            // saved index of 4 with three values selects index 0.
            if (selectedIndex >= _fieldDescriptor.PossibleValues.Count)
            {
                valuesCombo.SelectedIndex = 0;
            }
            else
            {
                valuesCombo.SelectedIndex = selectedIndex;
            }
            _value = valuesCombo.SelectedItem as string;
            // The handlers are attached only after the initial selection and check state are set,
            // so init fills _value and _inversion directly.
            valuesCombo.SelectedIndexChanged += (s, e) =>
            {
                _value = valuesCombo.SelectedItem as string;
            };

            _inversion = inverted;
            bitCheck.Checked = _inversion;
            bitCheck.CheckedChanged += (s, e) =>
            {
                _inversion = bitCheck.Checked;
            };
        }

        internal CustomValuesFieldFilter(PersonFieldComboDescriptor fieldDescriptor)
        {
            init(fieldDescriptor, 0, false);
        }

        internal CustomValuesFieldFilter(PersonFieldComboDescriptor fieldDescriptor, int selectedIndex, bool invert)
        {
            init(fieldDescriptor, selectedIndex, invert);
        }

        /// <summary>
        /// Adds the field descriptor on every call, whatever the current selection is.
        /// </summary>
        internal override void AppendDescriptorIfActual(List<CustomFieldDescriptor> list)
        {
            list.Add(_fieldDescriptor);
        }
        protected override void appendDataToXElement(XElement root)
        {
            root.Add(new XAttribute("field", _fieldDescriptor.DBName),
                new XAttribute("index", valuesCombo.SelectedIndex),
                new XAttribute("invert", bitCheck.Checked));
        }

        internal static bool TryUnpack(XElement data, out ExpressionControl filter)
        {
            var invertAttr = data.Attribute("invert"); ;
            var selectedIndex = data.Attribute("index");
            var fieldAttr = data.Attribute("field");

            // A negative index is rejected here, but an index past the end is accepted and then
            // clamped to 0 by init.
            if (invertAttr == null || fieldAttr == null || selectedIndex == null || string.IsNullOrWhiteSpace(fieldAttr.Value)
                || !int.TryParse(selectedIndex.Value, out var index) || index < 0
                || !bool.TryParse(invertAttr.Value, out var invert))
            {
                filter = null;
                return false;
            }

            // Only combo descriptors match, so the cast below does not yield null.
            var descriptor = CoreSingleton.Get().Storage.CustomPersonFieldDescriptors.FirstOrDefault(d =>
                d is PersonFieldComboDescriptor && d.DBName == fieldAttr.Value);

            if (descriptor == null)
            {
                filter = null;
                return false;
            }

            filter = new CustomValuesFieldFilter(descriptor as PersonFieldComboDescriptor, index, invert);
            return true;
        }

        protected override bool checkPerson(Person person)
        {
            // A missing selected value and a person without this field both return false before
            // the inversion is applied, so an inverted filter does not match them either.
            if (_value == null)
            {
                return false;
            }
            var field = person.Fields.Find(f => f.Descriptor.DBName == _fieldDescriptor.DBName);
            if (field == null)
            {
                return false;
            }
            // Compares the selected text with the string form of the field value; XOR with
            // _inversion then flips the outcome when the filter is inverted.
            var result = _value == field.Value.ToString();
            return _inversion ^ result;
        }
    }

    internal partial class CoreFieldFilter : ExpressionControl, ITextExpression
    {
        private bool _inversion;
        private bool _checkRegister;
        private string _text;
        /// <summary>
        /// Holds the operation mode as the opCombo index, kept in step by onOpComboChanged.
        /// </summary>
        private int _lastOpComboSelectedIndex;
        private string _coreField;

        private void init(string coreField, string text, int compare, bool inverted, bool checkCase)
        {
            InitializeComponent();
            _coreField = coreField;

            // Only "id" and "name" get a caption here. Any other field keeps the designer caption,
            // and checkPerson returns false for it.
            switch (coreField)
            {
                case "id":
                    fieldDescriptionLabel.Text = Properties.Resources.GUICommonNumber;
                    break;
                case "name":
                    fieldDescriptionLabel.Text = Properties.Resources.PersonLastName;
                    break;
                default:
                    break;
            }

            // compare is an opCombo index that checkPerson casts to Utils.CheckModes, so the order
            // of the combo items must match that enum. Setting it can also raise
            // SelectedIndexChanged, which writes the same value into _lastOpComboSelectedIndex.
            opCombo.SelectedIndex = compare;
            _lastOpComboSelectedIndex = compare;
            _inversion = inverted;
            invertCheck.Checked = _inversion;
            invertCheck.CheckedChanged += (s, e) =>
            {
                _inversion = invertCheck.Checked;
            };
            _checkRegister = checkCase;
            checkRegister.Checked = _checkRegister;
            checkRegister.CheckedChanged += (s, e) =>
            {
                _checkRegister = checkRegister.Checked;
            };
            _text = text;
            expressionText.Text = _text;
            expressionText.TextChanged += (s, e) =>
            {
                _text = expressionText.Text;
            };
        }

        internal CoreFieldFilter(string coreField)
        {
            // New filters start with empty text, the Contains mode, no inversion and case checking
            // off.
            init(coreField, string.Empty, (int)Utils.CheckModes.Contains, false, false);
        }

        internal CoreFieldFilter(string coreField, string text, int compare, bool invert, bool checkCase)
        {
            init(coreField, text, compare, invert, checkCase);
        }

        protected override void appendDataToXElement(XElement root)
        {
            root.Add(
                new XAttribute("field", _coreField),
                 new XAttribute("check_case", checkRegister.Checked),
                new XAttribute("text", expressionText.Text),
                new XAttribute("compare", opCombo.SelectedIndex),
                new XAttribute("invert", invertCheck.Checked)
                );
        }

        internal static bool TryUnpack(XElement data, out ExpressionControl filter)
        {
            var fieldAttr = data.Attribute("field");
            var checkCaseAttr = data.Attribute("check_case");

            var expressionTextAttr = data.Attribute("text");
            var compareAttr = data.Attribute("compare");

            var invertAttr = data.Attribute("invert"); ;

            // The text attribute may be empty. Only the field name must be non-blank, and compare
            // and the two flags must parse.
            if (invertAttr == null || fieldAttr == null || compareAttr == null || checkCaseAttr == null || expressionTextAttr == null || 
                string.IsNullOrWhiteSpace(fieldAttr.Value) || !int.TryParse(compareAttr.Value, out var compare)
               || !bool.TryParse(checkCaseAttr.Value, out var checkCase) || !bool.TryParse(invertAttr.Value, out var invert))
            {
                filter = null;
                return false;
            }

            filter = new CoreFieldFilter(fieldAttr.Value, expressionTextAttr.Value, compare, invert, checkCase);
            return true;
        }

        private void onOpComboChanged(object sender, EventArgs e)
        {
            _lastOpComboSelectedIndex = opCombo.SelectedIndex;
        }

        public void SetFocusOnText()
        {
            expressionText.Focus();
        }

        private void onExpressionTextKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Pressing Enter in the text box reports the expression as completed through the base
            // onExpressionCompleted, with this control as the sender.
            if (e.KeyChar == '\r')
            {
                onExpressionCompleted(this, new EventArgs());
            }
        }

        protected override bool checkPerson(Person person)
        {
            string personFieldStr;
            switch (_coreField)
            {
                case "id":
                    personFieldStr = person.CoreId;
                    break;
                case "name":
                    personFieldStr = person.Name;
                    break;
                default:
                    return false;
            }
            // The mode comes from the last combo index seen, so index 2 is passed as CheckModes
            // value 2; case checking follows _checkRegister.
            var result =  Utils.CheckTwoStrings((Utils.CheckModes)_lastOpComboSelectedIndex, personFieldStr, _text, _checkRegister);
            return _inversion ^ result;
        }
    }

    internal partial class DateTimeFieldFilter : ExpressionControl
    {
        private DateTime _start;
        private DateTime _end;
        /// <summary>
        /// Holds the opCombo index, read as a Utils.CompareMode value.
        /// </summary>
        private int _compare;
        private CustomFieldDescriptor _descriptor;

        private void init(CustomFieldDescriptor descriptor, int compare, DateTime beginDateTime, DateTime endDateTime)
        {
            InitializeComponent();
            _descriptor = descriptor;
            fieldDescriptionLabel.Text = descriptor.Title;
            _compare = compare;
            opCombo.SelectedIndex = _compare;
            _start = beginDateTime;
            // Assigning startPicker.Value can raise ValueChanged. Its handler sets _start and
            // endPicker.MinDate before the end date is assigned below.
            startPicker.Value = _start;
            _end = endDateTime;
            endPicker.Value = _end;
            endPicker.ValueChanged += (s, e) =>
            {
                _end = endPicker.Value;
            };
        }

        public DateTimeFieldFilter(CustomFieldDescriptor descriptor)
        {
            // Defaults to Equal on today's date. The end is one day from the current moment, so it
            // keeps the current time of day.
            init(descriptor, (int)Utils.CompareMode.Equal, DateTime.Now.Date, DateTime.Now.AddDays(1));
        }

        public DateTimeFieldFilter(CustomFieldDescriptor descriptor, int compare, DateTime beginDateTime, DateTime endDateTime)
        {
            init(descriptor, compare, beginDateTime, endDateTime);
        }

        internal override void AppendDescriptorIfActual(List<CustomFieldDescriptor> list)
        {
            list.Add(_descriptor);
        }

        protected override void appendDataToXElement(XElement root)
        {
            root.Add(new XAttribute("field", _descriptor.DBName),
                new XAttribute("compare", opCombo.SelectedIndex),
                new XAttribute("dt_begin", startPicker.Value),
                new XAttribute("dt_end", endPicker.Value)
                );
        }

        internal static bool TryUnpack(XElement data, out ExpressionControl filter)
        {
            var fieldAttr = data.Attribute("field");
            var compareAttr = data.Attribute("compare"); ;
            var fromAttr = data.Attribute("dt_begin");
            var toAttr = data.Attribute("dt_end");

            // compare must lie between 0 and the value of Utils.CompareMode.NotInRange, which is
            // the highest mode checkPerson handles.
            if (fieldAttr == null || compareAttr == null || fromAttr == null || toAttr == null
                || !DateTime.TryParse(fromAttr.Value, out var beginDateTime) || !DateTime.TryParse(toAttr.Value, out var endDateTime) || string.IsNullOrWhiteSpace(fieldAttr.Value)
                || !int.TryParse(compareAttr.Value, out var compare) || compare > (int)Utils.CompareMode.NotInRange || compare < 0)
            {
                filter = null;
                return false;
            }

            // Standard person fields are searched first, then custom ones. Both lookups accept
            // only DateTime fields with the saved name.
            var descriptor =
                CoreUtils.GetStdPersonFieldDescriptors().FirstOrDefault(d => d.DBType == FieldDBTypes.DateTime && d.DBName == fieldAttr.Value);

            if (descriptor == null)
            {
                descriptor =
                CoreSingleton.Get().Storage.CustomPersonFieldDescriptors.FirstOrDefault(d => d.DBType == FieldDBTypes.DateTime && d.DBName == fieldAttr.Value);
                if (descriptor == null)
                {
                    filter = null;
                    return false;
                }
            }

            filter = new DateTimeFieldFilter(descriptor, compare, beginDateTime, endDateTime);
            return true;
        }
        private void onStartPickerChanged(object sender, EventArgs e)
        {
            // Setting MinDate stops the end picker from selecting a date before the start.
            _start = startPicker.Value;
            endPicker.MinDate = _start;
        }

        private void opComboChanged(object sender, EventArgs e)
        {
            _compare = opCombo.SelectedIndex;
            // The end picker is shown only for modes from InRange upward, which are the range
            // modes that checkPerson tests against _end.
            endPicker.Visible = _compare >= (int)Utils.CompareMode.InRange;
        }

        protected override bool checkPerson(Person person)
        {
            // A person without this field never matches, and this filter has no inversion.
            var date = person.Fields.Find(f => f.Descriptor.DBName == _descriptor.DBName);
            if (date == null)
            {
                return false;
            }

            // The field value is unboxed as DateTime, so it must hold one.
            var dateTime = (DateTime)date.Value;

            switch (_compare)
            {
                case (int)Utils.CompareMode.Equal:
                    // Equal ignores the time of day, so 10:30 on the start date matches a start of
                    // 00:00 that day. The other modes compare full date-time values.
                    return dateTime.Date == _start.Date;
                case (int)Utils.CompareMode.NotEqual:
                    return dateTime != _start;
                case (int)Utils.CompareMode.Higher:
                    return dateTime > _start;
                case (int)Utils.CompareMode.Lower:
                    return dateTime < _start;
                case (int)Utils.CompareMode.InRange:
                    // Both ends of the range are inclusive, and NotInRange is its exact
                    // complement.
                    return (dateTime >= _start && dateTime <= _end);
                case (int)Utils.CompareMode.NotInRange:
                    return (dateTime < _start || dateTime > _end);
                default:
                    return false;
            }
        }
    }
}
