/*
 * Maps a child's SourceType string to the matching child class; any unmatched type, including null
 * or a differently cased name, is logged as a warning and yields null, so callers must check the
 * result.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects.Version35;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    //фабричный метод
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
                    Program.Log.WarnFormat("Unknown type: {0}", parameters.SourceType);
                    return null;
            }
        }
    }
}
