/*
 * Holds an unchecked pair of target URI and HTTP method name, with the method defaulting to "GET".
 */
using System;

namespace QuadeDor.Run.Utils
{
    class Request
    {
        private readonly Uri _uri;
        private readonly string _method;

        internal Uri GetUri { get { return _uri; } }
        internal string GetMethod { get { return _method; } }

        internal Request(Uri uri, string method = "GET")
        {
            _uri = uri;
            _method = method;
        }
    }
}
