
namespace QuadeDor
{
	/// <summary>
	/// Attribute names the TSiteInfoXML record set, its Item element and SiteNo as key field.
	/// </summary>
	[XmlObjects("TSiteInfoXML", "Item", "SiteNo")]
	public class SiteInfo
	{
		[System.NonSerialized]
		public int SiteNo;			//VideoInfoXML.id
		public string SerialNo;		//serial_number
		public string ItemType;		//type_name_ver, e.g "IP-DOX-32P v4.01 (1Mb)"
		public string IPAddress;		//ip_address
		public int HTTPPort;			//http_port
		public int HTTPSPort;		//https_port
		public int WebPort;			//web_port
	}
}
