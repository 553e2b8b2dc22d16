/*
 * Grid descriptor for a read-only CustomProperty: it returns the stored string, cannot be reset or
 * edited, and has no custom editor.
 */
using System;
using System.ComponentModel;

namespace QuadeDor.GUI
{
    class CustomPropertyDescriptor : PropertyDescriptor
    {
        private CustomProperty _prop;

        internal CustomPropertyDescriptor(CustomProperty props) :
            base(props.Name, props.GetAttributes())
        {
            _prop = props;
        }

        public override string Category
        {
            get { return _prop.Category; }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return typeof(CustomType); }
        }

        public override object GetValue(object component)
        {
            return _prop.Value;
        }

        public override bool IsReadOnly
        {
            // Always read-only, whatever the IsReadonly flag on the property says.
            get { return true; }
        }

        public override Type PropertyType
        {
            // Uses the runtime type of the value, so the string must not be null.
            get { return _prop.Value.GetType(); }
        }

        public override void ResetValue(object component)
        {
        }

        /// <summary>
        /// Ignored because the property is read-only; the stored value never changes.
        /// </summary>
        public override void SetValue(object component, object value)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override object GetEditor(Type editorBaseType)
        {
            // Null means no UI type editor, so unlike editable properties no star is painted.
            return null;
        }
    }
}
