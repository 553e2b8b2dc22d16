/*
 * Reads an OWNERS list with extended owner details. The inherited equality ignores DEL_STAT.
 */
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
	[XmlRoot("OWNERS", IsNullable = false)]
	public class OwnersExt
	{
		[XmlElement("OWNER")]
		public OwnerInfoExt[] Infos { get; set; }
	}

	public class OwnerInfoExt : OwnerInfoExtBase
	{
		[XmlAttribute("DEL_STAT")]
		public string DelState { get; set; }
	}
}
