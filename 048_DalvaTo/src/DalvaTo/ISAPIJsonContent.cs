/*
 * A multipart ISAPI part holding an object that is serialized once, at construction, to indented
 * JSON with unspecified time zone handling, then encoded as UTF-8 under the application/json
 * content type.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace DalvaTo
{
    internal class ISAPIJsonContent : ISAPIContent
    {
        private readonly byte[] _content;

        internal ISAPIJsonContent(object content) : base("application/json")
        {
            string json = JsonConvert.SerializeObject(content, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified });
            if (string.IsNullOrEmpty(json))
                throw new InvalidOperationException("bad input json");
            _content = Encoding.UTF8.GetBytes(json);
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
