/*
 * Computes the messages that bring a platform object tree in line with a device tree, with both
 * trees given as SyncObject trees. Synchronize first copies ids from platform objects onto the
 * device objects they match by type and Address. It then generates ids for device objects that
 * have no match, and only after that builds deletes, updates and creates, in that order. Every
 * pass pairs children the same way: it searches a copy of one side's child list for an address
 * match and sets each found entry to null, so one object is paired at most once. The SyncOptions
 * flags on each object decide which messages and which subtrees each pass handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;

namespace CSharpRunUtils.IntellectTree.Synchronization
{
    /// <summary>
    /// Синхронизирует два SyncObject.
    /// </summary>
    /// <remarks>
    /// Пример использования:
    /// var msgs = Synchronizer.Synchronize(intellectTreeObject.GetSyncObject(), deviceTreeObject.GetSyncObject());
    /// </remarks>
    internal static class Synchronizer
    {
        /// <summary>
        /// Вычисляет список сообщений для синхронизации объекта интеллекта с устройством.
        /// </summary>
        /// <param name="intellectSyncObject">Объект интеллекта.</param>
        /// <param name="deviceSyncObject">Объект устроцства.</param>
        /// <returns>Список необходимых сообщений.</returns>
        public static List<Msg> Synchronize(SyncObject intellectSyncObject, SyncObject deviceSyncObject)
        {
            // If either root is missing, the result is an empty list and both trees are left
            // untouched.
            if (intellectSyncObject == null || deviceSyncObject == null) return new List<Msg>();
            // The id passes must run before the message passes. Creates name their device parent
            // by Id, and generated ids must not clash with ids already copied from the platform.
            updateIds(intellectSyncObject, deviceSyncObject);
            createIds(intellectSyncObject, deviceSyncObject);
            // The three iterators are lazy, and ToList runs them here, after the id passes, so
            // every message reads the final ids. The order is all deletes, then all updates, then
            // all creates.
            return delete(intellectSyncObject, deviceSyncObject).Concat(update(intellectSyncObject, deviceSyncObject)).Concat(create(intellectSyncObject, deviceSyncObject)).ToList();
        }

        /// <summary>
        /// Обновляет идентификаторы объектов.
        /// </summary>
        /// <param name="intellectSyncObject">Объект интеллекта.</param>
        /// <param name="deviceSyncObject">Объект устройства.</param>
        private static void updateIds(SyncObject intellectSyncObject, SyncObject deviceSyncObject)
        {
            // The device object takes the platform id even when its children are not synchronized,
            // so later name and parent-id values use platform numbering.
            deviceSyncObject.Id = intellectSyncObject.Id;
            // Recursion follows the platform object's SyncChildren flag, so children of a platform
            // object without it keep their device ids.
            if (!intellectSyncObject.SyncOptions.HasFlag(SyncOptions.SyncChildren)) return;
            var intellectSyncObjectChildrenList = intellectSyncObject.GetChildren();
            var deviceSyncObjectChildrenList = deviceSyncObject.GetChildren();
            foreach (var childIntellectSyncObject in intellectSyncObjectChildrenList)
            {
                // The platform child compares its own Address keys against the device child. A
                // nulled entry never matches, because EqualsAddress returns false for null.
                var index = deviceSyncObjectChildrenList.FindIndex(x => childIntellectSyncObject.EqualsAddress(x));
                if (index < 0) continue;
                updateIds(childIntellectSyncObject, deviceSyncObjectChildrenList[index]);
                // Nulling the entry in the local copy stops a second platform child with the same
                // address from claiming the same device child. The tree itself is unchanged,
                // because GetChildren returns a new list.
                deviceSyncObjectChildrenList[index] = null;
            }
        }

        /// <summary>
        /// Ищет значения Id для создоваемых объектов интеллекта.
        /// </summary>
        /// <param name="intellectSyncObject">Объект интеллекта.</param>
        /// <param name="deviceSyncObject">Объект устройства.</param>
        private static void createIds(SyncObject intellectSyncObject, SyncObject deviceSyncObject)
        {
            // A null platform object means this device object has no counterpart; the caller gives
            // it a fresh id only when creation is allowed.
            if (intellectSyncObject == null)
            {
                // An unmatched device object without the Create flag is skipped together with its
                // whole subtree, just as create skips it.
                if (!deviceSyncObject.SyncOptions.HasFlag(SyncOptions.Create))
                    return;
            }
            // Here the device object's SyncChildren flag governs descent, unlike updateIds, which
            // reads the platform side.
            if (!deviceSyncObject.SyncOptions.HasFlag(SyncOptions.SyncChildren)) return;
            var intellectSyncObjectChildrenList = intellectSyncObject == null ? new List<SyncObject>() : intellectSyncObject.GetChildren();
            var deviceSyncObjectChildrenList = deviceSyncObject.GetChildren();
            foreach (var childDeviceSyncObject in deviceSyncObjectChildrenList)
            {
                // Matching runs from the device child's Address, so every key on the device side
                // must be present and equal on the platform child.
                var index = intellectSyncObjectChildrenList.FindIndex(x => childDeviceSyncObject.EqualsAddress(x));
                if (index >= 0)
                {
                    createIds(intellectSyncObjectChildrenList[index], childDeviceSyncObject);
                    intellectSyncObjectChildrenList[index] = null;
                }
                else
                {
                    // Ids are generated while walking the children in order, so each new sibling
                    // sees the ids already given to earlier ones. For example, two new children of
                    // one type under a parent with Id "7" and no existing "7.n" siblings get "7.1"
                    // and then "7.2".
                    if (childDeviceSyncObject.SyncOptions.HasFlag(SyncOptions.Create))
                        childDeviceSyncObject.Id = generateId(intellectSyncObject, childDeviceSyncObject);
                    // Passing null marks the whole subtree as new, so its children get ids built
                    // from the Id just set here.
                    createIds(null, childDeviceSyncObject);
                }
            }
        }

        /// <summary>
        /// Генерирует уникальный идентификатор для объекта интеллекта.
        /// </summary>
        /// <param name="intellectSyncObject">Объект интеллекта.</param>
        /// <param name="deviceSyncObject">Объект устройства.</param>
        /// <returns>Уникальный идентификатор для объекта интеллекта.</returns>
        private static string generateId(SyncObject intellectSyncObject, SyncObject deviceSyncObject)
        {
            // Each candidate is the device parent's Id, a dot and a counter starting at 1. The
            // first candidate not taken by a same-type child of the device parent or of the
            // platform parent wins. If the device parent already holds "4.1" and the platform
            // parent holds "4.2", the result is "4.3".
            for (var i = 1; i < int.MaxValue; i++)
            {
                var id = string.Format("{0}.{1}", deviceSyncObject.Parent.Id, i);
                if (deviceSyncObject.Parent.Contains(x => x.Type == deviceSyncObject.Type && x.Id == id)) continue;
                // The platform parent, when it exists, is checked for siblings of the same type too.
                if (intellectSyncObject != null && intellectSyncObject.Contains(x => x.Type == deviceSyncObject.Type && x.Id == id)) continue;
                return id;
            }
            // This is reached only if every counter up to int.MaxValue is taken, and the caller
            // then assigns the empty string as the Id.
            return string.Empty;
        }

        /// <summary>
        /// Вычисляет список сообщений для удаления объекта интеллекта.
        /// </summary>
        /// <param name="intellectSyncObject">Объект интеллекта.</param>
        /// <param name="deviceSyncObject">Объект устройства.</param>
        /// <returns>Список сообщений.</returns>
        private static IEnumerable<Msg> delete(SyncObject intellectSyncObject, SyncObject deviceSyncObject)
        {
            // A null device object means the platform object has no device counterpart. Only that
            // object gets a delete message, and its children are not visited.
            if (deviceSyncObject == null)
            {
                if (intellectSyncObject.SyncOptions.HasFlag(SyncOptions.Delete))
                    yield return CoreMessageHelper.GetDeleteObjectMessage(intellectSyncObject.Type, intellectSyncObject.Id);
            }
            else if (intellectSyncObject.SyncOptions.HasFlag(SyncOptions.SyncChildren))
            {
                var intellectSyncObjectChildrenList = intellectSyncObject.GetChildren();
                var childDeviceSyncObjectList = deviceSyncObject.GetChildren();
                foreach (var childIntellectSyncObject in intellectSyncObjectChildrenList)
                {
                    // Unmatched platform children recurse with null, so the branch above decides
                    // from their own Delete flag.
                    var index = childDeviceSyncObjectList.FindIndex(x => childIntellectSyncObject.EqualsAddress(x));
                    IEnumerable<Msg> msgs = null;
                    if (index >= 0)
                    {
                        msgs = delete(childIntellectSyncObject, childDeviceSyncObjectList[index]);
                        childDeviceSyncObjectList[index] = null;
                    }
                    else
                    {
                        msgs = delete(childIntellectSyncObject, null);
                    }
                    foreach (var msg in msgs)
                    {
                        yield return msg;
                    }
                }
            }
        }

        /// <summary>
        /// Вычисляет список сообщений для обновления объекта интеллекта.
        /// </summary>
        /// <param name="intellectSyncObject">Объект интеллекта.</param>
        /// <param name="deviceSyncObject">Объект устройства.</param>
        /// <returns>Список сообщений.</returns>
        private static IEnumerable<Msg> update(SyncObject intellectSyncObject, SyncObject deviceSyncObject)
        {
            // Parameters are computed before the flag check, so the children of a platform object
            // without Update are still visited.
            var parameters = getParamsForUpdate(intellectSyncObject, deviceSyncObject);
            if (parameters.Count > 0 && intellectSyncObject.SyncOptions.HasFlag(SyncOptions.Update))
                yield return CoreMessageHelper.GetUpdateObjectMessage(intellectSyncObject.Type, intellectSyncObject.Id, parameters);
            if (intellectSyncObject.SyncOptions.HasFlag(SyncOptions.SyncChildren))
            {
                var intellectSyncObjectChildrenList = intellectSyncObject.GetChildren();
                var childDeviceSyncObjectList = deviceSyncObject.GetChildren();
                foreach (var childIntellectSyncObject in intellectSyncObjectChildrenList)
                {
                    var index = childDeviceSyncObjectList.FindIndex(x => childIntellectSyncObject.EqualsAddress(x));
                    // Unmatched platform children are left to delete and unmatched device children
                    // to create, so update only walks matched pairs.
                    if (index < 0) continue;
                    foreach (var msg in update(childIntellectSyncObject, childDeviceSyncObjectList[index]))
                        yield return msg;
                    childDeviceSyncObjectList[index] = null;
                }
            }
        }

        /// <summary>
        /// Вычисляет список сообщений для создания объекта интеллекта.
        /// </summary>
        /// <param name="intellectSyncObject">Объект интеллекта.</param>
        /// <param name="deviceSyncObject">Объект устройства.</param>
        /// <returns>Список сообщений.</returns>
        private static IEnumerable<Msg> create(SyncObject intellectSyncObject, SyncObject deviceSyncObject)
        {
            if (intellectSyncObject == null)
            {
                if (!deviceSyncObject.SyncOptions.HasFlag(SyncOptions.Create)) yield break;
                // The parent Id comes from the device tree, which by now holds either the platform
                // id copied by updateIds or one made by createIds.
                yield return CoreMessageHelper.GetCreateObjectMessage(deviceSyncObject.Type, deviceSyncObject.Id, deviceSyncObject.Parent.Id, getParamsForCreate(deviceSyncObject));
            }
            // Descent follows the device object's flag. For a new object the platform list is
            // empty, so every child takes the create(null, ...) path.
            if (deviceSyncObject.SyncOptions.HasFlag(SyncOptions.SyncChildren))
            {
                var childIntellectSyncObjectList = intellectSyncObject == null ? new List<SyncObject>() : intellectSyncObject.GetChildren();
                var childDeviceSyncObjectList = deviceSyncObject.GetChildren();
                foreach (var childDeviceSyncObject in childDeviceSyncObjectList)
                {
                    var index = childIntellectSyncObjectList.FindIndex(x => childDeviceSyncObject.EqualsAddress(x));
                    IEnumerable<Msg> msgs = null;
                    if (index >= 0)
                    {
                        msgs = create(childIntellectSyncObjectList[index], childDeviceSyncObject);
                        childIntellectSyncObjectList[index] = null;
                    }
                    else
                    {
                        msgs = create(null, childDeviceSyncObject);
                    }
                    foreach (var msg in msgs)
                        yield return msg;
                }
            }
        }

        /// <summary>
        /// Вычисляет список параметров интеллекта для обновления.
        /// </summary>
        /// <param name="intellectSyncObject">Объект интеллекта.</param>
        /// <param name="deviceSyncObject">Объект устройства.</param>
        /// <returns>Словарь параметров интеллекта.</returns>
        private static Dictionary<string, object> getParamsForUpdate(SyncObject intellectSyncObject, SyncObject deviceSyncObject)
        {
            // The values mix types: the name is a string, counts are ints, and all other entries
            // are the SyncParam objects as stored.
            var parameters = new Dictionary<string, object>();
            // The name is compared only when both sides have one. The expected value is the device
            // name, a space and the current Id, so a device name "Pump" with Id "12" gives "Pump
            // 12".
            if (!string.IsNullOrEmpty(intellectSyncObject.Name) && !string.IsNullOrEmpty(deviceSyncObject.Name))
            {
                var name = string.Format("{0} {1}", deviceSyncObject.Name, deviceSyncObject.Id);
                if (intellectSyncObject.Name != name)
                    parameters["name"] = name;
            }
            // Only device options are checked. An option that is missing on the platform side, or
            // whose text form differs, is sent; platform-only options are ignored.
            foreach (var option in deviceSyncObject.Options)
            {
                SyncParam param = null;
                if (!intellectSyncObject.Options.TryGetValue(option.Key, out param) || !option.Value.Equals(param))
                    parameters[option.Key] = option.Value;
            }
            foreach (var table in deviceSyncObject.Tables)
            {
                SyncTable intellectTable = null;
                // Tables compare by columns in order and by rows in any order. When they differ,
                // the whole device table is sent, not just the changed cells.
                if (!intellectSyncObject.Tables.TryGetValue(table.Key, out intellectTable) || !table.Value.Equals(intellectTable))
                {
                    for (var i = 0; i < table.Value.RowsCount; i++)
                    {
                        var record = table.Value.GetRecord(i);
                        for (var j = 0; j < table.Value.ColumnsCount; j++)
                        {
                            // Each cell becomes the key "table.column.row". A table "t" with
                            // columns "a" and "b" and two rows yields t.a.0, t.b.0, t.a.1 and
                            // t.b.1.
                            parameters[string.Format("{0}.{1}.{2}", table.Key, table.Value.GetColumnName(j), i)] = record[j];
                        }
                    }
                    for (var j = 0; j < table.Value.ColumnsCount; j++)
                    {
                        // Every column also gets a "table.column.count" key holding the row count,
                        // so the example above adds t.a.count and t.b.count, both 2.
                        parameters[string.Format("{0}.{1}.count", table.Key, table.Value.GetColumnName(j))] = table.Value.RowsCount;
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Вычисляет список необходимых параметров для создания объекта интеллекта.
        /// </summary>
        /// <param name="syncObject">Объект устройства.</param>
        /// <returns>Словарь параметров интеллекта.</returns>
        private static Dictionary<string, object> getParamsForCreate(SyncObject syncObject)
        {
            var parameters = new Dictionary<string, object>();
            // Unlike update, a new object gets every Address, Option and Table value. The name
            // uses the same "name Id" form with the generated Id.
            if (!string.IsNullOrEmpty(syncObject.Name))
                parameters["name"] = string.Format("{0} {1}", syncObject.Name, syncObject.Id);
            foreach (var pair in syncObject.Address)
                parameters[pair.Key] = pair.Value;
            // Options are written after Address, so an option with the same key as an address
            // entry replaces it.
            foreach (var pair in syncObject.Options)
                parameters[pair.Key] = pair.Value;
            foreach (var pair in syncObject.Tables)
            {
                for (var i = 0; i < pair.Value.RowsCount; i++)
                {
                    var record = pair.Value.GetRecord(i);
                    for (var j = 0; j < pair.Value.ColumnsCount; j++)
                    {
                        parameters[string.Format("{0}.{1}.{2}", pair.Key, pair.Value.GetColumnName(j), i)] = record[j];
                    }
                }
                for (var j = 0; j < pair.Value.ColumnsCount; j++)
                {
                    parameters[string.Format("{0}.{1}.count", pair.Key, pair.Value.GetColumnName(j))] = pair.Value.RowsCount;
                }
            }
            return parameters;
        }
    }
}
