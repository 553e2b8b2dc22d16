/*
 * Runs one read request through the native SDK's standard XML config call and turns the reply text
 * into a T with Json.NET. DoAction copies the URL into unmanaged memory and gives the SDK a fixed
 * 1 MB output buffer. It frees both buffers on the success and failure paths, and succeeds only if
 * the SDK call succeeds and the reply deserializes.
 */
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class ISAPIGet<T> : SDKAction where T : class
    {
        private static readonly int OUT_BUFFER_SIZE = 0x100000; // 1024 Kb
        private readonly string _url;

        internal ISAPIGet(IActionInitiator initiator, string url, string echo = "")
            : base(initiator, TransportAction.ISAPIGet, echo)
        {
            _url = url;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            NET_DVR_XML_CONFIG_INPUT inputData;
            MarshalUtils.GetSizedStruct(out inputData);
            inputData.lpRequestUrl = Marshal.StringToHGlobalAnsi(_url);
            inputData.dwRequestUrlLen = (uint)_url.Length;

            NET_DVR_XML_CONFIG_OUTPUT output;
            MarshalUtils.GetSizedStruct(out output);
            output.dwOutBufferSize = (uint)OUT_BUFFER_SIZE;
            output.lpOutBuffer = Marshal.AllocHGlobal(OUT_BUFFER_SIZE);

            if (!DalvaTo.NET_DVR_STDXMLConfig(userId, ref inputData, ref output))
            {
                Marshal.FreeHGlobal(inputData.lpRequestUrl);
                Marshal.FreeHGlobal(output.lpOutBuffer);
                return false;
            }
            Marshal.FreeHGlobal(inputData.lpRequestUrl);
            // Reads exactly the dwReturnedXMLSize characters the SDK reports, so any older bytes
            // after the reply in the buffer are ignored.
            string resultStr = Marshal.PtrToStringAnsi(output.lpOutBuffer, (int)output.dwReturnedXMLSize);
            Marshal.FreeHGlobal(output.lpOutBuffer);
            var jsonSerializerSettings = new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            };
            try
            {
                // Dates in the reply are converted to local time. Text that throws a JsonException
                // returns false and leaves userData null.
                userData = JsonConvert.DeserializeObject<T>(resultStr, jsonSerializerSettings);
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }
}
