using System;

namespace QuadeDor.Protocol.CGI
{
    /// <summary>
    /// The HTTP CGI variant of the protocol (RequestBuilder builds its URIs). Its runtime is not in the part, so
    /// a controller set to it reports that and stays disconnected.
    /// </summary>
    internal class CGIProtocol : IMelnonexProtocol
    {
        public bool Check(MelnonexProto protocol) => (protocol == MelnonexProto.CGI);
        public IMelnonexRuntime CreateRuntime() => throw new NotSupportedException("The CGI protocol runtime is not available");
    }
}
