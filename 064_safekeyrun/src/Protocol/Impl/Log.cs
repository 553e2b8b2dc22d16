/*
 * Maps one event log record from XML attributes. Blocks, places and keys route the log by KeyPlace
 * and KeyId and choose their action by LogType.
 */
using System;
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
	public class Log : LogBase
	{
		#region Attrs
		[XmlAttribute("GID")]
		public int Guid { get; set; }
		[XmlAttribute("LOG_NUM")]
		public long LogNumber { get; set; }
		[XmlAttribute("BLOCK")]
		public int Block { get; set; }
		/// <summary>
		/// 0 makes a block handle the log itself instead of passing it on to its places.
		/// </summary>
		[XmlAttribute("KEYPLACE")]
		public int KeyPlace { get; set; }
		/// <summary>
		/// When blank, a place does not forward the log to any key.
		/// </summary>
		[XmlAttribute("KEY_ID")]
		public string KeyId { get; set; }
		[XmlAttribute("KEY_NAME")]
		public string KeyName { get; set; }
		[XmlAttribute("DATE_K")]
		public DateTime DateK { get; set; }
		/// <summary>
		/// Used as the event time of the messages sent for this log.
		/// </summary>
		[XmlAttribute("DATE_E")]
		public DateTime DateE { get; set; }
		[XmlAttribute("OWNER_ID")]
		public string OwnerId { get; set; }
		[XmlAttribute("NAME_PREFIX")]
		public string NamePrefix { get; set; }
		[XmlAttribute("FIRSTNAME")]
		public string FirstName { get; set; }
		[XmlAttribute("MIDNAME")]
		public string MidName { get; set; }
		[XmlAttribute("LASTNAME")]
		public string LastName { get; set; }
		[XmlAttribute("ACCESS_ID")]
		public string AccessId { get; set; }
		[XmlAttribute("ACCESS_NAME")]
		public string AccessName { get; set; }
		#endregion
	}

	public abstract class LogBase
	{
		#region Attrs
		/// <summary>
		/// Keys map KEYEVNT_0 and KEYEVNT_1 to access actions. Other objects send this value as the
		/// action name.
		/// </summary>
		[XmlAttribute("LOG_TYP")]
		public string LogType { get; set; }
		#endregion
	}
}
