/*
 * Maps a message's SourceType string to the matching child object and passes the message and
 * sender to its constructor. An unknown type is logged as a warning and yields null, so callers
 * must check the result.
 */
using DRAREREX.Misc;
using DRAREREX.Services;
using MelsaNia.MelsaNiaRun;
using log4net;
using MelsaNia.MelsaNiaRun.Packets;
using System.Collections.Concurrent;
using DebugForm;
using MySql.Data.MySqlClient;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
    public class BaseChildFactory {
		public BaseChild Create(Msg parameters, MessageSenderWrapper messageSender) {
			switch (parameters.SourceType) {
				case "MELSANIA_INPUT":
					return new Input(parameters, messageSender);
				case "MELSANIA_READER":
					return new Reader(parameters, messageSender);
                case "MELSANIA_IO16":
                    // The IO16 type string is built as IoxWinda.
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
