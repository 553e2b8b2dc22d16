using System;

namespace Ralnotix.Communication
{
    /// <summary>
    /// The panel refused a request: its reply code (BCK, N04..N27 or any other than the expected
    /// one), with the code's text from the resources when there is one.
    /// </summary>
    internal class RalnotixException : Exception
    {
        internal string Code { get; private set; }

        internal RalnotixException(string code)
            : base(describe(code))
        {
            Code = code;
        }

        private static string describe(string code)
        {
            // "BCK" may carry further characters naming the error; its text is that of "BCK".
            var key = code != null && code.StartsWith(Protocol.ResultCode.BCK) ? Protocol.ResultCode.BCK : code;
            var text = run.Properties.Resources.ResourceManager.GetString("ResultCode_" + key, run.Properties.Resources.Culture);
            return text == null ? code : string.Format("{0}: {1}", code, text);
        }
    }
}
