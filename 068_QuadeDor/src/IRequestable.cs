/*
 * Declares an item that supplies endpoint-and-bytes requests and an optional set request, plus a
 * repeat interval and an enabled flag.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace QuadeDor
{
  internal interface IRequestable
  {
    TimeSpan RepeatInterval { get; }
    bool RequestEnabled { get; }

    Tuple<IPEndPoint, List<byte>> GetRequest();

    bool TryGetSetRequest(out Tuple<IPEndPoint, List<byte>> request);
  }
}
