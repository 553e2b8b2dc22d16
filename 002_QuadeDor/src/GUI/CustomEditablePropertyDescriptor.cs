/*
 * Presents one CustomEditableProperty to the property grid and reads from and writes to the
 * underlying person field. Custom properties expose their CustomUIEditorValue wrapper, so the grid
 * shows the wrapper's ToString and opens the dropdown editor.
 */
using System;
using System.ComponentModel;

namespace QuadeDor.GUI
{
    internal class CustomEditablePropertyDescriptor : PropertyDescriptor
    {
        private CustomEditableProperty _prop;

        internal CustomEditablePropertyDescriptor(CustomEditableProperty props) :
            base(props.Field.Descriptor.Title, props.GetAttributes())
        {
            _prop = props;
        }

        internal bool ValueChanged { get { return _prop.Field.Changed; } }

        public override TypeConverter Converter
        {
            get { return _prop.Converter ?? base.Converter; }
        }

        public override string Category
        {
            get { return _prop.Category; }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override Type ComponentType
        {
            get { return typeof(CustomType); }
        }

        public override object GetValue(object component)
        {
            // Custom properties return the wrapper rather than the raw value, so the editor from
            // GetEditor receives the wrapper.
            return _prop.IsCustom ? _prop.Value : _prop.Field.Value;
        }

        public override bool IsReadOnly
        {
            get { return _prop.IsReadonly; }
        }

        public override Type PropertyType
        {
            // Uses the runtime type, so for a non-custom property the field value must not be
            // null.
            get { return _prop.IsCustom ? _prop.Value.GetType() : _prop.Field.Value.GetType(); }
        }

        public override void ResetValue(object component)
        {
            _prop.Field.Reset();
        }

        public override void SetValue(object component, object value)
        {
            // Writes always go to the field, even for custom properties, because the wrapper edits
            // the field itself.
            _prop.Field.Value = value;
        }

        public override bool ShouldSerializeValue(object component)
        {
            // False keeps the grid from marking values as modified; a changed value is shown by
            // the star that DefaultUIEditor paints instead.
            return false;
        }

        public override object GetEditor(Type editorBaseType)
        {
            // A new editor is built on each call from the field's current changed and valid state,
            // so the star reflects the state at that moment.
            return _prop.IsCustom ? new CustomUIEditor(_prop.Field.Changed, _prop.IsRequired, _prop.Field.Valid) :
                new DefaultUIEditor(_prop.Field.Changed, _prop.IsRequired, _prop.Field.Valid);
        }
    }
}
