/*
 * A multipart ISAPI part whose body is a caller-supplied byte array, sent as is under the given
 * content type.
 */
namespace DalvaTo
{
    internal class ISAPIBinaryContent : ISAPIContent
    {
        private readonly byte[] _content;

        internal ISAPIBinaryContent(string contentType, byte[] content) : base(contentType)
        {
            _content = content;
        }

        protected override byte[] content
        {
            get
            {
                return _content;
            }
        }
    }
}
