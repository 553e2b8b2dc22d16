namespace Calteto.Run
{
    using DRAREREX.Misc;
    using JaldeRen;
    using Run.Types;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Keeps the objects of one kind as both sides know them, and builds the messages that bring
    /// one side in line with the other: core create/update messages for what the lock server has,
    /// lock-server InsertOrUpdate/Delete parameters for what the core has.
    /// </summary>
    public abstract class ObjectWorker<T> : ICommandSender where T : CaltetoObject, new()
    {
        protected readonly object _locker = new object();
        protected readonly List<T> _items = new List<T>();
        string _lastReadCaltetoId;

        public event EventHandler<CaltetoCommandExceptionArgs> ServerException;

        /// <summary>The element name of one object in the lock server ("CaltetoDBDoor"...).</summary>
        public abstract string GetCaltetoElementName();

        public List<T> GetItems()
        {
            lock (_locker) return new List<T>(_items);
        }

        public string GetCaltetoId(string intellectId)
        {
            lock (_locker)
            {
                T item = _items.Find(i => i.IntellectId == intellectId);
                return item == null ? string.Empty : item.CaltetoId;
            }
        }

        public string GetIntellectId(string caltetoId)
        {
            lock (_locker)
            {
                T item = _items.Find(i => i.CaltetoId == caltetoId);
                return item == null ? string.Empty : item.IntellectId;
            }
        }

        /// <summary>INIT / SET_PARAMS of an object of this kind records it as the core has it; DELETE forgets the core side.</summary>
        public virtual void ProcessIntellectMessage(Msg msg)
        {
            T read = new T();
            if (msg.SourceType != read.IntellectType) return;
            lock (_locker)
            {
                T item = _items.Find(i => i.IntellectId == msg.SourceId);
                switch (msg.Action)
                {
                    case "INIT":
                    case "SET_PARAMS":
                        read.LoadFromIntellect(msg);
                        if (item == null)
                            item = _items.Find(i => string.IsNullOrEmpty(i.IntellectId) && !string.IsNullOrEmpty(read.CaltetoId) && i.CaltetoId == read.CaltetoId);
                        if (item == null)
                        {
                            item = read;
                            _items.Add(item);
                        }
                        else
                        {
                            item.LoadFromIntellect(msg);
                        }
                        item.InIntellect = true;
                        break;
                    case "DELETE":
                        if (item != null)
                        {
                            item.InIntellect = false;
                            item.IntellectId = null;
                            if (!item.InCalteto) _items.Remove(item);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Records the objects of one page of a lock-server list. Known objects take the new values
        /// only with updateExisting (and are then due for a core update).
        /// </summary>
        public void CreateNewObjects(XmlNodeList nodes, bool updateExisting)
        {
            lock (_locker)
            {
                foreach (XmlNode node in nodes)
                {
                    T read = new T();
                    read.LoadFromXml(node);
                    if (string.IsNullOrEmpty(read.CaltetoId)) continue;
                    _lastReadCaltetoId = read.CaltetoId;
                    T item = _items.Find(i => i.CaltetoId == read.CaltetoId);
                    if (item == null)
                    {
                        read.InCalteto = true;
                        _items.Add(read);
                    }
                    else
                    {
                        item.InCalteto = true;
                        if (updateExisting && item.CopyLockSide(read)) item.Changed = true;
                    }
                }
            }
        }

        /// <summary>The id the next page of the list being read starts from; none at the start of a read.</summary>
        public string GetLastNewObjectCaltetoId()
        {
            lock (_locker) return _lastReadCaltetoId;
        }

        /// <summary>Updates for core objects whose lock-side values changed; ends the read of the list.</summary>
        public List<Msg> GetIntellectUpdateMessages(string parentId)
        {
            lock (_locker)
            {
                _lastReadCaltetoId = null;
                List<Msg> result = new List<Msg>();
                foreach (T item in _items.Where(i => i.InIntellect && i.Changed && !string.IsNullOrEmpty(i.IntellectId)))
                {
                    result.Add(CoreMessageHelper.GetUpdateObjectMessage(item.IntellectType, item.IntellectId, item.GetIntellectParams()));
                    item.Changed = false;
                }
                return result;
            }
        }

        /// <summary>Core objects for lock-side objects the core hasn't; with createIntellectId the CaltetoId is their id.</summary>
        public List<Msg> GetIntellectCreateMessages(string sourceId, string parentId, bool createIntellectId)
        {
            lock (_locker)
            {
                return _items.Where(i => i.InCalteto && !i.InIntellect)
                    .Select(i => CoreMessageHelper.GetCreateObjectMessage(i.IntellectType, createIntellectId ? i.CaltetoId : null, parentId, i.GetIntellectParams()))
                    .ToList();
            }
        }

        /// <summary>
        /// Delete parameters: for the given core ids, or (byIntellectIds false) for every lock-side
        /// object the core hasn't, which also ends the read of the list. They are forgotten here.
        /// </summary>
        public List<Dictionary<string, object>> GetCaltetoDeleteMessages(bool byIntellectIds, string[] intellectIds)
        {
            lock (_locker)
            {
                List<T> deleted = byIntellectIds
                    ? _items.Where(i => intellectIds.Contains(i.IntellectId) && !string.IsNullOrEmpty(i.CaltetoId)).ToList()
                    : _items.Where(i => i.InCalteto && !i.InIntellect).ToList();
                if (!byIntellectIds) _lastReadCaltetoId = null;
                foreach (T item in deleted) _items.Remove(item);
                return deleted.Select(i => new Dictionary<string, object> { { i.ExtIdName, i.CaltetoId } }).ToList();
            }
        }

        /// <summary>InsertOrUpdate parameters for the core's objects (all, or the given core ids).</summary>
        public List<Dictionary<string, object>> GetCaltetoCreateMessages(string[] intellectIds)
        {
            lock (_locker)
            {
                List<T> written = _items.Where(i => i.InIntellect && !string.IsNullOrEmpty(i.CaltetoId) &&
                    (intellectIds.Length == 0 || intellectIds.Contains(i.IntellectId))).ToList();
                foreach (T item in written) item.InCalteto = true;
                return written.Select(i => i.GetCaltetoParams()).ToList();
            }
        }

        /// <summary>An error reply to a queued command is reported to the core.</summary>
        public void ProcessResponse(CommandArgs response)
        {
            if (CaltetoException.IsException(response))
            {
                CaltetoException error = new CaltetoException(response.CmdParam);
                Calteto.Log.WarnFormat("{0}: {1}", response.CmdName, error);
                EventHandler<CaltetoCommandExceptionArgs> handler = ServerException;
                if (handler != null) handler(this, new CaltetoCommandExceptionArgs(error.ToString()));
            }
        }
    }

    public class DoorWorker : ObjectWorker<CaltetoDoor>
    {
        public override string GetCaltetoElementName() { return "CaltetoDBDoor"; }
    }

    public class ZoneWorker : ObjectWorker<CaltetoZone>
    {
        public override string GetCaltetoElementName() { return "CaltetoDBZone"; }

        /// <summary>
        /// Fills each zone's door list of the other side: core door ids for the lock-side doors of
        /// a zone (with createNew, a door the core hasn't yet by the CaltetoId its CREATE_OBJECT
        /// gives it), lock-side door ids for a zone only the core has.
        /// </summary>
        public void UpdateZonesDoorIds(List<CaltetoDoor> doors, bool createNew)
        {
            lock (_locker)
            {
                foreach (CaltetoZone zone in _items)
                {
                    if (zone.InCalteto)
                    {
                        List<string> intellectIds = zone.DoorIds.Select(id => doors.Find(d => d.CaltetoId == id))
                            .Where(d => d != null).Select(d => string.IsNullOrEmpty(d.IntellectId) && createNew ? d.CaltetoId : d.IntellectId)
                            .Where(id => !string.IsNullOrEmpty(id)).ToList();
                        if (!intellectIds.SequenceEqual(zone.IntellectDoorIds))
                        {
                            zone.IntellectDoorIds = intellectIds;
                            zone.Changed = true;
                        }
                    }
                    else
                    {
                        zone.DoorIds = zone.IntellectDoorIds.Select(id => doors.Find(d => d.IntellectId == id))
                            .Where(d => d != null && !string.IsNullOrEmpty(d.CaltetoId)).Select(d => d.CaltetoId).ToList();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Levels as lock-server groups. The CALTETO object's level_ids lists the levels written to
    /// the lock server, so they are known again after a restart.
    /// </summary>
    public class AccessLevelWorker : ObjectWorker<AccessLevel>
    {
        public override string GetCaltetoElementName() { return "CaltetoDBGroup"; }

        public override void ProcessIntellectMessage(Msg msg)
        {
            if (msg.SourceType != "CALTETO" || (msg.Action != "INIT" && msg.Action != "SET_PARAMS")) return;
            lock (_locker)
            {
                foreach (string id in CaltetoObject.split(msg.GetParam("level_ids")))
                {
                    if (_items.Exists(i => i.IntellectId == id)) continue;
                    _items.Add(new AccessLevel { IntellectId = id, CaltetoId = id, InCalteto = true, InIntellect = true });
                }
            }
        }

        /// <summary>The core's levels are these (a level not among them is the core's no more).</summary>
        public void UpdateIntellectLevels(List<AccessLevel> levels)
        {
            lock (_locker)
            {
                foreach (AccessLevel item in _items) item.InIntellect = false;
                foreach (AccessLevel level in levels)
                {
                    _items.RemoveAll(i => i.IntellectId == level.IntellectId && !i.InCalteto);
                    AccessLevel item = _items.Find(i => i.IntellectId == level.IntellectId);
                    if (item != null)
                    {
                        item.Name = level.Name;
                        item.Readers = level.Readers;
                        item.InIntellect = true;
                    }
                    else
                    {
                        level.InIntellect = true;
                        _items.Add(level);
                    }
                }
            }
        }

        /// <summary>Resolves each level's readers to the lock-side ids of its doors and zones.</summary>
        public void UpdateAccessPointsIds(List<CaltetoDoor> doors, List<CaltetoZone> zones, bool logMissing)
        {
            lock (_locker)
            {
                foreach (AccessLevel level in _items)
                    foreach (AccessLevel.Reader reader in level.Readers)
                    {
                        CaltetoObject point = reader.Type == "CALTETO_ZONE"
                            ? (CaltetoObject)zones.Find(z => z.IntellectId == reader.IntellectId)
                            : doors.Find(d => d.IntellectId == reader.IntellectId);
                        reader.CaltetoId = point == null ? null : point.CaltetoId;
                        if (point == null && logMissing)
                            Calteto.Log.WarnFormat("Level {0}: reader {1} {2} unknown", level.IntellectId, reader.Type, reader.IntellectId);
                    }
            }
        }

        /// <summary>UPDATE_OBJECT of the CALTETO object: level_ids, the levels the lock server holds.</summary>
        public Msg GetUpdateAccessLevelIdsMessage(string sourceId)
        {
            lock (_locker)
            {
                return CoreMessageHelper.GetUpdateObjectMessage("CALTETO", sourceId, new Dictionary<string, object>
                {
                    { "level_ids", string.Join(",", _items.Where(i => i.InCalteto).Select(i => i.CaltetoId)) }
                });
            }
        }
    }

    /// <summary>The core's persons as lock-server users.</summary>
    public class UserWorker : ObjectWorker<CaltetoUser>
    {
        public override string GetCaltetoElementName() { return "CaltetoDBUser"; }

        /// <summary>Adds or changes the persons of these SETUP_PERSON messages.</summary>
        public void UpdateUsers(Msg[] messages)
        {
            lock (_locker)
            {
                foreach (Msg msg in messages)
                {
                    CaltetoUser read = new CaltetoUser();
                    read.LoadFromIntellect(msg);
                    if (string.IsNullOrEmpty(read.IntellectId)) continue;
                    CaltetoUser item = _items.Find(i => i.IntellectId == read.IntellectId);
                    if (item == null) _items.Add(item = read);
                    else item.LoadFromIntellect(msg);
                    item.InIntellect = true;
                }
            }
        }

        /// <summary>The core's persons are these; the others stay only lock-side (to be deleted).</summary>
        public void ReplaceUsers(Msg[] messages)
        {
            lock (_locker)
            {
                _items.RemoveAll(i => !i.InCalteto);
                foreach (CaltetoUser item in _items) item.InIntellect = false;
            }
            UpdateUsers(messages);
        }

        /// <summary>Each user's groups: its levels that the lock server knows.</summary>
        public void UpdateAccessIds(List<CaltetoDoor> doors, List<CaltetoZone> zones, List<AccessLevel> levels, bool logMissing)
        {
            lock (_locker)
            {
                foreach (CaltetoUser user in _items)
                {
                    user.GroupIds = user.LevelIds.Select(id => levels.Find(l => l.IntellectId == id))
                        .Where(l => l != null && !string.IsNullOrEmpty(l.CaltetoId)).Select(l => l.CaltetoId).ToList();
                    if (logMissing && user.GroupIds.Count < user.LevelIds.Count)
                        Calteto.Log.WarnFormat("User {0}: some of levels {1} unknown", user.IntellectId, string.Join(",", user.LevelIds));
                }
            }
        }

        public List<Dictionary<string, object>> GetCaltetoUpdateMessages()
        {
            lock (_locker)
                return _items.Where(i => i.InIntellect && !string.IsNullOrEmpty(i.CaltetoId)).Select(i => i.GetCaltetoParams()).ToList();
        }
    }
}
