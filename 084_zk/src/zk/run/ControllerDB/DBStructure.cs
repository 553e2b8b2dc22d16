/*
 * Builds a catalogue of tables from a reply packet, where each parameter group describes one
 * table, and looks up tables and columns by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace zk.run.ControllerDB
{
    class DBStructure
    {
        private DBStructure(IEnumerable<Table> tables)
        {
            _tables = new List<Table>(tables);
        }

        private readonly List<Table> _tables;

        /// <summary>
        /// All or nothing: a null packet or any group that fails to parse yields false and no
        /// result. Tables are stored in index order.
        /// </summary>
        internal static bool TryParse(ZKTransport.Packet packet, out DBStructure result)
        {
            result = null;
            if (packet == null) return false;

            var tables = new List<Table>();
            var data = packet.GetDataAsParamsList();
            foreach (var row in data)
            {
                Table table;
                if (!Table.TryParse(row, out table))
                    return false;
                tables.Add(table);
            }
            tables.Sort((t1, t2) => t1.Index.CompareTo(t2.Index));
            result = new DBStructure(tables);
            return true;
        }
        /// <summary>
        /// Returns null when either the table or the column is missing. With duplicate names, the
        /// first match in index order wins.
        /// </summary>
        internal Column GetColumn(string tableName, string columnName)
        {
            var table = _tables.FirstOrDefault(t => t.Name == tableName);
            return table == null ? null :  table.GetColumn(columnName);
        }

        internal Table GetTable(string tableName)
        {
            return _tables.FirstOrDefault(t => t.Name == tableName);
        }

        public override string ToString()
        {
            return string.Join(", ", _tables.Select(t => t.Name));
        }
    }
}
