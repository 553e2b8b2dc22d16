/*
 * Creates the child object that matches a message's SourceType, passing the same parameters and
 * sender to its constructor. An unrecognised type is logged as a warning and returns null, so
 * callers must check the result before using it.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
    public class BaseChildFactory
    {
        public BaseChild Create(DRAREREX.Misc.Msg parameters, MessageSenderWrapper messageSender)
        {
            // Matching is exact and case-sensitive, and MELSANIA_IO16 produces an IoxWinda.
            switch (parameters.SourceType)
            {
                case "MELSANIA_INPUT":
                {
                    return new Input(parameters, messageSender);
                }
                case "MELSANIA_READER":
                {
                    return new Reader(parameters, messageSender);
                }
                case "MELSANIA_IO16":
                {
                    return new IoxWinda(parameters, messageSender);
                }
                case "MELSANIA_OUTPUT":
                {
                    return new Output(parameters, messageSender);
                }
                default:
                {
                    Program.Log.WarnFormat("Unknown type: {0}", parameters.SourceType);
                    
                    return null;
                }
            }

        }
    }
}
