/*
 * Holds one panel's holiday list and its trouble, area, door, PGM and zone status lists. Each
 * field is tagged with an XML element name and an attribute name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuadeDor
{
	[XmlPanelInfo]
	public class PanelInfo
	{
		[PanelInfoField( "PanelHolidays", "Holidays" )]
		public PanelHolidays PanelHolidays;
		[PanelInfoField( "PanelTrouble", "Trouble" )]
		public List<ObjectStatus> PanelTrouble;
		[PanelInfoField( "AreaStatus", "Area" )]
		public List<ObjectStatus> AreaStatus;
		[PanelInfoField( "DoorStatus", "Door" )]
		public List<ObjectStatus> DoorStatus;
		[PanelInfoField( "PGMStatus", "PGM" )]
		public List<ObjectStatus> PGMStatus;
		[PanelInfoField( "ZoneStatus", "Zone" )]
		public List<ObjectStatus> ZoneStatus;
	}
}
