/*
 * Maps a message's SourceType to a Version39 child: input, reader, IO16 module or output. Any
 * other type logs a warning and returns null, so callers must check for null.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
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
			}
			Program.Log.WarnFormat("Unknown type: {0}", parameters.SourceType);
			return null;
		}
	}
}
