/*
 * Describes one table parsed from a set of name-value pairs. The first pair gives the table name
 * and a byte index, and each later pair defines a column. Columns are kept sorted by index and can
 * be found by name through the indexer or GetColumn, which do the same lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace zk.run.ControllerDB
{
    class Table
    {
        private Table(string name, byte index, IEnumerable<Column> columns)
        {
            Name = name;
            Index = index;
            _columns = new List<Column>(columns);
        }


        internal readonly string Name;
        internal readonly byte Index;

        private readonly List<Column> _columns;

        /// <summary>
        /// For example {"T": "5", "A": "i2", "B": "s1"} yields table T with index 5 and columns B
        /// (1) then A (2). An empty set, a blank name, an index that isn't a byte or any bad column
        /// gives false.
        /// </summary>
        internal static bool TryParse(Dictionary<string, string> columnRows, out Table result)
        {
            byte index;
            result = null;
            if (columnRows == null || columnRows.Count < 1 || string.IsNullOrWhiteSpace(columnRows.First().Key)
                || !byte.TryParse(columnRows.First().Value, out index)) return false;

            var columns = new List<Column>();
            foreach (var row in columnRows.Skip(1))
            {
                Column column;
                if (!Column.TryParse(row, out column))
                    return false;
                columns.Add(column);
            };
            columns.Sort((c1, c2) => c1.Index.CompareTo(c2.Index));
            result = new Table(columnRows.First().Key, index, columns);
            return true;
        }

        internal Column this[string columnName] => _columns.FirstOrDefault(c => c.Name == columnName);

        /// <summary>
        /// missedColumns lists the absent names separated by spaces. The result is true when none
        /// are missing, which includes the case of no names given.
        /// </summary>
        internal bool AreAllColumnsExists(out string missedColumns, params string[] columnNames)
        {
            missedColumns = string.Join(" ", columnNames.Where(n => !_columns.Exists(c => c.Name == n)));
            return string.IsNullOrWhiteSpace(missedColumns);
        }

        internal Column GetColumn(string columnName)
        {
            return _columns.FirstOrDefault(c => c.Name == columnName);
        }

        public override string ToString()
        {
            return string.Format("{0}. {1}: {2}", Index, Name, string.Join(", ", _columns.Select(t => t.Name)));
        }
    }
}
