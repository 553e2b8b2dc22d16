/*
 * A thin wrapper over List<T> that refuses null elements arriving through Add, the indexer setter
 * or the enumerable constructor. It prints its contents as a bracketed, space-separated list.
 * Count, indexing and enumeration pass straight through to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace BS2Net
{
    public class BS2NetList<T> : IEnumerable<T>
    {
        protected List<T> m_list;

        public int Count
        {
            get { return m_list.Count; }
        }

        public T this[int index]
        {
            get
            {
                return m_list[index];
            }
            set
            {
                // For non-nullable value types T this test is always false, so the check guards
                // only reference and nullable types.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                m_list[index] = value;
            }
        }

        public BS2NetList()
        {
            m_list = new List<T>();
        }

        public BS2NetList(int count)
        {
            // The count is only a capacity hint: new BS2NetList<int>(10) still has Count 0, and
            // indexing it throws.
            m_list = new List<T>(count);
        }

        public BS2NetList(IEnumerable<T> source)
        {
            m_list = new List<T>();
            foreach (T value in source)
            {
                this.Add(value);
            }
        }

        public void Add(T value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_list.Add(value);
        }

        public void AddRange(BS2NetList<T> values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            foreach (T value in values)
            {
                // Elements go straight into m_list without the null check that Add performs.
                m_list.Add(value);
            }
        }

        public void Remove(int index)
        {
            // Removes by position, not by value; an out-of-range index throws
            // ArgumentOutOfRangeException from List<T>.
            m_list.RemoveAt(index);
        }

        public virtual IEnumerator<T> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        public virtual IEnumerator IEnumerableGetEnumerator()
        {
            // The non-generic IEnumerable path calls this virtual method, so a subclass override
            // changes what non-generic enumeration sees.
            return m_list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return IEnumerableGetEnumerator();
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            // For elements 1, 2 and 3 the loop writes "[1 2 3 ", then the trailing space is cut to
            // give "[1 2 3]"; an empty list skips the cut and gives "[]".
            for (int i = 0; i < m_list.Count; i++)
            {
                sb.Append(m_list[i]);
                sb.Append(" ");
            }
            if (m_list.Count > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("]");

            return sb.ToString();
        }
    };
}
