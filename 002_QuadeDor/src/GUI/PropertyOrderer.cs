/*
 * Orders grid properties by the value of their PropertyOrderAttribute, putting ordered properties
 * first in ascending order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Упорядочивает свойства при отображении в инспекторе на основе значения атрибута <see cref="PropertyOrderAttribute"/>.
    /// </summary>
    public class PropertyOrderer : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
            object value, Attribute[] attributes)
        {
            var originalProps = TypeDescriptor.GetProperties(value, attributes);

            var list = new List<Tuple<string, int>>();

            foreach (PropertyDescriptor prop in originalProps)
            {
                var attr = prop.Attributes[typeof(PropertyOrderAttribute)] as PropertyOrderAttribute;
                // Properties without the attribute, or with an order of zero or less, stay out of
                // the explicit list.
                if (attr != null && attr.Order > 0)
                    list.Add(Tuple.Create(prop.Name, attr.Order));
            }

            // List.Sort is not stable, so properties with equal orders may come out in either
            // order.
            list.Sort((a, b) => a.Item2.CompareTo(b.Item2));

            // Named properties come first in the list's order, and the rest follow in the
            // collection's default sort. Example: A with order 2, B with order 1 and C without one
            // gives B, A, C.
            return originalProps.Sort(list.Select(p => p.Item1).ToArray());
        }
    }
}
