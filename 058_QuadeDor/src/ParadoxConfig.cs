/*
 * Holds configuration read from a panel (areas, zones, devices, input and PGM counts) and turns it
 * into delete, create and update messages for the objects already known under a root id.
 * GetUpdateMsgs chains four generators in a fixed order: inputs, PGMs, areas with their zones,
 * then devices with their doors. Each generator first yields deletes for known objects that are
 * absent from the read config, then creates or updates for the read ones. Ids are the root id plus
 * dotted numbers, and zones, inputs and devices link to one another through these ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Xml.Serialization;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
	class ParadoxConfig
	{
		internal int PGMCount { get; private set; }
		internal int InputsCount { get; private set; }
		internal List<AreaInfo> Areas { get; private set; }
		internal List<ZoneInfo> Zones { get; private set; }
		internal List<DeviceInfo> Devices { get; private set; }
		internal int Serial { get; private set; }

		internal ParadoxConfig( int evoSerial, int inputsCount, int pgmCount )
		{
			Serial = evoSerial;
			Areas = new List<AreaInfo>();
			Zones = new List<ZoneInfo>();
			Devices = new List<DeviceInfo>();
			// The panel is stored as a device with the default Number 0. Because of this, an
			// existing Device numbered 0 is never deleted, the device loop skips it, and zones on
			// it link to panel inputs instead of to a device.
			Devices.Add( new DeviceInfo { Serial = evoSerial } );  // panel, number == 0
			InputsCount = inputsCount;
			PGMCount = pgmCount;
		}

		internal IEnumerable<Msg> GetUpdateMsgs( string rootId, IEnumerable<ParadoxTreeBase> existing )
		{
			var tasks = new Func<string, IEnumerable<ParadoxTreeBase>, IEnumerable<Msg>>[] {
				getInputsUpdateMessages,
				getPGMsUpdateMessages,
				getAreasUpdateMessages,
				getDevicesUpdateMessages,
			};

			IEnumerable<Msg> messages = Enumerable.Empty<Msg>();
			// Each generator is called here, but its sequence runs only when the result is
			// enumerated. Output order is inputs, PGMs, areas with zones, then devices with doors.
			tasks.ToList().ForEach( t => messages = messages.Concat( t( rootId, existing ) ) );

			return messages;
		}

		/// <summary>
		/// Deletes known inputs numbered 0 or above InputsCount, then emits a create for every
		/// number 1..InputsCount, whether it exists or not. With root "R" and InputsCount 3, the
		/// ids are "R.1".."R.3", and an existing input 5 is deleted.
		/// </summary>
		private IEnumerable<Msg> getInputsUpdateMessages( string rootId, IEnumerable<ParadoxTreeBase> existing )
		{
			// To delete
			var deleteInputs = existing.OfType<Input>().Where( i => i.Number > InputsCount || i.Number == 0 ) // input #0 is not allowed
				.Select( i => CoreMessageHelper.GetDeleteObjectMessage( i.CoreType, i.CoreId ) );

			// To add
			var createInputs = Enumerable.Range( 1, InputsCount ).Select( i => {
				string inputId = "{0}.{1}".FormatWith( rootId,  i );

				var param = new Dictionary<string, object> {
					{ "number", i }, { "name", "Input #{0} ({1})".FormatWith( i, inputId ) }
				};
				// A zone is wired to this input when its device is the panel (Number 0) and its
				// DeviceInput equals i. The first such zone wins, and the link id is
				// root.area.zone, e.g. "R.2.7".
				var zone = Zones.FirstOrDefault( z => z.DeviceRef != null && z.DeviceRef.Number == 0 && z.DeviceInput == i );
				if( zone != null ) {
					param.Add( "link_type", "PARADOX_ZONE" );
					param.Add( "link_id", "{0}.{1}.{2}".FormatWith( rootId, zone.AreaRef.Number, zone.Number ) );
				}

				return CoreMessageHelper.GetCreateObjectMessage( "PARADOX_INPUT", inputId, rootId, param );
			} );

			return deleteInputs.Concat( createInputs );
		}

		/// <summary>
		/// Same scheme as inputs, for PGMs 1..PGMCount and without zone links.
		/// </summary>
		private IEnumerable<Msg> getPGMsUpdateMessages( string rootId, IEnumerable<ParadoxTreeBase> existing )
		{
			// To delete
			var deletePGMs = existing.OfType<PGM>().Where( i => i.Number > PGMCount || i.Number == 0 ) // pgm #0 is not allowed
				.Select( i => CoreMessageHelper.GetDeleteObjectMessage( i.CoreType, i.CoreId ) );

			// To add
			var createPGMs = Enumerable.Range( 1, PGMCount )
				.Select( i => new { number = i, pgm = "{0}.{1}".FormatWith( rootId,  i ) } )
				.Select( e => CoreMessageHelper.GetCreateObjectMessage( "PARADOX_PGM", e.pgm, rootId, new Dictionary<string, object> {
					{ "number", e.number }, { "name", "PGM #{0} ({1})".FormatWith( e.number, e.pgm ) }
				} ) );

			return deletePGMs.Concat( createPGMs );
		}

		/// <summary>
		/// Deletes known areas whose number was not read. For each read area it then creates the
		/// area or updates only its name, followed by that area's zone messages.
		/// </summary>
		private IEnumerable<Msg> getAreasUpdateMessages( string rootId, IEnumerable<ParadoxTreeBase> existing )
		{
			// To delete
			var deleteAreas = from area in existing.OfType<Area>()
				where !Areas.Any( a => a.Number == area.Number )
				select CoreMessageHelper.GetDeleteObjectMessage( area.CoreType, area.CoreId );

			foreach( var message in deleteAreas ) {
				yield return message;
			}

			foreach( AreaInfo area in Areas ) {
				// To update
				Area existedArea = existing.OfType<Area>().FirstOrDefault( a => a.DrarerexParams.GetParamAsByte( "number" ) == area.Number );
				// Only a new area gets an id built here. For an existing area it stays empty, and
				// its zones use the existing CoreId as parent.
				string areaId = ( existedArea == null ) ? "{0}.{1}".FormatWith( rootId, area.Number ) : string.Empty;

				// To add
				if ( existedArea == null ) {
					yield return CoreMessageHelper.GetCreateObjectMessage( "PARADOX_AREA", areaId, rootId, new Dictionary<string, object> {
						{ "number", area.Number }, { "name", "{0} ({1})".FormatWith( area.Name, areaId ) }
					} );
				}
				else {
					yield return CoreMessageHelper.GetUpdateObjectMessage( "PARADOX_AREA", existedArea.CoreId, new Dictionary<string, object> {
						{ "name", "{0} ({1})".FormatWith( area.Name, existedArea.CoreId ) }
					} );
				}

				// Filling zones
				foreach( Msg message in getZonesUpdateMessages( rootId, area, existedArea, areaId ) ) {
					yield return message;
				}
			}
		}

		/// <summary>
		/// ToDictionary throws if two existing devices share a number.
		/// </summary>
		private IEnumerable<Msg> getDevicesUpdateMessages( string rootId, IEnumerable<ParadoxTreeBase> existing )
		{
			// Devices from intellect corresponding to what we have read from evolution panel
			var intellectDevices = existing.OfType<Device>().ToDictionary( d => d.Number );

			// To delete
			var deleteDevices = from device in intellectDevices.Values
				where !Devices.Any( d => d.Number == device.Number )
				select CoreMessageHelper.GetDeleteObjectMessage( device.CoreType, device.CoreId );

			foreach( var message in deleteDevices ) {
				yield return message;
			}

			// Exept 'Evolution panel' - it is not a usual device
			foreach( DeviceInfo device in Devices.Where( d => d.Number != 0 ) ) {
				// To create or update
				var msgParams = new Dictionary<string, object> {
					{ "number", device.Number }, { "serial", "{0:X8}".FormatWith( device.Serial ) },
					{ "name", "{0} ({1:X8})".FormatWith( getDevStrType( device.Serial ), device.Serial ) }
				};
				// Matched by reference, so the zone's DeviceRef must be this very DeviceInfo
				// instance; the first match is used.
				ZoneInfo zone = Zones.FirstOrDefault( z => z.DeviceRef == device );
				if( zone != null ) {
					msgParams.Add( "link_type", "PARADOX_ZONE" );
					msgParams.Add( "link_id", "{0}.{1}.{2}".FormatWith( rootId, zone.AreaRef.Number, zone.Number ) );
				}

				Device existed;
				// Stays empty for an existing device, whose door step uses existed.CoreId instead;
				// existed is null on the create branch.
				string deviceId = string.Empty;
				if( !intellectDevices.TryGetValue( device.Number, out existed ) ) {
					deviceId = "{0}.{1}".FormatWith( rootId, device.Number );
					yield return CoreMessageHelper.GetCreateObjectMessage( "PARADOX_DEV", deviceId, rootId, msgParams );
				}
				else {
					yield return CoreMessageHelper.GetUpdateObjectMessage( "PARADOX_DEV", existed.CoreId, msgParams );
				}

				// Filling doors
				foreach( Msg message in getUpdateDoorMessages( device, existed, deviceId ) ) {
					yield return message;
				}
			}
		}

		/// <summary>
		/// Takes the zones whose AreaRef is this AreaInfo instance from the config-level Zones
		/// list, not from AreaInfo.Zones.
		/// </summary>
		private IEnumerable<Msg> getZonesUpdateMessages( string rootId, AreaInfo area, Area existedArea, string areaId )
		{
			// Filling zones
			var readedAreaZones = Zones.FindAll( z => z.AreaRef == area ).ToList();

			// To update
			string parentId = ( existedArea != null ) ? existedArea.CoreId : areaId;

			if( existedArea != null ) {
				// To delete
				var deleteZones = existedArea.FindAllChildren<Zone>( false )
					.Where( c => !readedAreaZones.Any( z => z.Number == c.Number ) )
					.Select( c => CoreMessageHelper.GetDeleteObjectMessage( c.CoreType, c.CoreId ) );

				foreach( var message in deleteZones ) {
					yield return message;
				}
			}

			// Every read zone gets a create message, even when a zone with that number already
			// exists under the area.
			foreach( ZoneInfo zone in readedAreaZones ) {
				string id = "{0}.{1}".FormatWith( parentId, zone.Number );

				var param = new Dictionary<string, object> {
					{ "_marker", "para_zone_cmn" }, { "number", zone.Number }, { "name", "{0} ({1})".FormatWith( zone.Name, id ) }
				};
				// A zone on the panel links to the input id root.input, e.g. DeviceInput 3 gives
				// "R.3". A zone on another device links to root.deviceNumber, and a zone with no
				// device gets no link.
				if ( zone.DeviceRef != null ) {
					if ( zone.DeviceRef.Number == 0 ) {
						param.Add( "link_type", "PARADOX_INPUT" );
						param.Add( "link_id", "{0}.{1}".FormatWith( rootId, zone.DeviceInput ) );
					}
					else {
						param.Add( "link_type", "PARADOX_DEV" );
						param.Add( "link_id", "{0}.{1}".FormatWith( rootId, zone.DeviceRef.Number ) );
					}
				}

				yield return CoreMessageHelper.GetCreateObjectMessage( "PARADOX_ZONE", id, parentId, param );
			}
		}

		/// <summary>
		/// Yields nothing for a device without a door. For a new device the door is created as
		/// deviceId.doorNumber. For an existing device, child doors with another number are
		/// deleted, and the matching door is updated or created under its CoreId.
		/// </summary>
		private IEnumerable<Msg> getUpdateDoorMessages( DeviceInfo deviceInfo, Device existedDevice, string deviceId )
		{
			if (deviceInfo == null || deviceInfo.DoorRef == null)
				yield break;

			bool isNewDoor;
			string ownerId;
			string doorName;

			if( existedDevice == null ) {
				doorName = "{0}.{1}".FormatWith( deviceId, deviceInfo.DoorRef.Number );
				ownerId = deviceId;
				isNewDoor = true;
			}
			else {
				// Изменилась (или был удален) дверь на приборе:
				// удаляем все лишние старые и проверяем - нужно ли добавить новую
				foreach( Msg message in existedDevice.FindAllChildren<DeviceDoor>( c => c.Number != deviceInfo.DoorRef.Number, false ).Select( c => CoreMessageHelper.GetDeleteObjectMessage( c.CoreType, c.CoreId ) ) ) {
					yield return message;
				}

				DeviceDoor intellectDoor = existedDevice.FindFirstChild<DeviceDoor>( c => c.Number == deviceInfo.DoorRef.Number, false );
				isNewDoor = ( intellectDoor == null );
				doorName = intellectDoor != null ? intellectDoor.CoreId : "{0}.{1}".FormatWith( existedDevice.CoreId, deviceInfo.DoorRef.Number );
				ownerId = existedDevice.CoreId;
			}

			var param = new Dictionary<string, object> {
				{ "number", deviceInfo.DoorRef.Number }, { "name", "{0} {1}".FormatWith( deviceInfo.DoorRef.Name, doorName ) }
			};
			yield return isNewDoor ? CoreMessageHelper.GetCreateObjectMessage( "PARADOX_DEV_DOOR", doorName, ownerId, param ) :
				CoreMessageHelper.GetUpdateObjectMessage( "PARADOX_DEV_DOOR", doorName, param );
		}

		private static string getDevStrType( int serial )
		{
			// Takes the top byte of the serial as the hardware type, e.g. 0x71000000 gives 113,
			// which maps to "IP150"; unlisted bytes give "Unknown".
			byte hwType = ( byte )( ( serial & 0xff000000 ) >> 24 );

			switch( hwType ) {
				case 24: return "ACM12";
				case 31: return "K641R";
				case 32: return "DM50";
				case 33: return "DM60";
				case 35: return "DM70";
				case 37: return "DG85";
				case 40: return "DG467";
				case 41: return "DG457";
				case 50: return "ZC1";
				case 113: return "IP150";
				default: return "Unknown";
			}
		}

		#region ParadoxInfo classes
		/// <summary>
		/// The update code in this class never reads this Zones list; it filters the config-level
		/// Zones by AreaRef.
		/// </summary>
		internal class AreaInfo
		{
			internal int Number { get; set; }
			internal string Name { get; set; }
			internal List<ZoneInfo> Zones { get; private set; }

			internal AreaInfo()
			{
				Zones = new List<ZoneInfo>();
			}
		}

		internal class ZoneInfo
		{
			internal int Number { get; set; }
			internal AreaInfo AreaRef { get; set; }
			internal string Name { get; set; }
			internal byte Type { get; set; }		// $01 = ZONE_TYPE
			/// <summary>
			/// Input number on the panel, used for links only when DeviceRef is the panel (Number
			/// 0).
			/// </summary>
			internal byte DeviceInput { get; set; }
			internal DeviceInfo DeviceRef { get; set; }
		}

		internal class DoorInfo
		{
			internal int Number { get; set; }
			internal string Name { get; set; }
		}

		/// <summary>
		/// Number 0 marks the panel. Serial is shown as eight hex digits, and its top byte picks
		/// the type name.
		/// </summary>
		internal class DeviceInfo
		{
			internal DoorInfo DoorRef { get; set; }
			internal int Number { get; set; }
			internal int Serial { get; set; }
			internal ushort HardwareType { get; set; }
		}
		#endregion
	}
}
