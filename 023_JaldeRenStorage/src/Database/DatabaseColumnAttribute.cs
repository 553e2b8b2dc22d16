using System;

namespace JaldeRen.Storage.Database
{
    /// <summary>
    /// Length feeds the column SQL type; TypeConverter holds the optional converter type passed in.
    /// </summary>
    public class DatabaseColumnAttribute : ColumnAttribute
    {
        public int Length { get; private set; }

        public Type TypeConverter { get; private set; }

        public DatabaseColumnAttribute(string name, int length = 0, Type typeConverter = null) : base(name)
        {
            Length = length;
            TypeConverter = typeConverter;
        }
    }
}
