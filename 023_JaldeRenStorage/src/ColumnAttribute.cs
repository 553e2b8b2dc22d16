/*
 * Marks a property as a column under a non-null name; MemoryTable.Create keys its column map by
 * that name and rejects duplicates.
 */
using System;

namespace JaldeRen.Storage
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class ColumnAttribute : Attribute
    {
        public string Name { get; private set; }

        public ColumnAttribute(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            Name = name;
        }
    }
}
