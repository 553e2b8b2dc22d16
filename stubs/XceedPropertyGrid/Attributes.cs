// Stand-in for the property-grid attributes of the Extended WPF Toolkit (Xceed.Wpf.Toolkit.PropertyGrid.Attributes):
// the choice-list source of a property (IItemsSource, ItemCollection, ItemsSourceAttribute) and its order (PropertyOrderAttribute).
// Only the members 040_EditorWpf calls; a property grid reads them through reflection.
using System;
using System.Collections.Generic;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    /// <summary>One choice of a list: the value stored in the property and the text shown for it.</summary>
    public class Item
    {
        public string DisplayName { get; set; }
        public object Value { get; set; }
    }

    /// <summary>The choices a property offers.</summary>
    public class ItemCollection : List<Item>
    {
        public void Add(object value)
        {
            Add(value, value == null ? string.Empty : value.ToString());
        }

        public void Add(object value, string displayName)
        {
            Add(new Item { Value = value, DisplayName = displayName });
        }
    }

    /// <summary>Gives the choices of a property marked with ItemsSourceAttribute.</summary>
    public interface IItemsSource
    {
        ItemCollection GetValues();
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ItemsSourceAttribute : Attribute
    {
        public Type Type { get; set; }

        public ItemsSourceAttribute(Type type)
        {
            if (type == null || !typeof(IItemsSource).IsAssignableFrom(type))
            {
                throw new ArgumentException("Type must implement the IItemsSource interface.", "type");
            }
            Type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class PropertyOrderAttribute : Attribute
    {
        public int Order { get; set; }

        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }
    }
}
