/*
 * Describes the Intrepid object type tree and the ids built on it. Type strings are mapped to a
 * parent type, to child types and to a poll command, and dotted ids such as "2.1.4" are cut or
 * extended to step between an object and its parent. The static constructor fills the parent and
 * child tables before any member runs; the poll table is filled by its own initializer.
 * GetNextFreeId and GetParentObject work on (type, id) pairs, and the device info helpers read a
 * fixed layout from a packet's user data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAREREX.Misc;

namespace QuadeDor {
    internal static class IntrepidObjects {
        #region intrepid constants
        internal const string INTREPID3 = "INTREPID3";
        internal const string INTREPID3_PM = "INTREPID3_PM";
        internal const string INTREPID3_PM_LINE = "INTREPID3_PM_LINE";
        internal const string INTREPID3_PM_CS = "INTREPID3_PM_CS";
        internal const string INTREPID3_PM_AUX = "INTREPID3_PM_AUX";
        internal const string INTREPID3_MTP = "INTREPID3_MTP";
        internal const string INTREPID3_MTP_LINE = "INTREPID3_MTP_LINE";
        internal const string INTREPID3_MTP_CS = "INTREPID3_MTP_CS";
        internal const string INTREPID3_330 = "INTREPID3_330";
        internal const string INTREPID3_RMODULE8 = "INTREPID3_RMODULE8";
        internal const string INTREPID3_ROUT8 = "INTREPID3_ROUT8";
        internal const string INTREPID3_RMODULE16 = "INTREPID3_RMODULE16";
        internal const string INTREPID3_ROUT16 = "INTREPID3_ROUT16";
        internal const string INTREPID3_AMODULE = "INTREPID3_AMODULE";
        internal const string INTREPID3_AIN = "INTREPID3_AIN";

        /// <summary>
        /// Ids are dotted paths: the char form splits them and the string form rejoins them in
        /// getParentId.
        /// </summary>
        private static char _separatorChar = '.';
        private static string _separatorString = ".";
        private static Dictionary<string, List<string>> _childTypes;
        private static Dictionary<string, string> _parentTypes;
        /// <summary>
        /// Several types share one poll command: all PM types use GetPollRequestCmd, and each
        /// module shares its value with its outputs or inputs. Mapping a type to a command is
        /// therefore unique, but mapping a command back to a type is not.
        /// </summary>
        private static Dictionary<string, ushort> _typeToPollType = new Dictionary<string, ushort> {
            {INTREPID3_PM, ProtocolConsts.GetPollRequestCmd},
            {INTREPID3_PM_AUX, ProtocolConsts.GetPollRequestCmd},
            {INTREPID3_PM_CS, ProtocolConsts.GetPollRequestCmd},
            {INTREPID3_PM_LINE, ProtocolConsts.GetPollRequestCmd},
            {INTREPID3_RMODULE16, (ushort)512},
            {INTREPID3_ROUT16, (ushort)512},
            {INTREPID3_RMODULE8, (ushort)768},
            {INTREPID3_ROUT8, (ushort)768},
            {INTREPID3_AMODULE, (ushort)1024},
            {INTREPID3_AIN, (ushort)1024},
            {INTREPID3_MTP, (ushort)1280},
            {INTREPID3_MTP_CS, (ushort)1280},
            {INTREPID3_MTP_LINE, (ushort)1280},
            {INTREPID3_330, (ushort)1536},
        };
        #endregion
       
        #region type helpers
        internal static bool IsRootObject(string type) { 
            return type == INTREPID3;
        }

        internal static bool IsRelayDeviceObject(string type) { 
            return type == INTREPID3_RMODULE16 || type == INTREPID3_RMODULE8;
        }

        /// <summary>
        /// Device objects are exactly the types whose parent in _parentTypes is the root INTREPID3.
        /// Lines, cells, outputs and inputs are excluded.
        /// </summary>
        internal static bool IsDeviceObject(string type) {
            return type == INTREPID3_PM || type == INTREPID3_MTP ||
                type == INTREPID3_330 || type == INTREPID3_RMODULE8 ||
                type == INTREPID3_RMODULE16 || type == INTREPID3_AMODULE;
        }
        #endregion

        /// <summary>
        /// Returns the first key whose command matches, in the dictionary's enumeration order, so a
        /// shared command yields one of the types that share it. An unknown command gives an empty
        /// string.
        /// </summary>
        public static string GetTypeByPollCmd(ushort cmd) {
            if (!_typeToPollType.ContainsValue(cmd)) {
                return string.Empty;
            }

            try {
                KeyValuePair<string, ushort> kv = _typeToPollType.First(x => x.Value == cmd);
                return kv.Key;
            }
            catch (Exception) {
                return string.Empty;
            }
        }
        /// <summary>
        /// An unknown type throws ArgumentException with the UnknownPollType resource text instead
        /// of the dictionary's KeyNotFoundException.
        /// </summary>
        public static ushort GetPollCmdByType(string type) {
            if (!_typeToPollType.ContainsKey(type)) {
                throw new ArgumentException(QuadeDor.intrepid3_run.Properties.Resources.UnknownPollType);
            }

            return _typeToPollType[type];
        }
        
        static IntrepidObjects() {
            _parentTypes = new Dictionary<string, string> {
                {INTREPID3_PM, INTREPID3},
                {INTREPID3_PM_LINE, INTREPID3_PM},
                {INTREPID3_PM_CS, INTREPID3_PM_LINE},
                {INTREPID3_PM_AUX, INTREPID3_PM},
                {INTREPID3_MTP, INTREPID3},
                {INTREPID3_MTP_LINE, INTREPID3_MTP},
                {INTREPID3_MTP_CS, INTREPID3_MTP_LINE},
                {INTREPID3_330, INTREPID3},
                {INTREPID3_RMODULE8, INTREPID3},
                {INTREPID3_ROUT8, INTREPID3_RMODULE8},
                {INTREPID3_RMODULE16, INTREPID3},
                {INTREPID3_ROUT16, INTREPID3_RMODULE16},
                {INTREPID3_AMODULE, INTREPID3},
                {INTREPID3_AIN, INTREPID3_AMODULE}
            };

            // Types without an entry here, such as INTREPID3_330 or the line and output types, get
            // an empty list from GetChildTypes.
            _childTypes = new Dictionary<string, List<string>> {
                { INTREPID3_AMODULE, new List<string> { INTREPID3_AIN } },
                { INTREPID3_RMODULE8, new List<string> { INTREPID3_ROUT8 } },
                { INTREPID3_RMODULE16, new List<string> { INTREPID3_ROUT16 } },
                { INTREPID3_MTP, new List<string> { INTREPID3_MTP_LINE, INTREPID3_MTP_CS } },
                { INTREPID3_PM, new List<string> { INTREPID3_PM_LINE, INTREPID3_PM_CS, INTREPID3_PM_AUX } },
            };
        }

        #region childs and parents getters
        /// <summary>
        /// A known parent returns the very list stored in _childTypes, so adding to or removing
        /// from it changes the table for every later caller. An unknown parent gets a fresh empty
        /// list.
        /// </summary>
        public static List<string> GetChildTypes(string parentType) {
            List<string> childTypes = null;
            if (_childTypes.TryGetValue(parentType, out childTypes)) {
                return childTypes;
            }

            return new List<string>();
        }

        private static bool getParentType(string childId, out string parentType) {
            if (!_parentTypes.TryGetValue(childId, out parentType)) {
                parentType = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drops the last dotted segment, so "2.1.4" gives "2.1". An id with no separator, like
        /// "5", has no parent and returns false with parentId null.
        /// </summary>
        private static bool getParentId(string childId, out string parentId) {
            parentId = null;
            
            string[] parts = childId.Split(_separatorChar);
            if (parts.Length < 2) { 
                return false; 
            }

            parentId = string.Join(_separatorString, parts, 0, parts.Length - 1);
            return true;
        }

        /// <summary>
        /// Bytes 2 to 7 of the user data are printed as 12 uppercase hex digits. The name is ASCII
        /// from byte 8 up to but not including the last byte, so 20 data bytes give a name from
        /// bytes 8 to 18. Data shorter than 9 bytes makes the count negative, and GetString then
        /// throws.
        /// </summary>
        internal static Dictionary<string, object> GetDeviceInfo(IntrepidPacket packet) {
            var prms = new Dictionary<string, object>();
            
            prms.Add("_address", packet.PacketSource);
            prms.Add("_physical_address", string.Format("{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}", 
                packet.PacketUserData[2], packet.PacketUserData[3], packet.PacketUserData[4], 
                packet.PacketUserData[5], packet.PacketUserData[6], packet.PacketUserData[7]));

            string devName = System.Text.Encoding.ASCII.GetString(packet.PacketUserData.ToArray(), 8, packet.PacketUserData.Count - 9);
            prms.Add("name", devName);
            prms.Add("_device_name", devName);

            return prms;
        }

        /// <summary>
        /// Writes the same four fields as GetDeviceInfo, but straight into msg, with the address
        /// stored as an int parameter. Both methods must read the packet the same way.
        /// </summary>
        internal static void InjectDeviceInfo(IntrepidPacket packet, Msg msg) {
            msg.SetParamInt("_address", packet.PacketSource);
            msg.SetParam("_physical_address", string.Format("{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}",
                packet.PacketUserData[2], packet.PacketUserData[3], packet.PacketUserData[4],
                packet.PacketUserData[5], packet.PacketUserData[6], packet.PacketUserData[7]));

            string devName = System.Text.Encoding.ASCII.GetString(packet.PacketUserData.ToArray(), 8, packet.PacketUserData.Count - 9);
            msg.SetParam("name", devName);
            msg.SetParam("_device_name", devName);
        }

        /// <summary>
        /// Tries ids parentId.1 up to parentId.999 and returns the first whose (type, id) pair is
        /// in neither the storage nor the pending temporary list. For example, with "3.1" taken,
        /// parentId "3" gives "3.2". When all 999 are taken it returns an empty string.
        /// </summary>
        internal static string GetNextFreeId(Dictionary<KeyValuePair<string, string>, IntrepidBaseObj> storage,
                                             List<KeyValuePair<string, string>> tempObjects,
                                             string objType, string parentId) {
            const int MAX_FREE_ID_TRIES = 1000;
            for (int i = 1; i < MAX_FREE_ID_TRIES; i++) {
                string id = string.Format("{0}.{1}", parentId, i);
                var key = new KeyValuePair<string, string>(objType, id);
                if (!storage.ContainsKey(key) && !tempObjects.Contains(key)) {
                    return id;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Needs both a known parent type and a dotted id: (INTREPID3_PM_CS, "2.1.4") gives
        /// (INTREPID3_PM_LINE, "2.1"). The root type has no parent entry, so it always fails.
        /// </summary>
        internal static bool GetParentObject(KeyValuePair<string, string> child,
                                             out KeyValuePair<string, string> parentObject) {
            string parentId;
            string parentType;
            if (getParentType(child.Key, out parentType) &&
                getParentId(child.Value, out parentId)) {
                parentObject = new KeyValuePair<string, string>(parentType, parentId);
                return true;
            }

            // On failure the out pair is the default, with both strings null.
            parentObject = default(KeyValuePair<string, string>);
            return false;
        }
        #endregion
    }
}
