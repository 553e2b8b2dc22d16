/*
 * Exposes a list of named, categorized string values as read-only properties to component-model
 * consumers such as a property grid. Each CustomProperty becomes a CustomPropertyDescriptor that
 * returns its value whatever component is passed in. CustomType reports these descriptors as its
 * only properties. It hands attributes, class name, converter, default event and default property,
 * and events to the default TypeDescriptor lookup for itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace QuadeDor
{
    internal class CustomProperty
    {
        internal string Name { get; private set; }

        internal string Category { get; private set; }

        internal string Value { get; private set; }

        internal CustomProperty(string value, string name, string category)
        {
            Name = name;
            Category = category;
            Value = value;
        }
    }

    internal class CustomPropertyDescriptor : PropertyDescriptor
    {
        private CustomProperty _prop;

        /// <summary>
        /// The descriptor carries no attributes; its name is the property name, and Category is
        /// taken from the property below.
        /// </summary>
        internal CustomPropertyDescriptor(CustomProperty props)
            : base(props.Name, new Attribute[0])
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
            // Throws for any caller that asks for the component type.
            get { throw new NotSupportedException(); }
        }

        public override object GetValue(object component)
        {
            return _prop.Value;
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override Type PropertyType
        {
            // Taken from the runtime type of the stored value, which is string for values built by
            // CustomProperty.
            get { return _prop.Value.GetType(); }
        }

        /// <summary>
        /// Reset and set do nothing, in line with IsReadOnly returning true and CanResetValue
        /// returning false.
        /// </summary>
        public override void ResetValue(object component) { }

        public override void SetValue(object component, object value) { }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }

    internal class CustomType : ICustomTypeDescriptor
    {
        private List<CustomPropertyDescriptor> _propList;

        internal CustomType(List<CustomProperty> propList)
        {
            _propList = propList.Select(p => new CustomPropertyDescriptor(p)).ToList();
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return null;
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// This object is reported as the owner of every descriptor.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored, so all descriptors are returned whatever attributes
            // are asked for.
            return GetProperties();
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // A new collection is built on each call from the descriptors created once in the
            // constructor.
            PropertyDescriptor[] props = _propList.ToArray();
            return new PropertyDescriptorCollection(props);
        }
    }
}
