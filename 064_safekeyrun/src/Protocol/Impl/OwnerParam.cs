/*
 * Reads an OWNER_PARAMETER element that carries only an owner id.
 */
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
	[XmlRoot("OWNER_PARAMETER", IsNullable = false)]
	public class OwnerParam : OwnerIdBase
	{
		public OwnerParam()
		{
		}
	}
}
