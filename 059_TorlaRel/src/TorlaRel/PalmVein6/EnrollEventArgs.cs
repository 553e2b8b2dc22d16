/*
 * Carries the outcome of a palm-vein enrollment to event handlers: a result code and an ordered
 * list of (quality, template) pairs. The single-template constructor wraps its pair in a
 * one-element list. The list constructor keeps the caller's list itself, so later changes to that
 * list show through here. Qualities and Templates build new lists on every read, in pair order,
 * while Quality(index) and Template(index) read one pair directly.
 */
using System;
using System.Collections.Generic;

namespace TorlaRel.PalmVein6
{
    /// <summary>
    /// 采集事件参数
    /// </summary>
    public class EnrollEventArgs : EventArgs
    {
        private int _res;
        /// <summary>
        /// Item1 is the quality and Item2 the template bytes; index i in Qualities, Templates,
        /// Quality and Template always refers to the same pair.
        /// </summary>
        private List<Tuple<int, byte[]>> _templs;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="res">结果代码</param>
        /// <param name="quality">质量</param>
        /// <param name="template">模板</param>
        public EnrollEventArgs(int res, int quality, byte[] template)
        {
            _res = res;
            _templs = new List<Tuple<int, byte[]>>();
            _templs.Add(new Tuple<int, byte[]>(quality, template));
        }
        
        public EnrollEventArgs(int res, List<Tuple<int, byte[]>> templates)
        {
            _res = res;
            // Stores the reference, not a copy; a null list makes Count and every reader below
            // throw NullReferenceException.
            _templs = templates;
        }

        /// <summary>
        /// 获取结果代码
        /// </summary>
        public int Result { get { return _res; } }

        public int Count { get { return _templs.Count; } }

        /// <summary>
        /// 获取质量
        /// </summary>
        public List<int> Qualities
        {
            get
            {
                List<int> res = new List<int>();
                foreach (var iter in _templs)
                {
                    res.Add(iter.Item1);
                }
                return res;
            }
        }

        /// <summary>
        /// 获取指纹模板
        /// </summary>
        public List<byte[]> Templates
        {
            get {
                List<byte[]> res = new List<byte[]>();
                foreach (var iter in _templs)
                {
                    res.Add(iter.Item2);
                }
                return res;
            }
        }

        /// <summary>
        /// 获取质量
        /// </summary>
        public int Quality(int index)
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list
            // indexer.
            return _templs[index].Item1;
        }

        /// <summary>
        /// 获取指纹模板
        /// </summary>
        public byte[] Template(int index)
        {
            return _templs[index].Item2;
        }
    }
}
