/*
 * Turns a message's SourceType into the matching child device object and passes the message and
 * sender on to it.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    public class BaseChildFactory
    {
        public BaseChild Create(Msg parameters, MessageSenderWrapper messageSender)
        {
            switch (parameters.SourceType)
            {
                case "MELSANIA_INPUT":
                    return new Input(parameters, messageSender);
                case "MELSANIA_READER":
                    return new Reader(parameters, messageSender);
                case "MELSANIA_IO16":
                    return new IoxWinda(parameters, messageSender);
                case "MELSANIA_OUTPUT":
                    return new Output(parameters, messageSender);
                // An unrecognized type is logged as a warning and returns null, so callers must
                // check the result before using it.
                default:
                    Program.Log.WarnFormat("Unknown type: {0}", parameters.SourceType);
                    return null;
            }
        }
    }
}
