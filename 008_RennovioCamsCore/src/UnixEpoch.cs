/*
 * Converts a DateTime to whole milliseconds since the Unix epoch, treating Unspecified kinds as
 * local time.
 */
using System;

namespace Rennovio.Cams.Core
{
	public class UnixEpoch
	{
		public static long GetUnixEpoch(System.DateTime dateTime)
		{
			var unixTime = (dateTime.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc));
			return (long) (unixTime.TotalSeconds * 1000);
		}
	}
}
