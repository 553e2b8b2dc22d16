namespace abc_2_run.Communication.Versions
{
    /// <summary>Controller versions with a version class of their own (_controller_version).</summary>
    internal enum AbcKnownVersion : byte
    {
        Version0x13 = 0x13,
        Version0xC3 = 0xC3,
        Version0xD3 = 0xD3
    }
}
