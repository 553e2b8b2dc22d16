/*
 * Index marker carrying a non-null name; as an IndexAttribute subtype it also satisfies
 * MemoryTable.CreateIndex's attribute check.
 */
using System;

namespace JaldeRen.Storage.Database
{
    public class DatabaseIndexAttribute : IndexAttribute
    {
        public string Name { get; private set; }

        public DatabaseIndexAttribute(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            Name = name;
        }
    }
}
