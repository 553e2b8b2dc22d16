/*
 * Represents an extra identifier that belongs to a Person. It can be built from a server message,
 * from a database row, or by hand through Create. Both Parse methods find the owner by matching
 * the parent id against Person.CoreId, and they return null when that id is blank or no person
 * matches. Custom parameter values are taken either from message parameters named after
 * Info.CustomColumns or from the trailing columns of the database row. GetDatabaseParams turns the
 * object back into named values for saving, and Clone goes through the copy constructor, which
 * keeps the same Owner reference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AM.Extension.Infrastructure;
using DRAREREX.Misc;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.StorageObjects
{
    /// <summary>
    /// Дополнительный идентификатор
    /// </summary>
    internal class CustomIdentifier : StorageParamsObject, ICloneable
    {
        /// <summary>
        /// Владелец идентификатора
        /// </summary>
        internal readonly Person Owner;

        /// <summary>
        /// Конструктор для объекта, полученного с сервера
        /// </summary>
        private CustomIdentifier(Info info, Person owner, string coreId, Guid guid, string name, int flags, Msg paramsMsg)
            : base(info, coreId, guid, paramsMsg)
        {
            Owner = owner;
            Name = name;
            CoreFlags = flags;
        }

        /// <summary>
        /// Конструктор для объекта, полученного из БД
        /// </summary>
        private CustomIdentifier(Info info, Person owner, string coreId, Guid guid, string name, int flags, Dictionary<string, string> paramsSync)
            : base(info, coreId, guid, paramsSync)
        {
            Owner = owner;
            Name = name;
            CoreFlags = flags;
        }

        /// <summary>
        /// Конструктор копии объекта
        /// </summary>
        internal CustomIdentifier(CustomIdentifier source)
            : base(source)
        {
            Owner = source.Owner;
        }

        /// <summary>
        /// Разобрать из сообщения с сервера
        /// </summary>
        internal static CustomIdentifier Parse(Msg msg, Storage storage)
        {
            // parent_id carries the owner's CoreId; when it is blank there is no one to attach the
            // identifier to, so nothing is built.
            var personId = msg.GetParam("parent_id");
            if (string.IsNullOrWhiteSpace(personId))
            {
                return null;
            }

            // The first person with a matching CoreId wins, and an unknown owner yields null
            // rather than an identifier without an owner.
            var owner = storage.Persons.FirstOrDefault(p => p.CoreId == personId);
            return owner == null
                ? null
                : new CustomIdentifier(
                    storage.ObjParamsInfos[msg.GetParam("objtype")],
                    owner, msg.GetParam("objid"),
                    CoreUtils.GetGuidFromMessage(msg, "guid"),
                    msg.GetParam("name"),
                    msg.GetParamAsInt32("flags"),
                    msg);
        }

        /// <summary>
        /// Разобрать из БД
        /// </summary>
        internal static CustomIdentifier Parse(Info info, IEnumerable<Person> owners, List<string> values)
        {
            // getCustomParams returns null when the row's value count differs from common plus
            // custom column count, so a malformed row is dropped before any owner lookup.
            var customParams = getCustomParams(info, values);
            if (customParams == null) return null;

            // The common row values come first: [0] id, [1] guid, [2] name, [3] flags, [4] owner
            // id; custom values follow after ExpectedCommonColumns.
            var personId = values[4];
            if (string.IsNullOrWhiteSpace(personId)) return null;

            var owner = owners.FirstOrDefault(p => p.CoreId == personId);
            return owner == null
                ? null
                : new CustomIdentifier(info, owner, values[0], CoreUtils.ParseGuid(values[1]), values[2], CoreUtils.ParseInt(values[3], 0), customParams);
        }

        /// <summary>
        /// Копия объекта
        /// </summary>
        public object Clone()
        {
            return new CustomIdentifier(this);
        }

        /// <summary>
        /// Создание объекта вручную
        /// </summary>
        internal static CustomIdentifier Create(Person owner, Info info)
        {
            // A hand-made identifier has no server id or name yet, flags 0, no parameters and a
            // fresh Guid.
            return new CustomIdentifier(info, owner, string.Empty, Guid.NewGuid(), string.Empty, 0, new Dictionary<string, string>());
        }

        /// <summary>
        /// Получить параметры, необходимые для сохранения в БД
        /// </summary>
        internal override Dictionary<string, object> GetDatabaseParams()
        {
            // Only custom columns that have a key in Parameters are copied, so a missing parameter
            // is left out instead of being written as null.
            var result = DBInfo.CustomColumns.Where(c => Parameters.ContainsKey(c.Name)).ToDictionary(c => c.Name, c => Parameters[c.Name] as object);
            result["parent_id"] = Owner.CoreId;
            // The "B" format writes the Guid in braces.
            result["guid"] = CoreGuid.ToString("B");
            // A blank Name is left out of the dictionary rather than written as empty.
            if (!string.IsNullOrWhiteSpace(Name))
            {
                result["name"] = Name;
            }
            result["flags"] = CoreFlags;
            return result;
        }
    }
}
