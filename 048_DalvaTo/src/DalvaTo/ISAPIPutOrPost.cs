/*
 * Sends one write request with a JSON body through the native SDK's standard XML config call and
 * reads the device's status reply. DoAction serializes the content with UTC dates and copies the
 * URL and body into unmanaged memory. It supplies 1 MB output and 1 KB status buffers and frees
 * all four on both paths. Success needs the SDK call to succeed and the reply to parse as a
 * ResponseStatus whose StatusCode is at most Status200.OK. On failure, userData holds the SDK
 * status text or the reply's ErrorMessage.
 */
using DalvaTo.ISAPIObjects;
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class ISAPIPutOrPost<T> : SDKAction where T : class
    {
        private static readonly int OUT_BUFFER_SIZE = 0x100000; // 1024 Kb
        private static readonly int STATUS_BUFFER_SIZE = 1024; // 1 Kb
        private readonly string _url;
        private readonly T _content;

        internal ISAPIPutOrPost(IActionInitiator initiator, string url, T content, string echo = "")
            : base(initiator, TransportAction.ISAPIPut, echo)
        {
            _url = url;
            _content = content;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            var jsonSerializerSettings = new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                Formatting = Formatting.Indented
            };
            string jsonString = JsonConvert.SerializeObject(_content, jsonSerializerSettings);
            if (string.IsNullOrWhiteSpace(jsonString))
                return false;

            NET_DVR_XML_CONFIG_INPUT inputData;
            MarshalUtils.GetSizedStruct(out inputData);
            inputData.lpRequestUrl = Marshal.StringToHGlobalAnsi(_url);
            inputData.dwRequestUrlLen = (uint)_url.Length;
            inputData.lpInBuffer = Marshal.StringToHGlobalAnsi(jsonString);
            inputData.dwInBufferSize = (uint)jsonString.Length;

            NET_DVR_XML_CONFIG_OUTPUT output;
            MarshalUtils.GetSizedStruct(out output);
            output.dwOutBufferSize = (uint)OUT_BUFFER_SIZE;
            output.lpOutBuffer = Marshal.AllocHGlobal(OUT_BUFFER_SIZE);
            output.dwStatusSize = (uint)STATUS_BUFFER_SIZE;
            output.lpStatusBuffer = Marshal.AllocHGlobal(STATUS_BUFFER_SIZE);

            if (!DalvaTo.NET_DVR_STDXMLConfig(userId, ref inputData, ref output))
            {
                Marshal.FreeHGlobal(inputData.lpRequestUrl);
                Marshal.FreeHGlobal(inputData.lpInBuffer);
                // Read before the status buffer is freed; this text is the only failure detail
                // returned when the SDK call fails.
                userData = Marshal.PtrToStringAnsi(output.lpStatusBuffer);
                Marshal.FreeHGlobal(output.lpOutBuffer);
                Marshal.FreeHGlobal(output.lpStatusBuffer);
                return false;
            }
            Marshal.FreeHGlobal(inputData.lpRequestUrl);
            Marshal.FreeHGlobal(inputData.lpInBuffer);
            Marshal.FreeHGlobal(output.lpStatusBuffer);
            string resultStr = Marshal.PtrToStringAnsi(output.lpOutBuffer, (int)output.dwReturnedXMLSize);
            Marshal.FreeHGlobal(output.lpOutBuffer);
            ResponseStatus result;
            try
            {
                result = JsonConvert.DeserializeObject<ResponseStatus>(resultStr);
            }
            catch (JsonException)
            {
                result = null;
            }

            if (result == null)
                userData = null;
            else if (result.StatusCode > Status200.OK)
                userData = result.ErrorMessage;
            // A reply that cannot be parsed gives false with userData null.
            return (result != null) && result.StatusCode <= Status200.OK;
        }
    }
}
