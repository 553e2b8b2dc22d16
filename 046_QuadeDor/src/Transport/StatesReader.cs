/*
 * Polls the panel for group, zone and output states and turns the raw replies into maps from
 * object number to lists of state names, raising ObjectsStateReceived once per object kind. Poll
 * drives the three readers in order, each sending its commands through the caller's
 * DoCommandSyncDelegate. A reader stops the chain when any reply fails to parse, so earlier kinds
 * may already have been reported. The set of zone commands is fixed per instance by the panel
 * version passed to the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuadeDor.Parsing;
using System.Diagnostics;

namespace QuadeDor.Transport
{
    internal class StatesReader
    {
	    private readonly int _panelVersion;
	    private readonly Dictionary<ZoneStateType, List<string>> _zonePollCommandsSync;
		internal delegate Packet DoCommandSyncDelegate(Packet packet);
		internal event EventHandler<StatesEventArgs> ObjectsStateReceived;

		internal StatesReader(int panelVersion)
	    {
		    _panelVersion = panelVersion;
			// NOTE: Если в нижние словари подключаются запросы зон с ретрансляторов, необходимо сразу позаботиться о нумерации
			// кластера байт, возвращаемых панелью. В заголовке пакета, колично записанных байт указано в диапазоне 64-128. 
			// Количество байт в выходном пакете булеанов зон (любой из прошивок 4 и 1010) и их позиционирование, неизменны. 
			// Первые два байта (после заголовка) есть маска номер + число запрошенных зон, далее прерывание одного байта, и только потом 
			// массив битов состояний. 
		    _zonePollCommandsSync = new Dictionary<ZoneStateType, List<string>>
			    {
				    {ZoneStateType.ALARM, new List<string> {"ZS101", "ZS102"}},
				    {ZoneStateType.OMIT, new List<string> {"ZS501", "ZS502"}},
				    {ZoneStateType.OPEN, new List<string> {"ZS201", "ZS202"}},
				    {ZoneStateType.OCSC, new List<string> {"ZS301", "ZS302"}},
				    {ZoneStateType.LOW_HIGH, new List<string> {"ZS401", "ZS402"}}
			    };
			// Panel version 5 gets no MASK or FAULT commands, so its zone states never carry
			// MASKED or FAULT.
			if (panelVersion != 5) 
			{
				_zonePollCommandsSync[ZoneStateType.MASK] = new List<string> {"ZS601", "ZS602"};
				_zonePollCommandsSync[ZoneStateType.FAULT] = new List<string> {"ZS701", "ZS702"};
			}
	    }

		/// <summary>
		/// Returns true only when all three readers succeed; any exception is swallowed and gives
		/// false.
		/// </summary>
		internal bool Poll(bool isDipSwitch8On, DoCommandSyncDelegate doCommandSyncDelegate)
		{
			try {
				
                if (readStatesGroups(doCommandSyncDelegate) && readStatesZones(isDipSwitch8On, doCommandSyncDelegate) && readStatesOutputs(doCommandSyncDelegate))
					return true;
			} catch
			{
            }
			return false;
		}

	    /// <summary>
	    /// Each bit of a state's bytes marks one zone, so a zone collects the name of every state
	    /// whose bit is set, and the zone count is the number of ALARM bytes times eight. With dip
	    /// switch 8 on, the second byte of each reply instead feeds eight zones numbered 11 to 18.
	    /// That byte and the one after it are removed before the remaining bits are mapped.
	    /// </summary>
	    private static Dictionary<int, List<string>> getAllZonesStringStates(bool dipSwitch8, Dictionary<ZoneStateType, List<byte>> rawData)
		{
			var statesCountOrder = rawData[ZoneStateType.ALARM].Count * 8;
			const int zoneBase = 1, expanderEmbendedZonesBase = 10;
			const int zoneRangeMul = 1000, expanderPanelZoneRangeMul = 10, expanderChnlRangeMul = 100;

			var zoneStates = new List<List<string>>();
			for (var i = 0; i < statesCountOrder; i++)
				zoneStates.Add(new List<string>());

			var offsetedZonesStates = new List<List<string>>();
			for (var i = 0; i < 8; i++)
				offsetedZonesStates.Add(new List<string>());

			// NOTE: актуально только для прошивки 4 процессора. Два головных байта не являются стабильными и выходят с панели 
			// в зависимости от запрашиваемых данных.
			var minStatesBytesCount = 0;
		    foreach (var pair in rawData)
		    {
				string removalString;
				switch (pair.Key)
			    {
					case ZoneStateType.ALARM: removalString = "ALARM"; break;
					case ZoneStateType.FAULT: removalString = "FAULT"; break;
					case ZoneStateType.LOW_HIGH: removalString = "RESISTANCE"; break;
					case ZoneStateType.MASK: removalString = "MASKED"; break;
					case ZoneStateType.OCSC: removalString = "TAMPER_OCSC"; break;
					case ZoneStateType.OMIT: removalString = "OMIT"; break;
					case ZoneStateType.OPEN: removalString = "OPEN"; break;
					default: continue;
				}
				var bytes = new List<byte>(pair.Value);
				if (dipSwitch8)
				{
					minStatesBytesCount = bytes.Count;
					var bits = new BitArray(new[] { pair.Value[1] });
					for (var i = 0; i < bits.Count; i++)
						if (bits.Get(i))
							offsetedZonesStates[i].Add(removalString);
					bytes.RemoveRange(1, 2);
				}
				var bitarray = new BitArray(bytes.ToArray());
				for (var i = 0; i < bitarray.Count; i++)
					if (bitarray.Get(i))
						zoneStates[i].Add(removalString);
		    }

			var result = new Dictionary<int, List<string>>();

			// The list always holds eight entries, so keys 11 to 18 are present even with dip
			// switch 8 off, then holding only CLOSE.
			if (offsetedZonesStates.Count() > 0)
				for (var i = 0; i < 8; i++)
				{
					var expanderEmbendedChnlZone = zoneBase + expanderEmbendedZonesBase + i;
					result[expanderEmbendedChnlZone] = offsetedZonesStates[i];
				}

			for (var i = 0; i < zoneStates.Count; i++)
			{
				// Sixteen groups of eight bits fill each thousand. Bit 0 is zone 1001, bit 9 is
				// 1000 + 10 + 1 + 1 = 1012, and bit 130 is 2000 + 0 + 2 + 1 = 2003.
				var expanderChnlZone = (i / 128 + 1)*zoneRangeMul + (i / 8) % 16 * expanderPanelZoneRangeMul + i % 8 + zoneBase;
				result[expanderChnlZone] = zoneStates[i];
			}

			foreach (var z in result)
			{
				// ALARM and OMIT alone do not stop a zone being marked CLOSE.
				if (!z.Value.Any(s => s == "OPEN" || s == "FAULT" || s == "RESISTANCE" || s == "MASKED" || s == "TAMPER_OCSC"))
					z.Value.Add("CLOSE");
			}
			var opened = new StringBuilder("FENTADOR poll. Opened zones: " + String.Format("(dip8 {0}. length: {1})",
				(dipSwitch8) ? "on" : "off", minStatesBytesCount));
			result.Where(z => z.Value.Contains("OPEN")).ToList().ForEach(z => opened.AppendFormat("{0} ", z.Key));
			Trace.WriteLine(opened.ToString());
			return result;
		}

		/// <summary>
		/// Both commands of each state type are sent and their Y bytes joined in order. A single
		/// unparsable reply ends the read with false and no zone event.
		/// </summary>
		private bool readStatesZones(bool isDipSwitch8On, DoCommandSyncDelegate doCommandSyncDelegate)
		{
			var all = new Dictionary<ZoneStateType, List<byte>>();
			foreach (var command in _zonePollCommandsSync)
			{
				var stateRawData = new List<byte>();
				foreach (var cmd in command.Value)
				{
					var answer = Parser.ParseCommandXBytes(doCommandSyncDelegate(new Packet(Protocol.PacketType.EXTEND, cmd)));
					if (answer == null)
						return false;
					stateRawData.AddRange(answer.YBytes);
				}
				all.Add(command.Key, stateRawData);
			}
			OnObjStateReceived(StateObjectTypes.Zones, getAllZonesStringStates(isDipSwitch8On, all));
			return true;
		}

	    /// <summary>
	    /// Group states come one character per group: answer92 gives the arming state and answer91
	    /// an alarm or state request flag, and unknown characters add nothing. Only the shorter
	    /// length rounded down to a multiple of eight is used, so lengths 35 and 40 give groups 1
	    /// to 32.
	    /// </summary>
	    private static Dictionary<int, List<string>> getAllGroupsStringStates(string answer91, string answer92)
		{
			var res = new Dictionary<int, List<string>>();
			var order = Math.Min((answer91.Length >> 3) << 3, (answer92.Length >> 3) << 3);
			for (var i = 1; i <= order; i++)
			{
				res.Add(i, new List<string>());
				switch (answer92[i - 1])
				{
					case '0':
						res[i].Add("UNSET");
						break;
					case '1':
						res[i].Add("SET");
						break;
					case '2':
						res[i].Add("PART_SET");
						break;
					case '3':
						res[i].Add("READY_TO_SET");
						break;
					case '4':
						res[i].Add("TIME_LOCKED");
						break;
				}
				switch (answer91[i-1])
				{
					case '1':
						res[i].Add("ALARM");
						break;
					case '2':
						res[i].Add("STATE_REQ");
						break;
				}
			}
			return res;
		}

		private bool readStatesGroups(DoCommandSyncDelegate doCommandSyncDelegate)
		{
			// SA91 and SA92 are both required; either failing returns false before any group
			// event.
			var answer91 = Parser.ParseCmdXYYY(doCommandSyncDelegate(new Packet(Protocol.PacketType.CONTROL, "SA91")));
			if (answer91 == null)
				return false;
			var states91string = answer91.YString;
			var answer92 = Parser.ParseCmdXYYY(doCommandSyncDelegate(new Packet(Protocol.PacketType.CONTROL, "SA92")));
			if (answer92 == null)
				return false;
			var states92string = answer92.YString;

			OnObjStateReceived(StateObjectTypes.Groups, getAllGroupsStringStates(states91string, states92string));
			return true;
		}

	    /// <summary>
	    /// The byte at index 1 is dropped and the rest is read bit by bit, least significant bit
	    /// first in each byte, each output getting exactly one of ON or OFF. Four bits map to a
	    /// group of ten: bit 0 is output 1001, bit 5 is 1000 + 10 + 1 + 1 = 1012, and bit 64 is
	    /// 2001.
	    /// </summary>
	    public static Dictionary<int, List<string>> getAllOutputStringStates(List<byte> rawData)
		{
			const int zoneBase = 1, expanderOutputRangeMul = 1000, expanderPanelOutputRangeMul = 10;
			var bytesList = new List<byte>(rawData);
			bytesList.RemoveAt(1);

			var result = new Dictionary<int, List<string>>();

			//BitArray in C# is stored LSB
			var bitarray = new BitArray(bytesList.ToArray());
			for (var i = 0; i < bitarray.Count; i++)
			{
				var expanderChnlOutput = (i / 64 + 1) * expanderOutputRangeMul + (i / 4) % 16 * expanderPanelOutputRangeMul + i % 4 + zoneBase;
				result[expanderChnlOutput] = new List<string> { bitarray.Get(i) ? "ON" : "OFF"};
			}
			return result;
		}

		private bool readStatesOutputs(DoCommandSyncDelegate doCommandSyncDelegate)
		{
			var answer = Parser.ParseCommandXBytes(doCommandSyncDelegate(new Packet(Protocol.PacketType.CONTROL, "OR1000")));
			if (answer == null)
				return false;
			OnObjStateReceived(StateObjectTypes.Outptus, getAllOutputStringStates(answer.YBytes));
			return true;
		}
		protected void OnObjStateReceived(StateObjectTypes stateObjType, Dictionary<int, List<string>> objStates)
		{
			var handler = ObjectsStateReceived;
			// The last argument tells receivers whether the panel version is 5.
			if (handler != null) handler(this, new StatesEventArgs(stateObjType, objStates, _panelVersion == 5));
		}
    }
}
