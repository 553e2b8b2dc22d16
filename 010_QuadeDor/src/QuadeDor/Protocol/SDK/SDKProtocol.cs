namespace QuadeDor.Protocol.SDK
{
    /// <summary>
    /// The SDK variant of the protocol. Check matches only MelnonexProto.SDK.
    /// </summary>
    internal class SDKProtocol : IMelnonexProtocol
    {
        public bool Check(MelnonexProto protocol) => (protocol == MelnonexProto.SDK);
        public IMelnonexRuntime CreateRuntime() => new SDKRuntime();
    }
}
