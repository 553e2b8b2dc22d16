/*
 * Turns a parameter message into a device object by switching on its SourceType string and passing
 * the same message and sender to the chosen constructor. Types it does not match are logged as a
 * warning and give null, so callers must check the result before using it.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    using Engine.Run.Impl;
    using DRAREREX.Misc;
    using MelsaNia.MelsaNiaRun;
    using MelsaNia.MelsaNiaRun.Connections;
    using MelsaNia.MelsaNiaRun.Objects;
    using MelsaNia.MelsaNiaRun.Packets;
    using MelsaNia.MelsaNiaRun.UsersStorage;

    /// <summary>
    /// Fabric for creating objects.
    /// </summary>
    public class BaseChildFactory
    {
        /// <summary>
        /// Creates object with specified type.
        /// </summary>
        /// <param name="parameters">Parameters of KD. Should contain all necessary for objects.</param>
        /// <returns>Created child.</returns>
        public BaseChild Create(Msg parameters, MessageSenderWrapper messageSender)
        {
            // The match is an exact, case-sensitive string comparison, and a null SourceType falls
            // through to the default branch.
            switch (parameters.SourceType)
            {
                case "MELSANIA_INPUT":
                    var input = new Input(parameters, messageSender);
                    return input;
                case "MELSANIA_READER":
                    var reader = new Reader(parameters, messageSender);
                    return reader;
                case "MELSANIA_IO16":
                    var io16 = new IoxWinda(parameters, messageSender);
                    return io16;
                case "MELSANIA_OUTPUT":
                    var output = new Output(parameters, messageSender);
                    return output;
                // No exception is thrown here, and the warning names the unmatched type.
                default:
                    Program.Log.WarnFormat("Unknown type: {0}", parameters.SourceType);
                    return null;
            }
        }
    }
}
