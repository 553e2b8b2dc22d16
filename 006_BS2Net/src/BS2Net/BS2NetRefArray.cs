/*
 * A fixed-length array of reference objects whose slots cannot be reassigned. Its constructors
 * leave it empty, fill every slot with a new T, or fill each slot from a factory, so no slot is
 * ever null. The indexer has only a getter, so callers change the objects, not the slots.
 * Enumeration and ToString walk the inner array.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

namespace BS2Net
{
    public class BS2NetRefArray<T> : IEnumerable<T> where T : class, new()
    {
        private T[] m_array;
        public int Count
        {
            get
            {
                return m_array.Length;
            }
        }
        public T this[int index]
        {
            get
            {
                return m_array[index];
            }
        }
        public BS2NetRefArray()
        {
            m_array = new T[0];
        }
        public BS2NetRefArray(int length)
        {
            // A negative length makes the array creation throw OverflowException before any T is
            // built.
            m_array = new T[length];

            for (int i = 0; i < length; ++i)
                m_array[i] = new T();
        }
        public BS2NetRefArray(int length, Func<int, T> func)
        {
            if (func == null)
                throw new ArgumentNullException("func");

            m_array = new T[length];

            for (int i = 0; i < length; ++i)
            {
                T t = func(i);

                // A null result from func stops construction with ArgumentNullException naming the
                // slot, as this[2] for the third element.
                if (t == null)
                    throw new ArgumentNullException(string.Format("this[{0}]", i));

                m_array[i] = t;
            }
        }
        public virtual IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)m_array).GetEnumerator();
        }
        public virtual IEnumerator IEnumerableGetEnumerator()
        {
            return m_array.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.IEnumerableGetEnumerator();
        }
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("[");
            foreach (T value in m_array)
            {
                builder.Append(value);
                builder.Append(" ");
            }
            // Removes the trailing space: three elements give "[a b c]", and none give "[]".
            if (m_array.Length != 0)
                builder.Remove(builder.Length - 1, 1);
            builder.Append("]");
            return builder.ToString();
        }
    }
}
