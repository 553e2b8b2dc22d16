/*
 * Maps a message's SourceType string to the matching BaseChild subclass and passes the parameters
 * and sender through. Any other value, null included, is logged as a warning and returns null, so
 * callers must check the result.
 */
using DRAREREX.Misc;
using log4net;

namespace MelsaNia.MelsaNiaRun.Objects.Version19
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
