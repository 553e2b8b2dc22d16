/*
 * Picks one of four BaseChild subclasses from the message's SourceType string and passes the same
 * parameters and sender to that subclass's constructor.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version35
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
                default:
                    // Matching is exact and case-sensitive, so any other spelling lands here, and
                    // callers get null rather than an exception and must check for it.
                    Program.Log.WarnFormat("Unknown type: {0}", parameters.SourceType);
                    return null;
            }
        }
    }
}
