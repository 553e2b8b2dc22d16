/*
 * Shared display settings for grid properties, along with the conversion of those settings into
 * the attributes that the grid and PropertyOrderer read.
 */
using System;
using System.Collections.Generic;

namespace QuadeDor.GUI
{
    abstract class CustomPropertyBase
    {
        internal readonly string Name;
        internal readonly string Category;
        internal readonly bool IsReadonly;
        internal readonly bool IsPassword;
        /// <summary>
        /// Null means no explicit position. PropertyOrderer also ignores orders of zero or less.
        /// </summary>
        private readonly int? _order;

        internal CustomPropertyBase(string name, string category, bool isReadonly, bool isPassword, int? order = null)
        {
            Name = name;
            Category = category;
            IsReadonly = isReadonly;
            IsPassword = isPassword;
            _order = order;
        }

        /// <summary>
        /// Example: order 3 with isPassword true yields an order attribute and a password
        /// attribute; no order and no password yields an empty array.
        /// </summary>
        internal Attribute[] GetAttributes()
        {
            var result = new List<Attribute>();

            if (_order.HasValue)
                result.Add(new PropertyOrderAttribute(_order.Value));

            if (IsPassword)
                result.Add(new System.ComponentModel.PasswordPropertyTextAttribute(true));

            return result.ToArray();
        }
    }
}
