namespace DRAREREX.QuadeDor.Protocol.Consts
{

    /// <summary>
    /// Event message kinds, numbered 0 to 10 by order.
    /// </summary>
    internal enum EventMessageCode : byte
    {
        Debug,
        Zone,
        Area,
        Output,
        User,
        Log,
        DateTime,
        Network,
        X10Output,
        CommandOutput,
        TestUserRequest,
    }

}
