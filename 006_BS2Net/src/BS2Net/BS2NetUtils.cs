/*
 * Converts between managed values and the raw forms used in native structures. Strings are written
 * into fixed byte buffers in a chosen code page and read back from zero-terminated buffers in code
 * page 1252. DateTime values map to uint counts of seconds since 1970-01-01, the TimeZero set by
 * the static constructor. MarshalAs turns a byte array into a structure through a temporary
 * unmanaged buffer, and the template factories produce empty fixed-size slots for the array
 * constructors.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BS2Net
{
    public static partial class BS2NetUtils
    {
        static BS2NetUtils()
        {
            // The field initializer below runs first and is then replaced here, so TimeZero is
            // always 1970-01-01 with unspecified DateTimeKind.
            m_timeZero = new System.DateTime(1970, 1, 1);
        }
        public static DateTime TimeZero
        {
            get
            {
                return m_timeZero;
            }
        }
        public static unsafe void StringToUTF8CharArray(string source, sbyte* result, int resultLength)
        {
            CustomUnManagedCode(source, result, resultLength, Encoding.UTF8.CodePage);
        }
        public static unsafe void StringToCharArray(string source, byte* result, int resultLength)
        {
            CustomUnManagedCode(source, (sbyte*)result, resultLength, 1252);
        }
        public static unsafe void StringToCharArray(string source, sbyte* result, int resultLength)
        {
            CustomUnManagedCode(source, result, resultLength, 1252);
        }
        public static unsafe void CharArrayToString(byte* source, int sourceLength, out string result)
        {
            CharArrayToString((sbyte*)source, sourceLength, out result);
        }
        public static unsafe string CharArrayToString(sbyte* source, int sourceLength)
        {
            string result = null;
            CharArrayToString(source, sourceLength, out result);
            return result;
        }
        /// <summary>
        /// Rounds down to whole seconds: 1970-01-01 00:01:40.9 gives 100. Dates at or before
        /// TimeZero give 0, and values past the uint range give uint.MaxValue - 1.
        /// </summary>
        public static uint DateTimeToBS2TimeStamp(System.DateTime dateTime)
        {
            if (dateTime <= m_timeZero)
                return 0;

            double t = (dateTime - m_timeZero).TotalSeconds;

            if (t >= uint.MaxValue)
                return uint.MaxValue - 1;

            return (uint)t;
        }
        /// <summary>
        /// Any uint is accepted, since even the largest, about 136 years of seconds, stays inside
        /// DateTime's range.
        /// </summary>
        public static System.DateTime BS2TimeStampToDateTime(uint time)
        {
            return m_timeZero.AddSeconds(time);
        }
        /// <summary>
        /// Same mapping as DateTimeToBS2TimeStamp, except that an overflowing date gives
        /// uint.MaxValue itself.
        /// </summary>
        public static uint DateTimeToBS2DateTime(System.DateTime dateTime)
        {
            if (dateTime <= m_timeZero)
                return 0;

            double t = (dateTime - m_timeZero).TotalSeconds;

            if (t >= uint.MaxValue)
                return uint.MaxValue;

            return (uint)t;
        }
        public static System.DateTime BS2DateTimeToDateTime(uint time)
        {
            return m_timeZero.AddSeconds(time);
        }
        public static TResult MarshalAs<TResult>(byte[] src)
        {
            // Reads exactly the unmanaged size of TResult from the start of src and ignores any
            // extra bytes. A shorter src makes Marshal.Copy throw, and the finally block still
            // frees the buffer.
            int size = Marshal.SizeOf(typeof(TResult));
            IntPtr pointer = Marshal.AllocHGlobal(size);
            TResult result;

            try
            {
                Marshal.Copy(src, 0, pointer, size);
                result = (TResult)Marshal.PtrToStructure(pointer, typeof(TResult));
            }
            finally
            {
                Marshal.FreeHGlobal(pointer);
            }

            return result;
        }

        /// <summary>
        /// Encodes source in the code page into result, cut to resultLength - 1 bytes and
        /// zero-filled to its end, so the native side always finds a terminator.
        /// </summary>
        public static unsafe void CustomUnManagedCode(string source, sbyte* result, int resultLength, int codePage)
        {
            if (result == null)
                throw new ArgumentNullException("result");
            // Example: "abc" with resultLength 3 writes 'a', 'b', 0. A null source writes only
            // zeros, and a resultLength of 0 writes nothing.
            byte[] bytes = Encoding.GetEncoding(codePage).GetBytes(source ?? string.Empty);
            for (int i = 0; i < resultLength; ++i)
                result[i] = (sbyte)(i < resultLength - 1 && i < bytes.Length ? bytes[i] : 0);
        }
        /// <summary>
        /// Reads up to sourceLength bytes, stopping at the first zero, in code page 1252 as the
        /// StringToCharArray overloads write them.
        /// </summary>
        public static unsafe void CharArrayToString(sbyte* source, int sourceLength, out string result)
        {
            int length = 0;
            // Stops at the first zero or at sourceLength, so a buffer with no zero yields all
            // sourceLength bytes as text.
            while (length < sourceLength && source[length] != 0)
                ++length;
            byte[] bytes = new byte[length];
            Marshal.Copy(new IntPtr(source), bytes, 0, length);
            result = Encoding.GetEncoding(1252).GetString(bytes);
        }
        // Template slots: a face template of the size TemplateEx holds, a fingerprint template of
        // the size the person plug-in stores (384 bytes a half).
        public static BS2NetValueArray<byte> createFaceTemplate(int index)
        {
            // The index argument is ignored; the int parameter only lets these methods serve as
            // the Func<int, T> factory for the array constructors.
            return new BS2NetValueArray<byte>(552);
        }
        public static BS2NetTemplateEx createFaceTemplateEx(int index)
        {
            return new BS2NetTemplateEx();
        }
        public static BS2NetValueArray<byte> createFingerTemplate(int index)
        {
            return new BS2NetValueArray<byte>(384);
        }

        private static System.DateTime m_timeZero = new System.DateTime();
    }
}
