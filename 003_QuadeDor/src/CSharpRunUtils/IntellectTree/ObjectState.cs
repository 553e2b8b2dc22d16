using System;
using System.Collections.Generic;
using System.Linq;

namespace CSharpRunUtils.IntellectTree
{
    /// <summary>
    /// Предоставляет возможности для установки состояния объекта(ObjectState).
    /// </summary>
    internal class ObjectState
    {

        /// <summary>
        /// All members lock on this set, so one instance can be read and changed from several
        /// threads.
        /// </summary>
        private readonly HashSet<string> _states;

        /// <summary>
        ///  Инициализирует новый экземпляр класса ObjectState.
        /// </summary>
        /// <param name="args">Строки, задающие состоние объекта.</param>
        public ObjectState(params string[] args)
        {
            // Duplicate strings in args collapse into one entry; a null args array makes the
            // HashSet constructor throw.
            _states = new HashSet<string>(args);
        }

        /// <summary>
        /// Возвращает значение, указывающее, пусто ли состояние объекта.
        /// </summary>
        internal bool IsEmpty
        {
            get
            {
                lock (_states) return _states.Count == 0;
            }
        }

        /// <summary>
        /// Возвращает количество элементов, содержащихся в состоянии объекта.
        /// </summary>
        internal int Count
        {
            get
            {
                lock (_states) return _states.Count;
            }
        }

        /// <summary>
        /// Добавляет элементы состояния объекта.
        /// </summary>
        /// <param name="state">Элементы состояния объекта.</param>
        public void Add(params string[] state)
        {
            lock (_states)
            {
                foreach (var s in state) _states.Add(s);
            }
        }

        /// <summary>
        /// Удаляет элементы состояния объекта.
        /// </summary>
        /// <param name="states">Элементы состояния объекта.</param>
        public void Remove(params string[] states)
        {
            lock (_states)
            {
                foreach (var s in states) _states.Remove(s);
            }
        }

        /// <summary>
        /// Проверяет вхождение состояния объекта.
        /// </summary>
        /// <param name="state">Проверяемое состояние объекта.</param>
        /// <returns>true если состояние объекта входит в состояние,
        /// иначе false.</returns>
        public bool Contains(string state)
        {
            lock (_states) return _states.Contains(state);
        }

        /// <summary>
        /// Определяет, равен ли заданный объект текущему объекту.
        /// </summary>
        /// <param name="obj">Объект, который требуется сравнить с текущим объектом.</param>
        /// <returns>true, если заданный объект равен текущему объекту; в противном случае — false.</returns>
        public override bool Equals(object obj)
        {
            // The other set is read through a snapshot taken under its own lock, then compared
            // under this instance's lock.
            var states = obj as ObjectState;
            if (states == null) return false;
            if (ReferenceEquals(this, states)) return true;
            var other = states.ToArray();
            lock (_states)
            {
                // Equality ignores order and duplicates, so states built as ("A","B") and
                // ("B","A","A") are equal.
                return _states.SetEquals(other);
            }
        }

        /// <summary>
        /// Выполняет необходимое преобразование состояния объекта в массив строк.
        /// </summary>
        /// <returns>Массив строк, сформированный на основе состояния объекта.</returns>
        public string[] ToArray()
        {
            // The array is a snapshot taken under the lock, so callers can enumerate it while
            // other threads change the state.
            lock (_states) return _states.ToArray();
        }

        /// <summary>
        /// Выполняет выполняет необходимое строковое представление состояния объекта.
        /// </summary>
        /// <returns>Строка, представляющая состояния объекта.</returns>
        public override string ToString()
        {
            // An empty state gives an empty string; element order follows the hash set and is not
            // stable.
            return string.Join(" | ", ToArray());
        }

        /// <summary>
        /// Создает дубликат состояния объекта.
        /// </summary>
        /// <returns>Новый объект типа ObjectState, который является дубликатом состояния объекта.</returns>
        public ObjectState Clone()
        {
            // The copy gets its own set, so changes to the clone never reach this instance.
            lock (_states) return new ObjectState(_states.ToArray());
        }

        /// <summary>
        /// Служит хэш-функцией для определенного типа, подходит для использования 
        /// в алгоритмах хэширования и таких структурах данных как хэш-таблица.
        /// </summary>
        /// <returns>Хэш-код текущего объекта.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the set contents, combined independently of order, so two
            // states that are equal under Equals hash the same.
            lock (_states)
            {
                int hash = 0;
                foreach (var s in _states) hash ^= s == null ? 0 : s.GetHashCode();
                return hash;
            }
        }
    }
}
