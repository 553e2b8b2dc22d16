/*
 * Exception that carries a native SDK error code along with its message, so callers can branch on
 * the code instead of parsing text.
 */
using System;

namespace NetSDKCS
{
    /// <summary>
    /// 异常类【交互错误类异常】
    /// </summary>
    public class NETClientExcetion : Exception
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        public EM_ErrorCode ErrorCode
        {
            get;
            private set;
        }

        public NETClientExcetion(EM_ErrorCode errorCode, string message)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }
    };        // 异常类
}
