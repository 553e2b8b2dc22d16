/*
 * Marks a class as an index key type, which MemoryTable.CreateIndex requires.
 */
using System;

namespace JaldeRen.Storage
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class IndexAttribute : Attribute
    {
        public IndexAttribute()
        {
            
        }
    }
}
