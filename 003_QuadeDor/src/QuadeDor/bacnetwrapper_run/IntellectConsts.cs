/*
 * Groups fixed names into nested static classes: general formats and a port number, event names,
 * name prefixes, object type names, parameter names per object kind, reaction names and connection
 * states. All members are compile-time constants, so a change reaches every use after a rebuild.
 */
namespace QuadeDor.bacnetwrapper_run
{
    /// <summary>
    /// This class holds only nested classes and is never instantiated. Members are reached by paths
    /// such as IntellectConsts.Events.CHECK_INIT.
    /// </summary>
    internal static class IntellectConsts
    {
        /// <summary>
        /// Содержит константы.
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// порт.
            /// </summary>
            internal const int PORT = 2285;
            /// <summary>
            /// Формат имени файла конфигурации с использованием его идентификатора.
            /// </summary>
            internal const string FORMAT_FILE_XML = "{0}.xml";
            /// <summary>
            /// Формат имени.
            /// </summary>
            internal const string FORMAT_NAME_PROVIDE = "{0}_{1}";
        }

        /// <summary>
        /// Содержит события.
        /// </summary>
        internal static class Events
        {
            /// <summary>
            /// Событие поиска устройств.
            /// </summary>
            internal const string SEARCH_DEVICES_START = "SEARCH_DEVICES_START";
            /// <summary>
            /// Событие поиска устройств.
            /// </summary>
            internal const string SEARCH_DEVICES_FINISH = "SEARCH_DEVICES_FINISH";
            /// <summary>
            /// Событие поиска устройств.
            /// </summary>
            internal const string SEARCH_DEVICES = "SEARCH_DEVICES";
            /// <summary>
            /// Событие поиска устройств.
            /// </summary>
            internal const string SEARCH_DEVICES_IN_PROCESS = "SEARCH_DEVICES_IN_PROCESS";

            /// <summary>
            /// Each operation has a SUCCESS and a FAIL name, and the value of each constant is the
            /// same as its own identifier.
            /// </summary>
            internal const string SUBSCRIBE_SUCCESS = "SUBSCRIBE_SUCCESS";
            internal const string SUBSCRIBE_FAIL = "SUBSCRIBE_FAIL";

            internal const string UNSUBSCRIBE_SUCCESS = "UNSUBSCRIBE_SUCCESS";
            internal const string UNSUBSCRIBE_FAIL = "UNSUBSCRIBE_FAIL";

            internal const string READ_PROPERTIES_SUCCESS = "READ_PROPERTIES_SUCCESS";
            internal const string READ_PROPERTIES_FAIL = "READ_PROPERTIES_FAIL";

            internal const string SET_VALUE_SUCCESS = "SET_VALUE_SUCCESS";
            internal const string SET_VALUE_FAIL = "SET_VALUE_FAIL";

            internal const string CHECK_INIT = "CHECK_INIT";

            internal const string PROVIDER_MESSAGE = "PROVIDER_MESSAGE";
            /// <summary>
            /// Provider is nested in Events, so its member is reached as Events.Provider.ERROR. Its
            /// value "ERROR" carries no prefix from the class name.
            /// </summary>
            internal static class Provider
            {
                internal const string ERROR = "ERROR";
            }

            /// <summary>
            /// Rule.RULE_DATA_ERROR keeps the prefix inside its value, unlike Provider.ERROR.
            /// </summary>
            internal static class Rule
            {
                internal const string RULE_DATA_ERROR = "RULE_DATA_ERROR";
            }
        }

        /// <summary>
        /// The three prefixes share "pr_" and differ only in the middle word, so a check for one
        /// full prefix does not match the others.
        /// </summary>
        internal static class Markers
        {
            internal const string MARKER_PARAM = "pr_param_";
            internal const string MARKER_EVENT = "pr_event_";
            internal const string MARKER_STATE = "pr_state_";
        }

        /// <summary>
        /// Содержит типы объектов интеллекта.
        /// </summary>
        internal static class Objects
        {
            /// <summary>
            /// The values are the same as the identifiers, so a type string read back can be
            /// compared directly with these constants.
            /// </summary>
            internal const string BACNET = "BACNET";
            internal const string BACNET_DEVICE = "BACNET_DEVICE";
            internal const string BACNET_OBJECT = "BACNET_OBJECT";
            internal const string BACNET_PROPERTY = "BACNET_PROPERTY";
            internal const string BACNET_RULE = "BACNET_RULE";

            internal const string BACNET_PROVIDER = "BACNET_PROVIDER";
            internal const string BACNET_PROVIDER_PROP = "BACNET_PROVIDER_PROP";

            /// <summary>
            /// The three rule kinds use short values without the BACNET_ prefix that the other
            /// types carry.
            /// </summary>
            internal const string RULE_EVENTS = "EVENTS";
            internal const string RULE_STATES = "STATES";
            internal const string RULE_INDICATORS = "INDICATORS";
        }

        /// <summary>
        /// Содержит константы имен параметров объектов интеллекта.
        /// </summary>
        internal static class Params
        {
            /// <summary>
            /// Parameter names are grouped by object kind under the class names as written, and
            /// most of them start with an underscore.
            /// </summary>
            internal static class Bachet
            {
                /// <summary>
                /// Время поиска устройств.
                /// </summary>
                internal const string SEARCH_TIME = "_search_time";
            }

