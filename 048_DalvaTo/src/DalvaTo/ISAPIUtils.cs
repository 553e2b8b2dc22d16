/*
 * Sends JSON requests to a device URL through NET_DVR_STDXMLConfig and parses the JSON reply into
 * an ISAPIObjects.ResponseStatus. ProcessMultiContent assembles a multipart body from ISAPIContent
 * parts in one unmanaged buffer, while ProcessSingle sends a single serialized object as the whole
 * body. Both free the URL, input, output and status buffers on both outcomes of the SDK call and
 * return null when that call fails.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace DalvaTo
{
    internal static class ISAPIUtils
    {
        private static readonly byte[] MAIN_MIME_COUPLE_RAW = Encoding.UTF8.GetBytes("Content-Type:multipart/form-data;boundary=MIME_boundary");
        private static readonly byte[] MAIN_MIME_FINIAL_RAW = Encoding.UTF8.GetBytes("\r\n--MIME_boundary--");

        private static readonly int OUT_BUFFER_SIZE = 1024;
        private static readonly int STATUS_BUFFER_SIZE = 1024;

        internal static global::DalvaTo.ISAPIObjects.ResponseStatus ProcessMultiContent(int userId, string url, List<ISAPIContent> contents)
        {
            // An empty list is rejected before any unmanaged memory is allocated.
            if (contents.Count < 1)
                throw new ArgumentException("empty ISAPI content");

            NET_DVR_XML_CONFIG_INPUT inputConfig;
            MarshalUtils.GetSizedStruct(out inputConfig);
            inputConfig.lpRequestUrl = Marshal.StringToHGlobalAnsi(url);
            inputConfig.dwRequestUrlLen = (uint)url.Length;

            // The buffer size is the sum of the part sizes plus the opening header and closing
            // boundary, which is exactly what the writes below consume; for example one 322-byte
            // part gives 322 + 55 + 19 = 396 bytes.
            int inBufferSize = contents.Sum(c => c.GetDataLength()) + MAIN_MIME_COUPLE_RAW.Length + MAIN_MIME_FINIAL_RAW.Length;
            inputConfig.lpInBuffer = Marshal.AllocHGlobal(inBufferSize);
            inputConfig.dwInBufferSize = (uint)inBufferSize;

            IntPtr injectionPoiner = inputConfig.lpInBuffer;
            // No line break follows the opening header, because each part starts with its own CRLF
            // before the boundary.
            Marshal.Copy(MAIN_MIME_COUPLE_RAW, 0, injectionPoiner, MAIN_MIME_COUPLE_RAW.Length);
            injectionPoiner += MAIN_MIME_COUPLE_RAW.Length;
            // InjectData moves the pointer past each part, so the parts land back to back and the
            // closing boundary lands right after the last one.
            foreach (ISAPIContent content in contents)
                content.InjectData(ref injectionPoiner);
            Marshal.Copy(MAIN_MIME_FINIAL_RAW, 0, injectionPoiner, MAIN_MIME_FINIAL_RAW.Length);

            NET_DVR_XML_CONFIG_OUTPUT outputConfig;
            MarshalUtils.GetSizedStruct(out outputConfig);
            outputConfig.dwOutBufferSize = (uint)OUT_BUFFER_SIZE;
            outputConfig.lpOutBuffer = Marshal.AllocHGlobal(OUT_BUFFER_SIZE);
            outputConfig.dwStatusSize = (uint)STATUS_BUFFER_SIZE;
            outputConfig.lpStatusBuffer = Marshal.AllocHGlobal(STATUS_BUFFER_SIZE);

            if (!DalvaTo.NET_DVR_STDXMLConfig(userId, ref inputConfig, ref outputConfig))
            {
                Marshal.FreeHGlobal(inputConfig.lpRequestUrl);
                Marshal.FreeHGlobal(inputConfig.lpInBuffer);
                string statusBufferDump = Marshal.PtrToStringAnsi(outputConfig.lpStatusBuffer);
                Marshal.FreeHGlobal(outputConfig.lpOutBuffer);
                Marshal.FreeHGlobal(outputConfig.lpStatusBuffer);
                return null;
            }

            Marshal.FreeHGlobal(inputConfig.lpRequestUrl);
            Marshal.FreeHGlobal(inputConfig.lpInBuffer);
            Marshal.FreeHGlobal(outputConfig.lpStatusBuffer);
            // Only dwReturnedXMLSize characters of the reply buffer are read, so the reply need
            // not be null terminated.
            string output = Marshal.PtrToStringAnsi(outputConfig.lpOutBuffer, (int)outputConfig.dwReturnedXMLSize);
            Marshal.FreeHGlobal(outputConfig.lpOutBuffer);
            // Unlike ProcessSingle, a deserialization error here is not caught and reaches the
            // caller.
            return JsonConvert.DeserializeObject<global::DalvaTo.ISAPIObjects.ResponseStatus>(output);
        }

        internal static global::DalvaTo.ISAPIObjects.ResponseStatus ProcessSingle<T>(int userId, string url, T content) where T : class
        {
            // Null properties are left out of this request JSON, which ISAPIJsonContent parts do
            // not do.
            var contentString = JsonConvert.SerializeObject(content, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified, NullValueHandling = NullValueHandling.Ignore });

            if (string.IsNullOrWhiteSpace(contentString))
                throw new ArgumentException("bad ISAPI Json content");

            NET_DVR_XML_CONFIG_INPUT inputConfig;
            MarshalUtils.GetSizedStruct(out inputConfig);
            inputConfig.lpRequestUrl = Marshal.StringToHGlobalAnsi(url);
            inputConfig.dwRequestUrlLen = (uint)url.Length;
            inputConfig.lpInBuffer = Marshal.StringToHGlobalAnsi(contentString);
            // The body is passed as a null-terminated ANSI copy of the JSON, with its character
            // count as the input size.
            inputConfig.dwInBufferSize = (uint)contentString.Length;

            NET_DVR_XML_CONFIG_OUTPUT outputConfig;
            MarshalUtils.GetSizedStruct(out outputConfig);
            outputConfig.dwOutBufferSize = (uint)OUT_BUFFER_SIZE;
            outputConfig.lpOutBuffer = Marshal.AllocHGlobal(OUT_BUFFER_SIZE);
            outputConfig.dwStatusSize = (uint)STATUS_BUFFER_SIZE;
            outputConfig.lpStatusBuffer = Marshal.AllocHGlobal(STATUS_BUFFER_SIZE);

            if (!DalvaTo.NET_DVR_STDXMLConfig(userId, ref inputConfig, ref outputConfig))
            {
                Marshal.FreeHGlobal(inputConfig.lpRequestUrl);
                Marshal.FreeHGlobal(inputConfig.lpInBuffer);
                string statusBufferDump = Marshal.PtrToStringAnsi(outputConfig.lpStatusBuffer);
                Marshal.FreeHGlobal(outputConfig.lpOutBuffer);
                Marshal.FreeHGlobal(outputConfig.lpStatusBuffer);
                return null;
            }

            Marshal.FreeHGlobal(inputConfig.lpRequestUrl);
            Marshal.FreeHGlobal(inputConfig.lpInBuffer);
            Marshal.FreeHGlobal(outputConfig.lpStatusBuffer);
            string output = Marshal.PtrToStringAnsi(outputConfig.lpOutBuffer, (int)outputConfig.dwReturnedXMLSize);
            Marshal.FreeHGlobal(outputConfig.lpOutBuffer);

            global::DalvaTo.ISAPIObjects.ResponseStatus responseStatus = null;
            try
            {
                // A reply that is not valid JSON for ResponseStatus is traced, and the method then
                // returns null, as it does for a failed SDK call.
                responseStatus = JsonConvert.DeserializeObject<global::DalvaTo.ISAPIObjects.ResponseStatus>(output);
            }
            catch (Exception)
            {
                Trace.WriteLine(string.Format("dorderix rsp >>> dump 1: size: {0}", outputConfig.dwReturnedXMLSize));
                Trace.WriteLine(output);
                // The hex dump of the first five characters is written only when more than five
                // came back; a 6-character reply is dumped but a 5-character one is not.
                if (outputConfig.dwReturnedXMLSize > 5)
                    Trace.WriteLine(string.Format("dorderix rsp dump 2: '{0:X2}' '{1:X2}' '{2:X2}' '{3:X2}' '{4:X2}'", (byte)output[0], (byte)output[1], (byte)output[2], (byte)output[3], (byte)output[4] ));
            }

            return responseStatus;
        }
    }
}
