/*
 * Holds an outcome flag and a response body, with the body defaulting to an empty string.
 */
using System;

namespace QuadeDor.Run.Utils
{
    class Response
    {
        internal bool IsOkResponce { get; private set; }

        internal string ResponceBody { get; private set; }

        internal Response(bool result, String rb = "")
        {
            IsOkResponce = result;
            ResponceBody = rb;
        }
    }
}
