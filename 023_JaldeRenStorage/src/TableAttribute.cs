using System;

namespace JaldeRen.Storage
{
    /// <summary>
    /// Marks a record class that may be stored as a table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class TableAttribute : Attribute
    {
        public TableAttribute()
        {
            
        }
    }
}
