/*
 * Gives names to the numeric event codes in host panel event messages. The codes are grouped by
 * subject: task control, card database, access decisions, interface and local functions, message
 * upload, timers and limits, time setting and commands. Many values repeat across groups, so a
 * code number alone does not identify one constant. As compile-time constants of equal value, two
 * of them can't both label cases in the same C# switch.
 */
namespace Lorroto.VertXUtils
{
    /// <summary>
    /// Holds Event Code constants used by the Host panel

    /// </summary>
    class EventCodeConsts
    {
        /// <summary>
        /// START_TASK is 1, while RESTART_TASK and STOP_TASK further down are 22 and 23.
        /// </summary>
        internal const int EVENT_CODE_START_TASK = 1;
        
        /// <summary>
        /// The card database codes take values 22 and 26 to 28, then 40, 50 and 55. Of these, 22
        /// matches RESTART_TASK, 26 matches UPLOAD_MSG_BY_ID, and so on.
        /// </summary>
        internal const int EVENT_CODE_CARD_NOT_FOUND = 22;
        
        internal const int EVENT_CODE_UNKNOWN_READER = 26;
        
        internal const int EVENT_CODE_CARD_DELETED = 27;
        
        internal const int EVENT_CODE_CARD_NUMBER_FOUND = 28;
        
        internal const int EVENT_CODE_HOST_LOOKUP = 40;
        
        internal const int EVENT_CODE_CARD_UPDATED = 50;
        
        internal const int EVENT_CODE_DATABASE_CHANGEOVER = 55;
        
        /// <summary>
        /// Access decision codes run 20 to 41 with 45, aligned in a column; 20, 21, 23, 24 and 29
        /// to 34 also occur in other groups.
        /// </summary>
        internal const int EVENT_CODE_GRANT_ACCESS                     = 20;
                                                                       
        internal const int EVENT_CODE_GRANT_ACCESS_EXTENDED            = 21;
                                                                       
        internal const int EVENT_CODE_NO_DOOR_ACCESS                   = 23;
                                                                       
        internal const int EVENT_CODE_DOOR_SCHEDULE                    = 24;
                                                                       
        internal const int EVENT_CODE_WRONG_PIN                        = 29;
                                                                       
        internal const int EVENT_CODE_TIMED_ANTIPASSBACK_VIOLATION     = 30;
                                                                       
        internal const int EVENT_CODE_REAL_ANTIPASSBACK_VIOLATION      = 31;
                                                                       
        internal const int EVENT_CODE_AREA_VIOLATION                   = 32;
                                                                       
        internal const int EVENT_CODE_REAL_ANTIPASSBACK_VIOLATION_EXIT = 33;
                                                                       
        internal const int EVENT_CODE_AREA_VIOLATION_EXIT              = 34;
             
        internal const int EVENT_CODE_DOOR_NOT_CONFIGURED              = 35;
        
        internal const int EVENT_CODE_NOT_ACTIVE                       = 36;
        
        internal const int EVENT_CODE_IN_SCHEDULE_ELEVATOR             = 37;
        
        internal const int EVENT_CODE_OUT_SCHEDULE_ELEVATOR            = 38;

        internal const int EVENT_CODE_VISITOR_MESSAGE                  = 39;
        
        /// <summary>
        /// 40 is also EVENT_CODE_HOST_LOOKUP, so the two names are the same value.
        /// </summary>
        internal const int EVENT_CODE_POST_ACCESS_PROC_GRANT_ACCESS    = 40;
        
        internal const int EVENT_CODE_POST_ACCESS_PROC_DENY_ACCESS     = 41;
        
        internal const int EVENT_CODE_RESET_CARDHOLDER_STATUS          = 45;
        
        /// <summary>
        /// 20 is shared by five names in this class: GRANT_ACCESS, INTERFACE_FUNCTION_EXECUTED,
        /// INTERFACE_EVENT_MESSAGE, UPLOAD_MESSAGES and SET_TIME.
        /// </summary>
        internal const int EVENT_CODE_INTERFACE_FUNCTION_EXECUTED      = 20;
        
        internal const int EVENT_CODE_EEPROM_VALUES_CHANGED            = 70;
        
        /// <summary>
        /// The interface download and status codes 120 to 122 are the only values above 95.
        /// </summary>
        internal const int EVENT_CODE_DOWNLOAD_INTERFACE_PROGRAM       = 120;
        
        internal const int EVENT_CODE_DOWNLOAD_INTERFACE_EEPROM        = 121;

        internal const int EVENT_CODE_INTERFACE_STATUS                 = 122;
        
        /// <summary>
        /// The interface/local event message pair uses 20 and 21, the same two numbers as the grant
        /// access pair.
        /// </summary>
        internal const int EVENT_CODE_INTERFACE_EVENT_MESSAGE          = 20;
        
        internal const int EVENT_CODE_LOCAL_EVENT_MESSAGE              = 21;
        
        /// <summary>
        /// The upload codes run 20 to 28, skipping 22; 21 is shared by five names, including
        /// LOCAL_EVENT_MESSAGE and SET_TIME_ZONE.
        /// </summary>
        internal const int EVENT_CODE_UPLOAD_MESSAGES                  = 20;
        
        internal const int EVENT_CODE_UPLOAD_ENTIRE_EVENT_LOG_FILE     = 21;
        
        internal const int EVENT_CODE_MESSAGE_ID_COUNTER_ROLLOVER      = 23;
        
        internal const int EVENT_CODE_UPLOAD_MSG_BY_CLASS_CODE         = 24;
        
        internal const int EVENT_CODE_UPLOAD_ALL_MSG_BY_CLASS_CODE     = 25;
        
        internal const int EVENT_CODE_UPLOAD_MSG_BY_ID                 = 26;
        
        internal const int EVENT_CODE_UPLOAD_MSG_BY_PRIORITY           = 27;
        
        internal const int EVENT_CODE_UPLOAD_ALL_MSG_BY_PRIORITY       = 28;
        
        internal const int EVENT_CODE_LOCAL_FUNCTION_EXECUTED          = 21;
        
        /// <summary>
        /// The local change codes 73 and 93 to 95 don't collide with any other value here.
        /// </summary>
        internal const int EVENT_CODE_TIMER_CHANGED                    = 73;
        
        internal const int EVENT_CODE_A2D_LIMITS_CHANGED               = 93;
        
        internal const int EVENT_CODE_DEBOUNCE_ITERATIONS_CHANGED      = 94;
        
        internal const int EVENT_CODE_POLL_DELAY_CHANGED               = 95;
        
        internal const int EVENT_CODE_SET_TIME                         = 20;
        
        internal const int EVENT_CODE_SET_TIME_ZONE                    = 21;
        
        internal const int EVENT_CODE_RESTART_TASK                     = 22;
        
        internal const int EVENT_CODE_STOP_TASK                        = 23;
        
        /// <summary>
        /// 30 is used by three names: TIMED_ANTIPASSBACK_VIOLATION, INVALID_HOST_CALLED_CONTROLLER
        /// and COMMAND_EXECUTED.
        /// </summary>
        internal const int EVENT_CODE_INVALID_HOST_CALLED_CONTROLLER    = 30;
        
        internal const int EVENT_CODE_COMMAND_EXECUTED                  = 30;
        
        internal const int EVENT_CODE_SERIAL_COMMAND_EXECUTED           = 31;
        
        internal const int EVENT_CODE_CARD_DETECTED                     = 32;
    }
}
