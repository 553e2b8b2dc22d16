namespace DRAREREX.QuadeDor.Protocol.Consts
{

    /// <summary>
    /// Event message kinds, numbered 0 to 5 by order.
    /// </summary>
    internal enum EventMessageCode : byte
    {
        Debug,
        Zone,
        Area,
        Output,
        User,
        Log,
    }

}
