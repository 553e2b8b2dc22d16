namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    /// <summary>
    /// First payload byte of the panel commands that have no enum of their own. Nothing in the
    /// tree declared these values; they sit apart from AreaStateCommand and ZoneStateCommand.
    /// </summary>
    internal enum CommandCode : byte
    {
        SetOutput = 0x05,
        ResetOutput = 0x06,
        DoorUnlock = 0x11,
        SetTime = 0x20,
    }

    /// <summary>
    /// First payload byte of the status queries: which kind of entity the range covers.
    /// </summary>
    internal enum EntityType : byte
    {
        Zone = 0x40,
        Area = 0x41,
        Output = 0x42,
    }
}
