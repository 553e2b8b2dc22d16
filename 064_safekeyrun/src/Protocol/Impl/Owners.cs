/*
 * Reads an OWNERS list of basic owner records. DEL_STAT is read, but the inherited equality
 * ignores it.
 */
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
	[XmlRoot("OWNERS", IsNullable = false)]
	public class Owners
	{
		#region Elems
		[XmlElement("OWNER")]
		public OwnerInfo[] Items { get; set; }
		#endregion
	}

	public class OwnerInfo : OwnerInfoBase
	{
		#region Attrs
		[XmlAttribute("DEL_STAT")]
		public string DelState { get; set; }
		#endregion
	}
}
