/*
 * Builds a filter row for one integer person field: a label with the field title, a comparison
 * drop-down and one or two spin boxes. Control events keep _compare, _start and _end in step with
 * the widgets, and checkPerson tests a person's field value against them. appendDataToXElement
 * writes the field name, comparison index and both bounds as XML attributes, and TryUnpack reads
 * them back, resolves the field and rebuilds the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    internal partial class IntFieldFilter : ExpressionControl
    {
        /// <summary>Comparisons in the order of opCombo's items.</summary>
        enum compareTypes { EQ, NEQ, MORE, MOREEQ, LESS, LESSEQ, BEQ, BNE }

        int _start;
        int _end;
        int _compare; 
        CustomFieldDescriptor _descriptor;

        /// <summary>
        /// Order matters: setting SelectedIndex and startSpin.Value raises their change handlers,
        /// so the end box's visibility and minimum follow. start and end must lie in 0..1000000 and
        /// end must not be below start, or NumericUpDown throws when Value is set.
        /// </summary>
        void init(CustomFieldDescriptor descriptor, int compare, int start, int end)
        {
            InitializeComponent();

            _descriptor = descriptor;
            fieldDescriptionLabel.Text = descriptor.Title;

            _compare = compare;
            opCombo.SelectedIndex = _compare;

            _start = start;
            startSpin.Value = _start;

            _end = end;
            endSpin.Value = _end;

            // Subscribed only after the first value is set; from here _end follows the box,
            // including when onStartSpinChanged raises its minimum.
            endSpin.ValueChanged += (s, e) =>
                {
                    _end = (int)endSpin.Value;
                };
        }


        public IntFieldFilter(CustomFieldDescriptor descriptor)
        {
            // Defaults to equality against 0, with the end at the spin boxes' maximum.
            init(descriptor, 0, 0, 1000000);
        }

        public IntFieldFilter(CustomFieldDescriptor descriptor, int compare, int start, int end)
        {
            init(descriptor, compare, start, end);

        }

        internal override void AppendDescriptorIfActual(List<CustomFieldDescriptor> list)
        {
            list.Add(_descriptor);
        }

        override protected void appendDataToXElement(XElement root)
        {
            root.Add
            (
                new XAttribute("field", _descriptor.DBName),
                new XAttribute("compare", opCombo.SelectedIndex),
                new XAttribute("begin", startSpin.Value),
                new XAttribute("end", endSpin.Value)
            );
        }

        internal static bool TryUnpack(XElement data, out ExpressionControl filter)
        {
            // parse xml
            XAttribute fieldAttr = data.Attribute("field");
            XAttribute compareAttr = data.Attribute("compare");
            XAttribute begAttr = data.Attribute("begin");
            XAttribute endAttr = data.Attribute("end");

            int compare, begInt, endInt;
            // Rejects the element when any attribute is missing, a bound or the comparison is not
            // an integer, the field name is blank, or the comparison lies outside 0..7; for
            // example compare="8" fails.
            if (fieldAttr == null || compareAttr == null || begAttr == null || endAttr == null ||
                !Int32.TryParse(begAttr.Value, out begInt) || !Int32.TryParse(endAttr.Value, out endInt) ||
                String.IsNullOrWhiteSpace(fieldAttr.Value) ||
                !Int32.TryParse(compareAttr.Value, out compare) || compare > (int)compareTypes.BNE || compare < (int)compareTypes.EQ)
            {
                filter = null;
                return false;
            }

            // determine the field from QUADEDOR_PERSON
            CustomFieldDescriptor descriptor = CoreUtils.GetStdPersonFieldDescriptors().FirstOrDefault(d => d.DBType == FieldDBTypes.Integer && d.DBName == fieldAttr.Value);
            
            // Standard fields are searched first; the storage's custom fields are tried only when
            // no integer field of that name exists there.
            if (descriptor == null)
            {
                // try to determine from QUADEDOR_PERSON_CUSTOM_FIELDS
                descriptor = CoreSingleton.Get().Storage.CustomPersonFieldDescriptors.FirstOrDefault(
                    d => d.DBType == FieldDBTypes.Integer && d.DBName == fieldAttr.Value);

                if (descriptor == null) // descriptor is totaly messed up
                {
                    filter = null;
                    return false;
                }
            }

            filter = new IntFieldFilter(descriptor, compare, begInt, endInt);

            return true;
        }

        private void onStartSpinChanged(object sender, EventArgs e)
        {
            _start = (int)startSpin.Value;
            // Keeps end from falling below start; if the end box holds less, the control raises it
            // to the new minimum, and its handler copies that into _end.
            endSpin.Minimum = _start;
        }

        private void opComboChanged(object sender, EventArgs e)
        {
            _compare = opCombo.SelectedIndex;
            
            // Only the two range comparisons, indices 6 and 7, use an end bound.
            endSpin.Visible = _compare >= (int)compareTypes.BEQ;
        }

        protected override bool checkPerson(Person person)
        {
            PersonField field = person.Fields.Find(f => f.Descriptor.DBName == _descriptor.DBName);

            // A missing field or a non-integer value counts as 0, so with EQ and _start 0 such a
            // person matches.
            int value = (field != null) && (field.Value is int) ? (int)field.Value : 0;
            
            compareTypes typedCompare = (compareTypes)_compare;

            switch (typedCompare)
            {
                case compareTypes.EQ:
                    return value == _start;
                case compareTypes.NEQ:
                    return value != _start;
                 case compareTypes.MORE:
                    return value > _start;
                 case compareTypes.MOREEQ:
                    return value >= _start;
                 case compareTypes.LESS:
                    return value < _start;

                case compareTypes.LESSEQ:
                    return value <= _start;

                // Both bounds are inclusive and BNE is the exact complement: with _start 10 and
                // _end 20, BEQ matches 10 through 20, BNE matches 9 or 21.
                case compareTypes.BEQ:
                    return value >= _start && value <= _end;

                case compareTypes.BNE:
                    return value < _start || value > _end;
            }

            // Reached only when _compare is outside the eight comparisons, such as -1 with nothing
            // selected.
            return false;
        }
    }
}
