/*
 * Base for one part of a multipart/form-data body. GetDataLength predicts the exact byte size of
 * the part and InjectData writes the part at an unmanaged pointer, so a caller can allocate one
 * buffer for all parts and then fill it. Each part holds the boundary line, a Content-Type header,
 * a Content-Length header, a blank line and the body.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace DalvaTo
{
    internal abstract class ISAPIContent
    {
        private static readonly byte[] MIME_COMMON_HEADER_RAW = Encoding.UTF8.GetBytes("\r\n--MIME_boundary\r\nContent-Type:");
        private static readonly byte[] MIME_LENGTH_HEADER_PART_RAW = Encoding.UTF8.GetBytes("\r\nContent-Length:");
        private static readonly byte[] MIME_PRE_MIME_DATA_PART_RAW = Encoding.UTF8.GetBytes("\r\n\r\n");

        protected readonly byte[] contentTypeBytes;

        protected abstract byte[] content { get; }

        protected ISAPIContent(string contentType)
        {
            this.contentTypeBytes = Encoding.UTF8.GetBytes(contentType);
        }

        internal int GetDataLength()
        {
            // The digit count of the body length gives the size of the Content-Length value, since
            // decimal digits are one UTF-8 byte each; for example a 250-byte JSON body gives 32 +
            // 16 + 17 + 3 + 4 + 250 = 322 bytes.
            return MIME_COMMON_HEADER_RAW.Length +
                contentTypeBytes.Length +
                MIME_LENGTH_HEADER_PART_RAW.Length +
                content.Length.ToString().Length +
                MIME_PRE_MIME_DATA_PART_RAW.Length +
                content.Length;
        }

        /// <summary>
        /// Advances the caller's pointer by exactly GetDataLength bytes, so successive parts are
        /// written back to back; the destination must have at least that much room.
        /// </summary>
        internal void InjectData(ref System.IntPtr destination)
        {            
            Marshal.Copy(MIME_COMMON_HEADER_RAW, 0, destination, MIME_COMMON_HEADER_RAW.Length);
            destination += MIME_COMMON_HEADER_RAW.Length;

            Marshal.Copy(contentTypeBytes, 0, destination, contentTypeBytes.Length);
            destination += contentTypeBytes.Length;

            Marshal.Copy(MIME_LENGTH_HEADER_PART_RAW, 0, destination, MIME_LENGTH_HEADER_PART_RAW.Length);
            destination += MIME_LENGTH_HEADER_PART_RAW.Length;

            byte[] contentLengthDigits = Encoding.UTF8.GetBytes(content.Length.ToString());
            Marshal.Copy(contentLengthDigits, 0, destination, contentLengthDigits.Length);
            destination += contentLengthDigits.Length;

            Marshal.Copy(MIME_PRE_MIME_DATA_PART_RAW, 0, destination, MIME_PRE_MIME_DATA_PART_RAW.Length);
            destination += MIME_PRE_MIME_DATA_PART_RAW.Length;

            Marshal.Copy(content, 0, destination, content.Length);
            destination += content.Length;
        }
    }
}
