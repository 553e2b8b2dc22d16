/*
 * A fixed-length array of value types whose elements can be read and written through the indexer.
 * Constructors make an empty array, a zeroed array of a given length, or one filled from a
 * factory. Fill copies a managed array over the leading elements.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

namespace BS2Net
{
    public class BS2NetValueArray<T> : IEnumerable<T> where T : struct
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
            set
            {
                m_array[index] = value;
            }
        }
        public BS2NetValueArray()
        {
            m_array = new T[0];
        }
        public BS2NetValueArray(int length)
        {
            m_array = new T[length];
        }
        public BS2NetValueArray(int length, Func<int, T> func)
        {
            m_array = new T[length];

            // A null func fails with NullReferenceException on the first call, so only when length
            // is above zero.
            for (int i = 0; i < length; ++i)
                m_array[i] = func(i);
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
            // For example, the values 1 and 2 print as "[1 2]".
            if (m_array.Length != 0)
                builder.Remove(builder.Length - 1, 1);
            builder.Append("]");
            return builder.ToString();
        }
        public void Fill(T[] source)
        {
            if (source == null)
                throw new ArgumentNullException();

            // Copies from index 0, so a shorter source leaves the remaining elements unchanged. A
            // longer one throws IndexOutOfRangeException after the first Count elements have
            // already been written.
            for (int i = 0; i < source.Length; ++i)
                this[i] = source[i];
        }
    }
}
