using System;

namespace TorlaRel.PalmVein6
{
    /// <summary>
    /// 质量评分事件参数
    /// </summary>
    public class QualityEventArgs : EventArgs
    {
        /// <summary>
        /// Stored unchanged. No range check is made here.
        /// </summary>
        int _q;

        /// <summary>
        /// 初始化
        /// </summary>
        public QualityEventArgs(int quality)
        {
            _q = quality;
        }

        /// <summary>
        /// 获取当前图像质量评分
        /// </summary>
        public int Quality { get { return _q; } }
    }
}
