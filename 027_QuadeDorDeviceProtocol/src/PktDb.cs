using System.Collections.Generic;

namespace QuadeDor.DeviceProtocol
{
    /// <summary>An object kept in the controller's database.</summary>
    interface IDateBaseObject<T> { }

    /// <summary>A packet that changes a table of the controller's database.</summary>
    abstract class PktDb
    {
        internal readonly int Table;
        internal readonly IReadOnlyList<object> Values;

        protected PktDb(int table, object[] values)
        {
            Table = table;
            Values = values;
        }
    }

    /// <summary>Inserts a row of the given values into the table.</summary>
    class PktDbInsert : PktDb
    {
        internal PktDbInsert(int table, params object[] values) : base(table, values) { }
    }

    /// <summary>A controller access point and the core access point it stands for.</summary>
    class SphinxAp
    {
        internal string CoreId;
        internal uint ApId;
    }
}
