/*
 * Presents a list of name, category and string value triples as read-only properties of one object
 * to TypeDescriptor-based consumers. CustomProperty holds one triple. CustomPropertyDescriptor
 * wraps a triple as a PropertyDescriptor that returns the stored value and ignores writes.
 * CustomType implements ICustomTypeDescriptor and hands out these descriptors instead of reflected
 * members. It sends every other query to the default TypeDescriptor behaviour.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace DebugForm
{
    class CustomProperty
    {
        internal string Name { get; private set; }
        internal string Category { get; private set; }
        internal string Value { get; private set; }

        /// <summary>
        /// The arguments come in the order value, name, category, which differs from the order of
        /// the properties.
        /// </summary>
        internal CustomProperty(string value, string name, string category)
        {
            Name = name;
            Category = category;
            Value = value;
        }
    }

    class CustomPropertyDescriptor : PropertyDescriptor
    {
        private CustomProperty _prop;

        internal CustomPropertyDescriptor(CustomProperty props)
            : base(props.Name, new Attribute[0])
        {
            _prop = props;
        }

        public override string Category { get { return _prop.Category; } }
        public override bool CanResetValue(object component) { return false; }
        public override System.Type ComponentType { get { throw new System.NotImplementedException(); } }
        /// <summary>
        /// The component argument is ignored, so every caller gets the same stored value.
        /// </summary>
        public override object GetValue(object component) { return _prop.Value; }
        public override bool IsReadOnly { get { return true; } }
        /// <summary>
        /// The type is taken from the runtime value. A null Value makes this throw
        /// NullReferenceException.
        /// </summary>
        public override System.Type PropertyType { get { return _prop.Value.GetType(); } }
        public override void ResetValue(object component) { }
        public override void SetValue(object component, object value) { }
        public override bool ShouldSerializeValue(object component) { return false; }
        public override object GetEditor(System.Type editorBaseType) { return null; }
    }
    
    class CustomType : ICustomTypeDescriptor
    {
        private List<PropertyDescriptor> _propList;

        internal CustomType(List<CustomProperty> propList)
        {
            // Descriptors are built once, here. ToList materializes them, so later changes to
            // propList are not seen. Cast is needed because a List of the derived type is not a
            // List<PropertyDescriptor>.
            _propList = propList.Select(p => new CustomPropertyDescriptor(p)).Cast<PropertyDescriptor>().ToList();
        }

        /// <summary>
        /// Passing true skips custom type descriptors; without it, TypeDescriptor would call back
        /// into this object and recurse.
        /// </summary>
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return null; }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        public PropertyDescriptor GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
        public object GetEditor(System.Type editorBaseType) { return null; }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }
        /// <summary>
        /// The attribute filter is ignored and every descriptor is returned.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) { return GetProperties(); }
        public PropertyDescriptorCollection GetProperties() { return new PropertyDescriptorCollection(_propList.ToArray()); }
    }
}