            internal static class BachetDevice
            {
                internal const string IP_ADDRESS = "_ip_address";
                internal const string IP_PORT = "_ip_port";
                /// <summary>
                /// The device parameters are address, port and id, each with a leading underscore.
                /// </summary>
                internal const string DEVICE_ID = "_device_id";
            }

            internal static class BachetObject
            {
                internal const string OBJECT_TYPE = "_object_type";
                internal const string OBJECT_ID = "_object_id";
                internal const string SUBSCRIBE = "_subscribe";
                internal const string UPDATE_TIME = "_update_time";
            }

            internal static class BachetProperty
            {
                internal const string PROPERTY_TYPE = "_property_type";
                internal const string VALUE_TYPE = "_value_type";
                internal const string VALUE = "_value";
                internal const string SEND_VALUE_TO_MAP = "_send_value_to_map";
                internal const string RULE = "_rule";
                /// <summary>
                /// These two names have no leading underscore, unlike the others in this group.
                /// </summary>
                internal const string VALUE_NAME = "value_name";
                internal const string VALUE_NAME_TYPE = "value_name_type";
            }

            internal static class BachetRule
            {
                /// <summary>
                /// These are rule-level bounds; the indicator entries have their own "_min" and
                /// "_max" names in BachetRuleIndicators.
                /// </summary>
                internal const string INDICATORS_MIN = "_indicators_min";
                internal const string INDICATORS_MAX = "_indicators_max";
            }

            internal static class BachetRuleEvents
            {
                /// <summary>
                /// BachetRuleEvents, BachetRuleIndicators and BachetRuleStates all reuse "_number",
                /// "_enable", "_sign" and "_value", so a parameter name alone does not tell which
                /// rule kind it belongs to.
                /// </summary>
                internal const string NUMBER = "_number";
                internal const string ENABLE = "_enable";
                internal const string SIGN = "_sign";
                /// <summary>
                /// This has the same value as BachetProperty.VALUE.
                /// </summary>
                internal const string VALUE = "_value";
                internal const string EVENT = "_event";
                internal const string EVENT_TEXT = "_event_text";
            }

            internal static class BachetRuleIndicators
            {
                internal const string MIN = "_min";
                internal const string MAX = "_max";
                internal const string NUMBER = "_number";
                internal const string ENABLE = "_enable";
                internal const string SIGN = "_sign";
                internal const string VALUE = "_value";
                internal const string COLOR_R = "_color_r";
                internal const string COLOR_G = "_color_g";
                internal const string COLOR_B = "_color_b";
            }

            internal static class BachetRuleStates
            {
                internal const string NUMBER = "_number";
                internal const string ENABLE = "_enable";
                internal const string SIGN = "_sign";
                internal const string VALUE = "_value";
                internal const string STATE = "_state";
            }
            internal static class BacnetProvider
            {
                /// <summary>
                /// The provider parameter names carry no leading underscore.
                /// </summary>
                internal const string PROVIDE_OBJ_TYPE = "provide_obj_type";
                internal const string PROVIDE_OBJ_ID = "provide_obj_id";
                internal const string DESCRIPTION = "description";
                internal const string APDU_TIMEOUT = "apdu_timeout";
                internal const string APDU_RETRIES = "apdu_retries";
                internal const string MAX_APDU_LENGTH_ACCEPTED = "max_apdu_length_accepted";
                /// <summary>
                /// This is a parameter name string, separate from the numeric Consts.PORT.
                /// </summary>
                internal const string PORT = "port";

                internal const string STATE = "state";
                internal const string OBJTYPE = "objtype";
                internal const string INTOBJID = "int_obj_id";
            }
            /// <summary>
            /// This class shares its name with the top-level Reacts below. Inside Params it is
            /// Params.Reacts and holds a parameter name, not a reaction.
            /// </summary>
            internal static class Reacts
            {
                internal const string VALUE = "value";
            }
        }

        /// <summary>
        /// Содержит константы реакций.
        /// </summary>
        internal static class Reacts
        {
            /// <summary>
            /// This is the same string as Events.SEARCH_DEVICES, so an event and a reaction with
            /// this name cannot be told apart by value alone.
            /// </summary>
            internal const string SEARCH_DEVICES = "SEARCH_DEVICES";
            internal const string READ_CFG = "READ_CFG";
            internal const string SET_VALUE = "SET_VALUE";
            internal const string UPDATE_PROVIDE_PARAMS = "UPDATE_PROVIDE_PARAMS";
            internal const string REINIT = "REINIT";
            internal const string STATE_CHANGED = "STATE_CHANGED";
        }

        /// <summary>
        /// Содержит константы состояний.
        /// </summary>
        internal static class States
        {
            /// <summary>
            /// As elsewhere in this class, each state value is the same as its identifier.
            /// </summary>
            internal const string CONNECTED = "CONNECTED";
            internal const string DISCONNECTED = "DISCONNECTED";
        }
    }
}
