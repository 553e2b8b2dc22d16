/*
 * Holds an elevator object's settings from Intellect and turns them into the text lines a VertX
 * controller takes for elevator control. InitParams fills RelayGroupsList (relays keyed by group)
 * and CardData (per-person in and out schedule groups) from a message. GetParams writes the relay
 * groups back under the same flat ELEVRELAY keys. GetElevatorData resolves the reader and the
 * relays against a given controller. Both collections are created by the parameterless
 * constructor, which the other constructor chains to, so InitParams can add to them straight away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorroto.Intellect;

namespace Lorroto
{
    class Elevator : IntellectObject
    {
        /// <summary>
        /// ReaderID, Timeout, ElevType, OffState and PollDelay are joined as-is, in that order
        /// after the reader number, into the first line that GetElevatorData returns.
        /// </summary>
        [IntellectObjectParam("elev_reader_id", IntellectObjectParamType.String)]
        internal string ReaderID { get; set; }

        [IntellectObjectParam("elev_reader_type", IntellectObjectParamType.String)]
        internal string ReaderType { get; set; }

        [IntellectObjectParam("elev_timeout", IntellectObjectParamType.String)]
        internal string Timeout { get; set; }

        [IntellectObjectParam("elev_type", IntellectObjectParamType.String)]
        internal string ElevType { get; set; }

        [IntellectObjectParam("elev_offstate", IntellectObjectParamType.String)]
        internal string OffState { get; set; }

        [IntellectObjectParam("elev_polldelay", IntellectObjectParamType.String)]
        internal string PollDelay { get; set; }

        /// <summary>
        /// Used as the second field of every relay line that GetElevatorData emits.
        /// </summary>
        internal string ControllerInternalID { get; set; }
        internal string InterfaceAddress { get; set; }
        /// <summary>
        /// PersonID as key; Value = IScheduleGroup, OutScheduleGroup
        /// </summary>
        internal Dictionary<string, Tuple<int, int>> CardData { get; set; }
        /// <summary>
        /// Group ID as key; Relay data as value
        /// </summary>
        internal Dictionary<int, List<Tuple<string, string>>> RelayGroupsList { get; set; }

        /// <summary>
        /// Формирует строку о данных лифта для контроллера
        /// </summary>
        internal string GetElevatorData(VertX_Controller controller)
        {
            // Computed first, so it is set even when the method returns empty. The early exit
            // below needs both the reader ID and the reader type to be empty; with only one
            // present, the lookup still runs.
            ControllerInternalID = Utils.GetControllerInternalID(controller.MAC);
            // There is no data about reader, return empty string
            if (string.IsNullOrEmpty(ReaderID) && string.IsNullOrEmpty(ReaderType))
                return string.Empty;

            //Find interface with ID
            string internalID = Utils.GetIntellectId(ReaderID, 3);
            string type = Utils.GetParentInterfaceType(ReaderType);
            //интерфейс должен быть только с двумя независимыми считывателями
            VertX_V100_Interface intf = controller.GetInterface(internalID, type) as VertX_V100_Interface;

            // Only a V100 interface qualifies. The as-cast gives null for any other interface
            // type, and the result is then an empty string.
            if (intf != null)
            {
                // Find reader number for interface
                string readerNumber = (intf.Reader1.IntellectId == ReaderID ? intf.Reader1.UniqueID.ToString() :
                                        (intf.Reader2.IntellectId == ReaderID) ? intf.Reader2.UniqueID.ToString() : string.Empty);
                // The reader must be one of the interface's two readers, and its UniqueID becomes
                // the first field. A reader ID that matches neither reader yields an empty result.
                if (!string.IsNullOrEmpty(readerNumber))
                {
                    string resString = string.Join(" ", new string[] { readerNumber, Timeout, ElevType, OffState, PollDelay });

                    List<string> relayResString = new List<string>();
                    // Each relay group yields at most two lines, one per distinct interface
                    // address, and relays on the same interface are appended space-separated to
                    // one entry. For example, group 5 with relays 1 and 2 on interface 1 and relay
                    // 3 on interface 2 gives "5 <id> 1 1 2" and "5 <id> 2 3", where <id> is
                    // ControllerInternalID.
                    foreach (var g in RelayGroupsList)
                    {
                        //Держим информацию об интерфейсах контроллера
                        Dictionary<int, string> dControllerInterfaces = new Dictionary<int, string>();
                        
                        foreach (var tuple in g.Value)
                        {
                            var relayID = tuple.Item1;
                            var relayType = tuple.Item2;
                            internalID = Utils.GetIntellectId(relayID, 3);
                            type = Utils.GetParentInterfaceType(relayType);

                            // A relay whose interface is not found on this controller is skipped
                            // and leaves no trace in the output.
                            VertX_Interface interf = controller.GetInterface(internalID, type);
                            if (interf != null)
                            {
                                if (dControllerInterfaces.ContainsKey(interf.Address))
                                    dControllerInterfaces[interf.Address] += " " + controller.GetRelay(relayID, relayType).Number.ToString();
                                else
                                    dControllerInterfaces[interf.Address] = controller.GetRelay(relayID, relayType).Number.ToString();
                            }
                        } //цикл по реле из группы

                        // add no more than two members
                        foreach (var c in dControllerInterfaces.Take(2))
                        {
                            // Only the first two entries in the dictionary's enumeration are
                            // emitted; any further interfaces for the same group are dropped.
                            relayResString.Add(string.Join(" ", new string[] { g.Key.ToString(), ControllerInternalID, c.Key.ToString(), c.Value }));
                        }

                    } //цикл по группам


                    // The reader line comes first, then the relay lines. With no relay lines, the
                    // string ends with a newline after the reader line.
                    return resString + '\n' + string.Join("\n", relayResString.ToArray());
                }
                else
                {
                    return string.Empty;
                }
            }
            else //считыватель не найден
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the relay groups and the per-person schedule groups after the base parameters.
        /// Entries are added to what the dictionaries already hold; nothing is cleared first.
        /// </summary>
        public override void InitParams(DRAREREX.Misc.Msg message)
        {
            base.InitParams(message);

            #region Relays
            // The relay count comes from the number.count key, and each index i holds one relay
            // together with its group. The relays of one group may therefore sit at indices that
            // are not adjacent.
            int relayGroupCount = message.GetParamAsInt32(string.Format("ELEVRELAY.{0}.{1}", "number", "count"));
            for (int i = 0; i < relayGroupCount; i++)
            {
                int groupID = message.GetParamAsInt32(string.Format("ELEVRELAY.{0}.{1}", "group_id", i));
                if (!RelayGroupsList.ContainsKey(groupID))
                    RelayGroupsList[groupID] = new List<Tuple<string, string>>();
                string relayID = message.GetParam(string.Format("ELEVRELAY.{0}.{1}", "relay_id", i));
                string relayType = message.GetParam(string.Format("ELEVRELAY.{0}.{1}", "relay_type", i));
                RelayGroupsList[groupID].Add(new Tuple<string, string>(relayID, relayType));
            }
            #endregion

            #region Cards
            // A person ID that appears twice keeps the schedule groups of its last occurrence,
            // because the indexer overwrites the earlier entry.
            int cardCount = message.GetParamAsInt32(string.Format("CARDS.{0}.{1}", "person_id", "count"));
            for (int i = 0; i < cardCount; i++)
            {
                CardData[message.GetParam(string.Format("CARDS.{0}.{1}", "person_id", i))] =
                    new Tuple<int, int>(message.GetParamAsInt32(string.Format("CARDS.{0}.{1}", "inschedule_group", i)),
                                        message.GetParamAsInt32(string.Format("CARDS.{0}.{1}", "outschedule_group", i)));
            }
            #endregion
        }

        public override Dictionary<string, object> GetParams()
        {
            var basics = base.GetParams();

            int count = RelayGroupsList != null && RelayGroupsList.Count > 0 ? RelayGroupsList.Count - 1 : 0;
            basics["elev_group_count"] = count;

            // j runs across all groups, giving one flat index per relay, which is the same layout
            // InitParams reads back. The four count keys below are all set to the total number of
            // relays.
            int j = 0;
            // Adding relays
            foreach (var g in RelayGroupsList)
            {
                foreach(var tuple in g.Value)
                {
                    basics[string.Format("ELEVRELAY.{0}.{1}", "group_id", j)] = g.Key;
                    basics[string.Format("ELEVRELAY.{0}.{1}", "relay_id", j)] = tuple.Item1;
                    basics[string.Format("ELEVRELAY.{0}.{1}", "relay_type", j)] = tuple.Item2;
                    // The number key carries the type and the ID joined by a semicolon; for
                    // example, relay type T with ID 7 gives "T;7".
                    basics[string.Format("ELEVRELAY.{0}.{1}", "number", j)] = string.Format("{0};{1}", tuple.Item2, tuple.Item1);

                    j++;
                }
            }

            basics[string.Format("ELEVRELAY.{0}.{1}", "group_id", "count")] = j;
            basics[string.Format("ELEVRELAY.{0}.{1}", "relay_id", "count")] = j;
            basics[string.Format("ELEVRELAY.{0}.{1}", "relay_type", "count")] = j;
            basics[string.Format("ELEVRELAY.{0}.{1}", "number", "count")] = j;

            return basics;
        }

        internal Elevator()
        {
            RelayGroupsList = new Dictionary<int, List<Tuple<string, string>>>();
            CardData = new Dictionary<string, Tuple<int, int>>();
        }

        internal Elevator(string intellectID, string intellectType)
            : this()
        {
            IntellectId = intellectID;
            IntellectType = intellectType;
        }
    }
}
