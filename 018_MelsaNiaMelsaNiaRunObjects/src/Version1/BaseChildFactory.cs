/*
 * Maps a message's SourceType string onto the matching child object, giving it the message and the
 * sender wrapper.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
    public class BaseChildFactory
    {
        public BaseChild Create(Msg parameters, MessageSenderWrapper messageSender)
        {
            switch (parameters.SourceType)
            {
                case "MELSANIA_INPUT": return new Input(parameters, messageSender);
                case "MELSANIA_READER": return new Reader(parameters, messageSender);
                case "MELSANIA_IO16": return new IoxWinda(parameters, messageSender);
                // Any unrecognised type is logged as a warning and yields null, so callers must
                // check the result before using it.
                default:
                    {
                        Program.Log.WarnFormat("Unknown type: {0}", parameters.SourceType);
                        return null;
                    }
            }
        }
    }
}
