/*
 * Keeps KONE group settings in memory as a list of pairs, each pairing one group object with the
 * list of its child objects. HandleReact sends group reacts to one handler and reacts from the six
 * child types to another. The child handler finds the owning group through parent_id, then adds,
 * replaces or removes the child. Readers can fetch a whole group's settings grouped by type, one
 * object's settings, or one controller child of a group. Each internal method except the Inst
 * getter takes the same lock, and the private handlers run only while HandleReact holds it.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace MelsaNia.MelsaNiaRun.Objects.KONE
{
    class Storage
    {
        private static Storage _inst;
        private readonly object _locker = new object();
        /// <summary>
        /// Groups stay in insertion order. Lookups scan the list linearly and stop at the first
        /// match.
        /// </summary>
        private readonly List<KeyValuePair<KoneObject, List<KoneObject>>> _settings = new List<KeyValuePair<KoneObject, List<KoneObject>>>();
        private Storage()
        {
        }

        /// <summary>
        /// Creates the single instance on first access; this getter takes no lock.
        /// </summary>
        internal static Storage Inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new Storage();
                }
                return Storage._inst;
            }
        }

        internal void HandleReact(Msg react)
        {
            lock (_locker)
            {
                // Reacts from any other source type are ignored.
                switch (react.SourceType)
                {
                    case "MELSANIA_KONE_GROUP":
                        handleGroupReact(react);
                        break;
                    case "MELSANIA_KONE_GROUP_CONTROLLER":
                    case "MELSANIA_KONE_GROUP_COP":
                    case "MELSANIA_KONE_GROUP_CT":
                    case "MELSANIA_KONE_GROUP_DOP":
                    case "MELSANIA_KONE_GROUP_FLOOR":
                    case "MELSANIA_KONE_GROUP_DOP_CT":
                        handleChildReact(react);
                        break;
                }
            }
        }

        internal Dictionary<string, List<Msg>> GetKoneGroupSettings(string koneGroupId)
        {
            // All seven known types are present from the start, so a type the group lacks gives
            // the caller an empty list, not a missing key. addObjSettings adds any other type it
            // meets.
            Dictionary<string, List<Msg>> result = new Dictionary<string, List<Msg>>();
            result.Add("MELSANIA_KONE_GROUP", new List<Msg>());
            result.Add("MELSANIA_KONE_GROUP_CONTROLLER", new List<Msg>());
            result.Add("MELSANIA_KONE_GROUP_COP", new List<Msg>());
            result.Add("MELSANIA_KONE_GROUP_CT", new List<Msg>());
            result.Add("MELSANIA_KONE_GROUP_DOP", new List<Msg>());
            result.Add("MELSANIA_KONE_GROUP_FLOOR", new List<Msg>());
            result.Add("MELSANIA_KONE_GROUP_DOP_CT", new List<Msg>());
            lock (_locker)
            {
                foreach (KeyValuePair<KoneObject, List<KoneObject>> tmpKvp in _settings)
                {
                    if (tmpKvp.Key.IntellectId == koneGroupId)
                    {
                        addObjSettings(result, tmpKvp.Key);
                        foreach (KoneObject tmp in tmpKvp.Value)
                        {
                            addObjSettings(result, tmp);
                        }
                        // Only the first group with this id is used. The group's own settings come
                        // first, followed by each child in list order.
                        return result;
                    }
                }
            }

            // When no group has this id, the result is null, not the prefilled dictionary.
            return null;
        }

        internal Msg GetObjectSettings(string sourceType, string sourceId)
        {
            lock (_locker)
            {
                foreach (KeyValuePair<KoneObject, List<KoneObject>> tmpKvp in _settings)
                {
                    // Type and id are compared together. Each group is checked before its own
                    // children, and only then is the next group checked.
                    if (tmpKvp.Key.IntellectType == sourceType && tmpKvp.Key.IntellectId == sourceId)
                    {
                        return tmpKvp.Key.Params;
                    }

                    foreach (KoneObject tmp in tmpKvp.Value)
                    {
                        if (tmp.IntellectType == sourceType && tmp.IntellectId == sourceId)
                        {
                            return tmp.Params;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only children of groups with this id are searched, and only children of type
        /// MELSANIA_KONE_GROUP_CONTROLLER. The stored KoneObject itself is returned, so a caller
        /// that sets its State changes what Storage holds.
        /// </summary>
        internal KoneObject GetEvriDor(string koneGroupId, string koneContrId)
        {
            lock (_locker)
            {
                foreach (KeyValuePair<KoneObject, List<KoneObject>> tmpKvp in _settings)
                {
                    if (tmpKvp.Key.IntellectId == koneGroupId)
                    {
                        foreach (KoneObject tmp in tmpKvp.Value)
                        {
                            if (tmp.IntellectType == "MELSANIA_KONE_GROUP_CONTROLLER" &&
                                tmp.IntellectId == koneContrId)
                            {
                                return tmp;
                            }
                        }
                    }
                }
            }

            return null;
        }

        private void addObjSettings(Dictionary<string, List<Msg>> result, KoneObject key)
        {
            if (!result.ContainsKey(key.IntellectType))
            {
                Program.Log.InfoFormat("Initialize new type! Type: {0}", key.IntellectType);
                result.Add(key.IntellectType, new List<Msg>());
            }
            result[key.IntellectType].Add(key.Params);
        }

        private void handleGroupReact(Msg react)
        {
            switch (react.Action)
            {
                case "INIT":
                    // INIT appends without looking for an existing group. A repeated INIT for the
                    // same id therefore adds a second pair, and find and GetKoneGroupSettings then
                    // use only the first one.
                    _settings.Add(new KeyValuePair<KoneObject, List<KoneObject>>(new KoneObject(react), new List<KoneObject>()));
                    break;
                case "SET_PARAMS":
                    KeyValuePair<KoneObject, List<KoneObject>>? tmpKvp = find(react.SourceId);
                    if (tmpKvp != null)
                    {
                        // KeyValuePair is a struct, so tmpKvp is a copy, but its Key is a
                        // KoneObject reference. Assigning Params therefore updates the stored
                        // group, and its children stay where they are.
                        tmpKvp.Value.Key.Params = react;
                    }
                    break;
                case "DELETE":
                    // Removes every pair with this id, and each pair's child list goes with it.
                    _settings.RemoveAll(kvp => kvp.Key.IntellectId == react.SourceId);
                    break;
            }
        }

        private void handleChildReact(Msg react)
        {
            string groupId;
            if (findParentGroupId(react, out groupId))
            {
                KeyValuePair<KoneObject, List<KoneObject>>? tmpKvp = find(groupId);
                if (tmpKvp == null)
                {
                    // A child react whose group is not stored is dropped, so a group's INIT has to
                    // arrive before the INITs of its children.
                    return;
                }
                switch (react.Action)
                {
                    case "INIT":
                        tmpKvp.Value.Value.Add(new KoneObject(react));
                        break;
                    case "SET_PARAMS":
                        // A match needs both type and id; when no child matches, the react is
                        // ignored.
                        KoneObject tmpKoneObj = tmpKvp.Value.Value.Find(tmp1 => tmp1.IntellectType == react.SourceType && tmp1.IntellectId == react.SourceId);
                        if (tmpKoneObj == null)
                        {
                            break;
                        }
                        // The state is read before the old object is removed and is passed to the
                        // new one, so new settings keep the last known state. The replaced child
                        // moves to the end of its group's list.
                        byte? state = tmpKoneObj.State;
                        tmpKvp.Value.Value.Remove(tmpKoneObj);
                        tmpKvp.Value.Value.Add(new KoneObject(react, state));
                        break;
                    case "DELETE":
                    case "DISABLE_OBJ":
                        // DISABLE_OBJ is handled the same way as DELETE: the child leaves the
                        // stored list.
                        tmpKvp.Value.Value.RemoveAll(tmp => tmp.IntellectType == react.SourceType && tmp.IntellectId == react.SourceId);
                        break;
                }
            }
        }

        private bool findParentGroupId(Msg react, out string parentGroupId)
        {
            switch (react.SourceType)
            {
                // A DOP_CT's parent_id names a DOP, not a group, so the group id is taken from
                // that DOP's own parent_id. Example: a DOP_CT with parent_id 7 and a DOP 7 with
                // parent_id 2 give group 2. GetObjectSettings takes _locker again on the same
                // thread, which a C# lock allows. If DOP 7 is not stored, the react is dropped.
                case "MELSANIA_KONE_GROUP_DOP_CT":
                    string dopId = react.GetParam("parent_id");
                    Msg dopSets = this.GetObjectSettings("MELSANIA_KONE_GROUP_DOP", dopId);
                    if (dopSets == null)
                    {
                        parentGroupId = null;
                        return false;
                    }
                    parentGroupId = dopSets.GetParam("parent_id");
                    return true;
                case "MELSANIA_KONE_GROUP_CONTROLLER":
                case "MELSANIA_KONE_GROUP_COP":
                case "MELSANIA_KONE_GROUP_CT":
                case "MELSANIA_KONE_GROUP_DOP":
                case "MELSANIA_KONE_GROUP_FLOOR":
                    parentGroupId = react.GetParam("parent_id");
                    return true;
                default:
                    parentGroupId = null;
                    return false;
            }
        }

        /// <summary>
        /// Returns null when no group has this id. Every caller holds _locker while calling it.
        /// </summary>
        private KeyValuePair<KoneObject, List<KoneObject>>? find(string intellectId)
        {
            foreach (KeyValuePair<KoneObject, List<KoneObject>> tmpKvp in _settings)
            {
                if (tmpKvp.Key.IntellectId == intellectId)
                {
                    return tmpKvp;
                }
            }

            return null;
        }
    }
}
