/*
 * Picks the child device class from the message's SourceType (input, reader, IO16 board or output)
 * and builds it from the message and sender. An unknown type is logged as a warning and returns
 * null, so callers must check for null.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version20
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
					Program.Log.WarnFormat("Unknown type: {0}", parameters.SourceType);
					return null;
			}
		}
	}
}
