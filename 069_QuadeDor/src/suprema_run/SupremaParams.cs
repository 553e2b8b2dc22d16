/*
 * Parameter names as string constants. The first group begins with an underscore. The rest are
 * plain names grouped by topic: template and fingerprints, writing users, date range, event
 * reading and database import.
 */
namespace QuadeDor.suprema_run {
    static class SupremaParams {
        /// <summary>
        /// These underscore-prefixed keys run from TYPE to SUPPORT_ACTUALITY_USERS, set apart from
        /// the plain keys that follow.
        /// </summary>
        internal const string TYPE = "_type";
        internal const string ID = "_id";
        internal const string IP = "_ip";
        internal const string PORT = "_port";
        internal const string AUTORECONNECT = "_autoreconnect";
        internal const string AUTORECONNECT_TIME = "_autoreconnect_time";
        internal const string WRITE_USER_OPTION = "_write_user_option";
        internal const string WRITE_DATA_OPTION = "_write_data_option";
        internal const string IGNORE_USERS_NEVER_ACCESS_LEVEL = "_ignore_users_never_access_level";
        internal const string SUPPORT_ACTUALITY_USERS = "_support_actuality_users";

        internal const string SUPREMA_TEMPLATE = "suprema_template";

        /// <summary>
        /// SUPREMA_FINGERPRINTS_COUNT pairs with SUPREMA_FINGERPRINTS, SUPREMA_SECURITY_LEVEL and
        /// SUPREMA_BYPASS_CARD under one shared prefix.
        /// </summary>
        internal const string SUPREMA_FINGERPRINTS = "suprema_fingerprints";
        internal const string SUPREMA_FINGERPRINTS_COUNT = "suprema_fingerprints_count";
        internal const string SUPREMA_SECURITY_LEVEL = "suprema_security_level";
        internal const string SUPREMA_BYPASS_CARD = "suprema_bypass_card";

        /// <summary>
        /// Type and id keys come in pairs, here and for GET_EVENTS, like the type and id that
        /// IConnection.GetDevice takes.
        /// </summary>
        internal const string WRITE_USERS_TYPE = "write_users_type";
        internal const string WRITE_USERS_ID = "write_users_id";

        /// <summary>
        /// Begin and end keys bound a date-time range.
        /// </summary>
        internal const string DATE_TIME_BEGIN = "date_time_begin";
        internal const string DATE_TIME_END = "date_time_end";

        internal const string GET_EVENTS_TYPE = "get_events_type";
        internal const string GET_EVENTS_ID = "get_events_id";

        /// <summary>
        /// Server, database, credentials, index field and department keys belong together as one
        /// connection set.
        /// </summary>
        internal const string SERVER_ADDRESS = "server_address";
        internal const string DATABASE_NAME = "database_name";
        internal const string LOGIN = "login";
        internal const string PASSWORD = "password";
        internal const string INDEX_FIELD = "index_field";
        internal const string DEPARTMENT_ID = "department_id";
    }
}
