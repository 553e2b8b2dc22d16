/*
 * Represents a PIN generator object that carries only the common fields: id, guid, name and flags,
 * with the type name fixed to "PinGenerator". It is built either from a server message, where the
 * core type comes from objtype, or from a database row, where the caller supplies the core type.
 */
using System.Collections.Generic;
using DRAREREX.Misc;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.StorageObjects
{
    /// <summary>
    /// PIN-генератор
    /// </summary>
    internal class PinGenerator : StorageObject
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        internal PinGenerator(string coreType, string coreId, System.Guid guid, string name, int flags) : base(
            coreType, coreId, guid, "PinGenerator")
        {
            Name = name;
            CoreFlags = flags;
        }

        /// <summary>
        /// Разобрать объект из сообщения
        /// </summary>
        internal static PinGenerator Parse(Msg msg, Storage storage)
        {
            // Every field comes from a message parameter of the same name; objtype becomes the
            // core type.
            return new PinGenerator(
                msg.GetParam("objtype"),
                msg.GetParam("objid"),
                CoreUtils.GetGuidFromMessage(msg, "guid"),
                msg.GetParam("name"),
                msg.GetParamAsInt32("flags"));
        }

        /// <summary>
        /// Разобрать объект из данных, полученных из БД
        /// </summary>
        internal static PinGenerator Parse(string coreType, List<string> values)
        {
            PinGenerator result = null;
            // A database row must hold exactly 4 values: [0] id, [1] guid, [2] name, [3] flags.
            // Any other count yields null.
            if (values.Count == 4)
            {
                result = new PinGenerator(coreType, values[0], CoreUtils.ParseGuid(values[1]), values[2], CoreUtils.ParseInt(values[3], 0));
            }
            return result;
        }
    }
}
