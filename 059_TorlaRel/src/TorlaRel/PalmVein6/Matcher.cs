/*
 * Opens an SDK library handle in the Matcher role and runs 1:N palm-vein identification against an
 * IdentifyCollection. The constructor opens the handle; Dispose or the finalizer closes it, and
 * IsInited gates every public call. Identify passes the collection's unmanaged template array to
 * SdkWrapper.identify, then turns each raw candidate into a public IdentifyCandidate whose user id
 * is looked up in the same collection. LastError keeps the status of the most recent SDK call, 0
 * meaning success.
 */
using System;
using System.Collections.Generic;

namespace TorlaRel.PalmVein6
{
    /// <summary>
    /// 比对类
    /// </summary>
    public class Matcher : IDisposable
    {
        /// <summary>
        /// 表示一个比对候选对象
        /// </summary>
        public struct IdentifyCandidate
        {
            /// <summary>
            /// Position of the matched template within the collection passed to Identify.
            /// </summary>
            public int index;
            public int user_id;
            /// <summary>
            /// SDK score multiplied by 100 and truncated toward zero.
            /// </summary>
            public int distance;
        }

        /// <summary>
        /// Library handle from pvsdk6_init_library; IntPtr.Zero after Uninit.
        /// </summary>
        IntPtr _hlib;

        /// <summary>
        /// 初始化
        /// </summary>
        public Matcher()
        {
            // A failed init does not throw; IsInited stays false and LastError holds the code, so
            // later calls throw ObjectDisposedException.
            Init();
        }

        ~Matcher()
        {
            Uninit();
        }

        public void Dispose()
        {
            Uninit();
        }

        /// <summary>
        /// 设置匹配等级
        /// </summary>
        /// <param name="level">匹配等级</param>
        /// <returns>是否成功</returns>
        public bool SetMatchingLevel(MatchingLevel level)
        {
            if (!IsInited)
                throw new ObjectDisposedException("Cannot access a disposed object");

            // The enum value is passed to the SDK as its int value.
            LastError = SdkWrapper.pvsdk6_set_matching_level(_hlib, (int)level);
            return LastError == 0;
        }

        /// <summary>
        /// 比对
        /// </summary>
        /// <param name="templ">待比对模板数据</param>
        /// <param name="collection">模板数据集合</param>
        /// <param name="max_candidate_size">允许的候选对象的最大数量</param>
        /// <returns>是否成功，如果返回false，则可取出错误代码</returns>
        public bool Identify(byte[] templ, IdentifyCollection collection, ref List<IdentifyCandidate> candidates, int max_candidate_size = 10)
        {
            if (!IsInited)
                throw new ObjectDisposedException("Cannot access a disposed object");

            if (collection == null)
                throw new ArgumentNullException("collection");

            // The wrapper passes the first array element by reference, so an empty collection has
            // no element to pass.
            if (collection.Count == 0)
                throw new ArgumentException("Empty identify collection", "collection");

            //需要比对的templ

            List<SdkWrapper.IdentifyCandidate> public_candidates = new List<SdkWrapper.IdentifyCandidate>();

            // The collection must stay alive until this call returns, since the array holds its
            // unmanaged pointers.
            LastError = SdkWrapper.identify(_hlib, templ, collection.ToArray(), ref public_candidates, max_candidate_size);

            bool success = LastError == 0;

            // Candidates are converted even if the call failed; results are appended to the
            // caller's list, which is not cleared first.
            foreach (var c in public_candidates)
            {
                IdentifyCandidate res = new IdentifyCandidate();
                res.index = c.index;
                // For example a score of 0.873 gives 87.3, which the cast truncates to 87.
                res.distance = (int)(c.score * 100);
                // c.index must fall within the collection, otherwise the map lookup throws
                // KeyNotFoundException.
                res.user_id = collection.UserAt(c.index);

                candidates.Add(res);
            }

            return success;
        }

        public string sdkdata_path { get; private set; }

        public int LastError { get; private set; }

        public bool IsInited { get; private set; }

        bool Init()
        {
            // The out parameter writes the handle straight into _hlib.
            LastError = SdkWrapper.pvsdk6_init_library(out this._hlib, this.sdkdata_path, SdkWrapper.Role.Matcher);
            IsInited = LastError == 0;
            return IsInited;
        }

        void Uninit()
        {
            // Guard makes Dispose and the finalizer safe to run more than once: only the first
            // call releases the handle.
            if (!IsInited)
                return;

            SdkWrapper.pvsdk6_uninit_library(this._hlib);
            this._hlib = IntPtr.Zero;
            IsInited = false;
        }
    }
}
