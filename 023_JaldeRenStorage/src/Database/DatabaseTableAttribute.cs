/*
 * Table marker carrying a non-null table name; as a TableAttribute subtype it also passes
 * MemoryDatabase.CreateTable's attribute check.
 */
using System;

namespace JaldeRen.Storage.Database
{
    public class DatabaseTableAttribute : TableAttribute
    {
        public string Name { get; private set; }

        public DatabaseTableAttribute(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            Name = name;
        }
    }
}
