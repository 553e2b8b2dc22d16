/*
 * Marks an index-type property with the non-null name of the table column it copies;
 * MemoryTable.CreateIndex binds marked properties to that column.
 */
using System;

namespace JaldeRen.Storage
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class IndexingColumnAttribute : Attribute
    {
        public string Name { get; private set; }

        public IndexingColumnAttribute(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            Name = name;
        }
    }
}
