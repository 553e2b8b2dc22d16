/*
 * Holds palm-vein templates in unmanaged memory so they can be handed to the SDK's 1:N search as
 * one array, and records which user each template belongs to. Add copies the bytes into a fresh
 * HGlobal block and uses the template's position as the key for its user id, so a candidate index
 * returned by the search maps back through UserAt. Clear frees every block. Dispose also sets the
 * list to null, after which Add, Count, UserAt and ToArray throw ObjectDisposedException; Clear
 * then returns without doing anything. The finalizer calls Clear as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace TorlaRel.PalmVein6
{
    /// <summary>
    /// 比对模板数据集合
    /// </summary>
    /// <remarks>
    /// 多线程操作此集合是不安全的，请务必注意
    /// </remarks>
    public class IdentifyCollection : IDisposable
    {
        private List<SdkWrapper.TemplateData> _templs;
        /// <summary>
        /// Maps a template's position (0-based order of Add) to its user id; several positions may
        /// share one user id, so one user can own many templates.
        /// </summary>
        private Dictionary<int, int> _map;

        public IdentifyCollection()
        {
            _templs = new List<SdkWrapper.TemplateData>();
            _map = new Dictionary<int, int>();
        }

        ~IdentifyCollection()
        {
            Clear();
        }

        /// <summary>
        /// 清空数据集
        /// </summary>
        public void Clear()
        {
            if (_templs == null)
                return;

            for (int i = 0; i < _templs.Count; i++)
            {
                // Each block was allocated by Add with AllocHGlobal, so it must be released here
                // with FreeHGlobal.
                Marshal.FreeHGlobal(_templs[i].data);
            }
            _templs.Clear();
            _map.Clear();
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="user_id">用户ID</param>
        /// <param name="templ">模板数据</param>
        public void Add(int user_id, byte[] templ)
        {
            if (_templs == null)
                throw new ObjectDisposedException("Cannot access a disposed object");

            SdkWrapper.TemplateData td = new SdkWrapper.TemplateData();
            td.size = templ.Count();
            td.data = Marshal.AllocHGlobal(templ.Count());
            Marshal.Copy(templ, 0, td.data, templ.Count());

            // The key is read before the list grows, so it equals the new item's index; with three
            // items already stored, the fourth template gets key 3.
            _map[_templs.Count] = user_id;
            _templs.Add(td);
        }

        /// <summary>
        /// 获取数据项数量
        /// </summary>
        public int Count
        {
            get
            {
                if (_templs == null)
                    throw new ObjectDisposedException("Cannot access a disposed object");

                return _templs.Count;
            }
        }

        /// <summary>
        /// 获取指定索引的比对数据对应的用户ID
        /// </summary>
        public int UserAt(int index)
        {
            if (_templs == null)
                throw new ObjectDisposedException("Cannot access a disposed object");

            return _map[index];
        }

        /// <summary>
        /// The returned structs are copies, but their data pointers still point into memory this
        /// collection owns, so it must not be cleared or disposed while the array is in use.
        /// </summary>
        internal SdkWrapper.TemplateData[] ToArray()
        {
            if (_templs == null)
                throw new ObjectDisposedException("Cannot access a disposed object");

            return _templs.ToArray();
        }

        public void Dispose()
        {
            Clear();
            _templs = null;
        }
    }
}
