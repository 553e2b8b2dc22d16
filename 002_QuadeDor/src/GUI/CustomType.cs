/*
 * Object that a PropertyGrid inspects in place of a real class. It exposes a fixed list of
 * descriptors, built from either read-only CustomProperty items or editable CustomEditableProperty
 * items. It gives the grid PropertyOrderer as its converter, so the properties appear in their
 * configured order. Most other members defer to TypeDescriptor's defaults for this instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace QuadeDor.GUI
{
    class CustomType : ICustomTypeDescriptor
    {
        /// <summary>
        /// Built once in the constructor, so later changes to the source sequence are not seen.
        /// </summary>
        private List<PropertyDescriptor> _propList;

        /// <summary>
        /// The item type of the sequence picks the overload and, with it, the descriptor kind:
        /// read-only here, editable in the next constructor.
        /// </summary>
        internal CustomType(IEnumerable<CustomProperty> propList)
        {
            _propList =
                propList.Select(p => new CustomPropertyDescriptor(p)).Cast<PropertyDescriptor>().ToList();
        }

        internal CustomType(IEnumerable<CustomEditableProperty> propList)
        {
            _propList =
                propList.Select(p => new CustomEditablePropertyDescriptor(p)).Cast<PropertyDescriptor>().ToList();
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

        /// <summary>
        /// PropertyOrderer sorts the descriptors returned by GetProperties by their order
        /// attribute.
        /// </summary>
        public TypeConverter GetConverter()
        {
            return new PropertyOrderer();
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(System.Type editorBaseType)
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
        /// The descriptors take their values from the wrapped properties rather than from this
        /// object, so returning this is enough.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// The attribute filter is ignored, and every descriptor is returned.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        /// <summary>
        /// Each call returns a new collection over the same descriptor objects.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            return new PropertyDescriptorCollection(_propList.ToArray());
        }
    }
}
