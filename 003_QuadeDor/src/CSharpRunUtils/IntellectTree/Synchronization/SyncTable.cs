using System;
using System.Collections.Generic;
using System.Linq;

namespace CSharpRunUtils.IntellectTree.Synchronization
{
    /// <summary>
    /// Предоставляет таблицу параметров.
    /// </summary>
    /// <remarks>
    /// Пример использования:
    /// var syncTable = new SyncTable("Column1", "Column2");
    /// syncTable.AddRow(param1, param2);
    /// </remarks>
    internal class SyncTable
    {
        /// <summary>
        /// Список заголовков столбцов.
        /// </summary>
        private readonly string[] _columns;

        /// <summary>
        /// Список строк.
        /// </summary>
        private List<List<SyncParam>> _rows;

        /// <summary>
        /// Инициализация нового экземпляра класса SyncTable.
        /// </summary>
        /// <param name="columns">Заголовки столбцов.</param>
        public SyncTable(params string[] columns)
        {
            // The column list is copied so the caller's array cannot change the headers later.
            _columns = columns.ToArray();
            _rows = new List<List<SyncParam>>();
        }

        /// <summary>
        /// Добавляет строку в таблицу.
        /// </summary>
        /// <param name="values">Значения.</param>
        public void AddRow(params SyncParam[] values)
        {
            var record = new List<SyncParam>(_columns.Length);
            for (var i = 0; i < _columns.Length; i++)
            {
                // Short rows are padded with empty strings and extra values are dropped, so every
                // row has exactly as many cells as there are columns.
                if (i < values.Length)
                    record.Add(values[i]);
                else
                    record.Add(new SyncParam(string.Empty));
            }
            _rows.Add(record);
        }

        /// <summary>
        /// Возрвращает количество стоблцов таблицы.
        /// </summary>
        public int ColumnsCount
        {
            get { return _columns.Length; }
        }

        /// <summary>
        /// Возвращает заголовок столбца по указанному индексу.
        /// </summary>
        /// <param name="number">Указанный индекс.</param>
        /// <returns>Заголовок столбца по указанному индексу.</returns>
        public string GetColumnName(int number)
        {
            return _columns[number];
        }

        /// <summary>
        /// Возвращает количество строк таблицы.
        /// </summary>
        public int RowsCount
        {
            get { return _rows.Count; }
        }

        /// <summary>
        /// Возвращает строку по указанному индексу.
        /// </summary>
        /// <param name="index">Указанный индекс.</param>
        /// <returns>Строка по указанному индексу.</returns>
        public List<SyncParam> GetRecord(int index)
        {
            return _rows[index];
        }

        /// <summary>
        /// Определяет, равен ли текущий объект указанному.
        /// </summary>
        /// <param name="obj">Указанный объект. Должен быть типа SyncTable.</param>
        /// <returns>true, если объекты равны; иначе false.</returns>
        public override bool Equals(object obj)
        {
            var table = obj as SyncTable;
            if (table == null) return false;
            if (ReferenceEquals(this, table)) return true;
            // Column order matters, so the same columns in a different order count as unequal.
            if (!_columns.SequenceEqual(table._columns)) return false;
            if (_rows.Count != table._rows.Count) return false;
            if (_rows.Count == 0) return true;
            var rows1 = new List<List<SyncParam>>(_rows);
            var rows2 = new List<List<SyncParam>>(table._rows);
            // Rows are sorted on copies so that row order is ignored in comparison while the
            // stored order, which the "table.column.row" keys use, stays as it is.
            rows1.Sort(compare);
            rows2.Sort(compare);
            for (var i = 0; i < rows1.Count; i++)
            {
                if (!rows1[i].SequenceEqual(rows2[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Служит хэш-функцией для определенного типа, подходит для использования 
        /// в алгоритмах хэширования и таких структурах данных как хэш-таблица.
        /// </summary>
        /// <returns>Хэш-код текущего объекта.</returns>
        public override int GetHashCode()
        {
            // ToString is not overridden, so this hash does not follow the contents that Equals
            // compares.
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Функция сравнения для сортировки.
        /// </summary>
        /// <param name="list1">Первый список.</param>
        /// <param name="list2">Второй список.</param>
        /// <returns>Результат операции сравнения.</returns>
        private int compare(List<SyncParam> list1, List<SyncParam> list2)
        {
            var result = 0;
            // The loop stops at the first unequal cell and uses ordinary culture-aware string
            // comparison; rows always have the same length because AddRow pads them.
            for (var i = 0; i < list1.Count && result == 0; result = string.Compare(list1[i].ToString(), list2[i].ToString()), i++) { }
            return result;
        }
    }
}
