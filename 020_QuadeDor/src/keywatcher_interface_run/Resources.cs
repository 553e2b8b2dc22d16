/*
 * Defines the string names used in messages: event names and their parameter keys, object types,
 * incoming reactions and their parameter keys, and outgoing reactions and their parameter keys.
 * Keys ending in ".{0}" are format patterns filled with an item index, and each is paired with a
 * ".count" key holding the number of items.
 */
namespace QuadeDor.keywatcher_interface_run
{
    /// <summary>
    /// События
    /// </summary>
    internal static class KWIEvents
    {
        //События
        internal const string SEND_REACT = "SEND_REACT";
        /// <summary>
        /// Takes the FILENAME, RELATIVE and FILE_TO parameters grouped below.
        /// </summary>
        internal const string GET_FILE = "GET_FILE";
    }

    /// <summary>
    /// Параметры событий
    /// </summary>
    internal static class KWIEventsParams
    {
        /// <summary>событие SEND_REACT </summary>
        internal const string SR_OBJECTTYPE = "sr_objecttype";
        /// <summary>
        /// These keys, together with SR_OBJECTTYPE, carry the target object's type and id and the
        /// reaction name for a SEND_REACT event.
        /// </summary>
        internal const string SR_OBJECTID = "sr_objectid";
        internal const string SR_REACT = "sr_react";

        /// <summary>событие GET_FILE</summary>
        internal const string FILENAME = "filename";
        internal const string RELATIVE = "relative";
        internal const string FILE_TO = "file_to";
    }

    /// <summary>
    /// Типы объектов
    /// </summary>
    internal static class KWIObjects
    {
        /// <summary>
        /// Used as message type strings, which App.SendMessage requires to be non-empty.
        /// </summary>
        internal const string KEYWATCHER_INTERFACE = "KEYWATCHER_INTERFACE";
        internal const string KEYWATCHER = "KEYWATCHER";
    }

    /// <summary>
    /// Реакции
    /// </summary>
    internal static class KWIReacts
    {
        /// <summary>
        /// These are reaction names, kept separate from the outgoing names in KWISendReacts.
        /// </summary>
        internal const string SHOW_DIALOG = "SHOW_DIALOG";
        internal const string HIDE_DIALOG = "HIDE_DIALOG";
        internal const string FILE_SENT = "FILE_SENT";
        internal const string ACTIVATE = "ACTIVATE";
        internal const string DEACTIVATE = "DEACTIVATE";

    }

    /// <summary>
    /// Параметры реакций
    /// </summary>
    internal static class KWIReactsParams
    {
        //SHOW_DIALOG   
        internal const string TRANSACTION_ID = "transaction_id";

        //пользователь
        internal const string USER_ID = "user_id";
        internal const string USER_NAME = "user_name";
        internal const string USER_SURNAME = "user_surname";
        internal const string USER_PATRONYMIC = "user_patronymic";
        internal const string USER_DEPARTMENT = "user_department";
        internal const string USER_POST = "user_post";
        internal const string USER_IS_LOCKED = "user_is_locked";
        internal const string USER_EXPIRED = "user_expired";
        internal const string USER_IS_EXPIRED = "user_is_expired"; 

        //закрепленные ключи
        internal const string KEYS_COUNT = "KEYS.count";
        /// <summary>
        /// These are index patterns. string.Format(KEYS_ID_N, 3) gives "KEYS.id.3", and KEYS_COUNT
        /// holds the number of such entries.
        /// </summary>
        internal const string KEYS_ID_N = "KEYS.id.{0}";
        internal const string KEYS_NAME_N = "KEYS.name.{0}";
        internal const string KEYS_INVENTORY_N = "KEYS.inventory.{0}";
        internal const string KEYS_ACCESS_N = "KEYS.access.{0}"; //строка с номерами групп, к которым относится данный ключ 1,2; группы разделяются символом - ,

        //закрепленные группы
        internal const string GROUPS_COUNT = "GROUPS.count";
        /// <summary>
        /// Groups use the same count-plus-index scheme as keys, for example "GROUPS.name.0".
        /// </summary>
        internal const string GROUPS_ID_N = "GROUPS.id.{0}";
        internal const string GROUPS_NAME_N = "GROUPS.name.{0}";
        internal const string GROUPS_ACCESS_N = "GROUPS.access.{0}";

        // получатели изъятия
        internal const string DEST_TYPE = "dest_type";
        /// <summary>
        /// This key is paired with DEST_TYPE to name the receiver of removed keys.
        /// </summary>
        internal const string DEST_ID = "dest_id";
    }

    /// <summary>
    /// Посылаемые реакции
    /// </summary>
    internal static class KWISendReacts
    {
        internal const string REMOVE_KEYS = "REMOVE_KEYS";
        internal const string REMOVE_GROUP = "REMOVE_GROUP";
        internal const string RETURN_KEYS = "RETURN_KEYS";
        internal const string CANCEL = "CANCEL";
    }

    /// <summary>
    /// Параметры посылаемых реакций
    /// </summary>
    internal static class KWISendReactsParams
    {
        //REMOVE_KEYS
        internal const string TRANSACTION_ID = "transaction_id";
        /// <summary>
        /// These strings match the key-list keys in KWIReactsParams, so incoming and outgoing key
        /// lists share the same naming.
        /// </summary>
        internal const string KEYS_COUNT = "KEYS.count";
        internal const string KEYS_ID_N = "KEYS.id.{0}";

        //REMOVE_GROUP
        internal const string GROUP = "group";
        /// <summary>
        /// This key is sent with GROUP in a REMOVE_GROUP reaction.
        /// </summary>
        internal const string COUNT_KEYS = "count_keys";
    }
}
