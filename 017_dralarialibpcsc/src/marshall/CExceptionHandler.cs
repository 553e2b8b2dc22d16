/*
 * Wraps a native error code in an exception that keeps a Win32Exception and overrides Message. The
 * code-and-message constructor formats the base text as the hex code plus the message, so code 5
 * gives "0x5, ...". The code-only constructor takes Message from the Win32Exception.
 */
using System.ComponentModel;

namespace dralaria.lib.pcsc.marshall
{
    public class CExceptionHandler : Exception
    {
        public Win32Exception Win32Ex { get; private set; }

        public override string Message { get; }

        public CExceptionHandler(string message, int errorCode)
            : base(string.Format("0x{0}, {1}", errorCode.ToString("X"), message))
        {
            Win32Ex = new Win32Exception(errorCode);
            Message = message;
        }

        public CExceptionHandler(int errorCode)
        {
            Win32Ex = new Win32Exception(errorCode);
            Message = Win32Ex.Message;
        }

        public CExceptionHandler(string message, string errorDescr)
            : base(string.Format("{0}, {1}", errorDescr, message))
        {
            Win32Ex = new Win32Exception(message);
            Message = message;
        }
    }
}
