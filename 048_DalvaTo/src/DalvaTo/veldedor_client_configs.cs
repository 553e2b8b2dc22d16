/*
 * Declares managed layouts for the XML configuration calls, chiefly the input and output structs
 * that NET_DVR_STDXMLConfig takes by ref. Every buffer is an IntPtr with a separate size field.
 * The caller therefore allocates the request URL, body, condition and output memory in unmanaged
 * memory and fills in the sizes. After the call, the returned size fields say how much of the
 * output was written.
 */
using System;
using System.Data.SQLite;
using System.Runtime.InteropServices;
using static DalvaTo.DalvaTo;

namespace DalvaTo
{
    /// <summary>
    /// Same fields in the same order as NET_DVR_XML_CONFIG_INPUT, so both share one layout.
    /// NET_DVR_STDXMLConfig is declared with the INPUT type.
    /// </summary>
    internal struct NET_DVR_STDXML_CONFIG
    {
        internal uint dwSize;
        internal IntPtr lpRequestUrl;
        internal uint dwRequestUrlLen;
        internal IntPtr lpInBuffer;
        internal uint dwInBufferSize;
        internal uint dwRecvTimeOut;
        internal byte byForceEncrpt;
        internal byte byNumOfMultiPart;
        internal byte byFormat;
        internal byte byRes2;
        internal IntPtr lpConditionBuf;
        internal uint dwConditionSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 240)]
        internal byte[] Res;
    }

    /// <summary>
    /// Groups condition, input, XML and output buffers, each an IntPtr followed by its size, plus
    /// two size fields after them.
    /// </summary>
    internal struct NET_DVR_STD_CONFIG
    {
        internal IntPtr lpCondBuffer;
        internal uint dwCondSize;
        internal IntPtr lpInBuffer;
        internal uint dwInSize;
        internal IntPtr lpXmlBuffer;
        internal uint dwXmlSize;
        internal IntPtr lpOutBuffer;
        internal uint dwOutSize;
        internal uint dwReturnedXMLSize;
        internal uint dwStatusSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byRes;
    }

    /// <summary>
    /// lpRequestUrl points to dwRequestUrlLen bytes of request text, and lpInBuffer and
    /// lpConditionBuf follow the same pointer-plus-size rule. The 240-byte Res array must be
    /// allocated before the struct is marshaled.
    /// </summary>
    internal struct NET_DVR_XML_CONFIG_INPUT
    {
        internal uint dwSize;
        internal IntPtr lpRequestUrl;
        internal uint dwRequestUrlLen;
        internal IntPtr lpInBuffer;
        internal uint dwInBufferSize;
        internal uint dwRecvTimeOut;
        internal byte byForceEncrpt;
        internal byte byNumOfMultiPart;
        internal byte byFormat;
        internal byte byRes2;
        internal IntPtr lpConditionBuf;
        internal uint dwConditionSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 240)]
        internal byte[] Res;
    }

    /// <summary>
    /// Has no fixed arrays, so default(NET_DVR_XML_CONFIG_OUTPUT) marshals without any allocation.
    /// The caller sets the buffer pointers and sizes before the call. dwReturnedXMLSize comes back
    /// set to how many bytes of lpOutBuffer were filled.
    /// </summary>
    internal struct NET_DVR_XML_CONFIG_OUTPUT
    {
        internal uint dwSize;
        internal IntPtr lpOutBuffer;
        internal uint dwOutBufferSize;
        internal uint dwReturnedXMLSize;
        internal IntPtr lpStatusBuffer;
        internal uint dwStatusSize;
        internal IntPtr lpDataBuffer;
        internal uint dwDataBufferSize;
        internal IntPtr lpOutParam;
        internal uint dwOutParamSize;
    }
}
