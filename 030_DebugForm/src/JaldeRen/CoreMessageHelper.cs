using DRAREREX.Misc;
using SharpHandlers;
using System.Collections.Generic;
using System.Linq;

namespace JaldeRen
{
    /// <summary>
    /// Helper to handle core messages.
    /// </summary>
    public static class CoreMessageHelper
    {
        /// <summary>
        /// Создает сообщение на установку состояния объекта
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="objectId"></param>
        /// <param name="states"></param>
        /// <returns></returns>
        public static Msg GetSetStateMessage(string objectType, string objectId, params string[] states)
        {
            // The state parameter joins the states with "|", e.g. ("ON", "ARMED") becomes
            // "ON|ARMED". With no states it becomes an empty string.
            Msg message = new Msg("CORE", string.Empty, "SET_STATE", string.Empty);
            message.SetParam("objtype", objectType);
            message.SetParam("objid", objectId);
            message.SetParam("state", string.Join("|", states));
            return message;
        }

        /// <summary>
        /// Create message with parameters.
        /// </summary>
        public static Msg CreateMessage(string sourceType, string sourceId, string action, Dictionary<string, object> parameters = null)
        {
            Msg msg = new Msg(sourceType, sourceId, action);
            setMessageParameters(parameters, msg);
            return msg;
        }

        /// <summary>
        /// Set parameters for message from dictionary of parameters.
        /// </summary>
        private static void setMessageParameters(Dictionary<string, object> parameters, Msg message)
        {
            // A null dictionary adds no parameters. The message is still valid.
            if (parameters == null) { return; }

            foreach (var param in parameters)
            {
                if (param.Value == null)
                {
                    // A null value is sent as an empty string, so the key is still present in the
                    // message.
                    message.SetParam(param.Key, string.Empty);
                }
                else if (param.Value.GetType() == typeof(bool))
                {
                    // Bools are sent as 1 or 0, not as the "True" or "False" that ToString would
                    // give.
                    message.SetParamInt(param.Key, ((bool)param.Value) == true ? 1 : 0);
                }
                else
                {
                    // ToString uses the current culture for numbers and dates, so 1.5 may be sent
                    // as "1,5".
                    message.SetParam(param.Key, param.Value.ToString());
                }
            }
        }

        /// <summary>
        /// Создает сообщение на обновление параметров для объекта
        /// </summary>
        /// <param name="objectType">Тип обновляемого объекта</param>
        /// <param name="objectId">ИД обновляемого объекта</param>
        /// <param name="parameters">Параметры обновления</param>
        /// <returns></returns>
        public static Msg GetUpdateObjectMessage(string objectType, string objectId, Dictionary<string, object> parameters)
        {
            Msg message = new Msg("CORE", string.Empty, "UPDATE_OBJECT");
            message.SetParam("objtype", objectType);
            message.SetParam("objid", objectId);
            // Dictionary entries are set after objtype and objid, so keys with the same name reach
            // SetParam last.
            setMessageParameters(parameters, message);
            return message;
        }

        /// <summary>
        /// Создает сообщение на создание нового объекта с id=parentId
        /// </summary>
        /// <param name="objectType">Тип создаваемого объекта</param>
        /// <param name="objectId">ИД создаваемого объекта, если null то в ядро ничего не передаётся</param>
        /// <param name="parentId">ИД родительского объекта</param>
        /// <param name="parameters">Параметры создаваемого объекта</param>
        /// <returns></returns>
        public static Msg GetCreateObjectMessage(string objectType, string objectId, string parentId, Dictionary<string, object> parameters)
        {
            Msg message = new Msg("CORE", string.Empty, "CREATE_OBJECT");
            message.SetParam("parent_id", parentId);
            message.SetParam("objtype", objectType);
            // A null or empty objectId adds no objid parameter at all. The overload without
            // objectId relies on this.
            if (!string.IsNullOrEmpty(objectId)) { message.SetParam("objid", objectId); }
            setMessageParameters(parameters, message);
            return message;
        }

        /// <summary>
        /// Создает сообщение на создание нового объекта с id=parentId
        /// </summary>
        /// <param name="objectType">Тип создаваемого объекта</param>
        /// <param name="parentId">ИД родительского объекта</param>
        /// <param name="parameters">Параметры создаваемого объекта</param>
        /// <returns></returns>
        public static Msg GetCreateObjectMessage(string objectType, string parentId, Dictionary<string, object> parameters)
        {
            // Passing null for objectId leaves the objid parameter out of the message.
            return GetCreateObjectMessage(objectType, null, parentId, parameters);
        }

        public static Msg GetDeleteObjectMessage(string objectType, string objectId)
        {
            Msg message = new Msg("CORE", string.Empty, "DELETE_OBJECT");
            message.SetParam("objid", objectId);
            message.SetParam("objtype", objectType);
            return message;
        }

        /// <summary>
        /// Создает любое сообщение с указанными параметрами
        /// </summary>
        /// <param name="objectType">Тип получателя</param>
        /// <param name="objectId">ИД получателя</param>
        /// <param name="action">Действие</param>
        /// <param name="parameters">Параметры</param>
        /// <returns></returns>
        public static Msg GetMessage(string objectType, string objectId, string action, Dictionary<string, object> parameters)
        {
            Msg message = new Msg(objectType, objectId, action);
            setMessageParameters(parameters, message);
            return message;
        }
    }
}
