/*
 * Reads a ROOT element holding OWNER entries, each with a STATE and KEY_ID. The inherited equality
 * ignores both.
 */
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
	[XmlRoot("ROOT", IsNullable = false)]
	public class OwnerKeys
	{
		#region Elems
		[XmlElement("OWNER")]
		public OwnerKey[] Owners { get; set; }
		#endregion
	}

	public class OwnerKey : OwnerInfoBase
	{
		#region Attrs
		[XmlAttribute("STATE")]
		public string State { get; set; }
		[XmlAttribute("KEY_ID")]
		public string KeyId { get; set; }
		#endregion
	}
}
