/*
 * Builds a fixed table from each BS2Event value to the Type that describes its sub-code, or null
 * when an event has no sub-code type. The static constructor fills the private dictionary once,
 * and nothing changes it afterwards. Several events share one Type: verify and identify duress
 * reuse their success types, and both fail events share SubEventCredential. Null entries still put
 * the event in the table, so a reader can tell a listed event with no sub-code type from an event
 * that was never registered.
 */
using System;
using System.Collections.Generic;



namespace QuadeDor.zalrifen_run.Utils.Error
{
     /// <summary>
     /// Marked static, so it has no instances and the table lives only in the static field.
     /// </summary>
     internal static class EventHelper4
    {
        /// <summary>
        /// Keyed by event and readonly, so the reference is fixed after the static constructor; the
        /// entries stay mutable only inside this class, and the shown code changes them only while
        /// building the table.
        /// </summary>
        private static readonly Dictionary<BS2Event, Type> _eventSubCodes;

        /// <summary>
        /// The runtime runs this once, before the class is first used, so the table is full before
        /// any member can read it.
        /// </summary>
        static EventHelper4()
        {
            // Entries are set through the indexer rather than Add, so a key written twice keeps
            // its last value and throws no duplicate-key exception.
            _eventSubCodes = new Dictionary<BS2Event, Type>();

            // Success and duress for the same method map to one Type, so both events read their
            // sub-code the same way.
            _eventSubCodes[BS2Event.VERIFY_SUCCESS] = typeof(SubEventVerify);
            // Both failed verify and failed identify use SubEventCredential, so a failure reads
            // the same sub-code type whichever method failed.
            _eventSubCodes[BS2Event.VERIFY_FAIL] = typeof(SubEventCredential);
            _eventSubCodes[BS2Event.VERIFY_DURESS] = typeof(SubEventVerify);
            // Identify results mirror the verify group: success and duress share SubEventIdentify,
            // and failure joins the credential type above.
            _eventSubCodes[BS2Event.IDENTIFY_SUCCESS] = typeof(SubEventIdentify);
            _eventSubCodes[BS2Event.IDENTIFY_FAIL] = typeof(SubEventCredential);
            _eventSubCodes[BS2Event.IDENTIFY_DURESS] = typeof(SubEventIdentify);
            // A null value registers the event with no sub-code type: ContainsKey returns true for
            // it, while TryGetValue returns true and hands back null.
            _eventSubCodes[BS2Event.DUAL_AUTH_SUCCESS] = null;
            // Only the failed dual-auth event carries a sub-code type; the success event above has
            // none.
            _eventSubCodes[BS2Event.DUAL_AUTH_FAIL] = typeof(SubEventDualAuthFail);
            _eventSubCodes[BS2Event.AUTH_FAILED] = typeof(SubEventAuthFail);
            _eventSubCodes[BS2Event.ACCESS_DENIED] = typeof(SubEventAccessDenied);
            // This key is written a second time with the same Type, so the table still holds a
            // single ACCESS_DENIED entry.
            _eventSubCodes[BS2Event.ACCESS_DENIED] = typeof(SubEventAccessDenied);
            // From here on most events map to null; only the few with a typeof value carry a
            // sub-code type.
            _eventSubCodes[BS2Event.FAKE_FINGER_DETECTED] = null;
            _eventSubCodes[BS2Event.BYPASS_SUCCESS] = null;
            // A repeat assignment of null to the same key, leaving one BYPASS_SUCCESS entry whose
            // value is null.
            _eventSubCodes[BS2Event.BYPASS_SUCCESS] = null;
            // As with dual auth, only the failing bypass event has a sub-code type.
            _eventSubCodes[BS2Event.BYPASS_FAIL] = typeof(SubEventBypass);
            _eventSubCodes[BS2Event.ABNORMAL_FACE_DETECTED] = null;
            _eventSubCodes[BS2Event.HIGH_TEMPERATURE_DETECTED] = null;
            // User-management events in this run all map to null.
            _eventSubCodes[BS2Event.USER_ENROLL_SUCCESS] = null;
            _eventSubCodes[BS2Event.USER_ENROLL_FAIL] = null;
            _eventSubCodes[BS2Event.USER_UPDATE_SUCCESS] = null;
            _eventSubCodes[BS2Event.USER_UPDATE_FAIL] = null;
            _eventSubCodes[BS2Event.USER_DELETE_SUCCESS] = null;
            _eventSubCodes[BS2Event.USER_DELETE_FAIL] = null;
            _eventSubCodes[BS2Event.USER_DELETE_ALL_SUCCESS] = null;
            _eventSubCodes[BS2Event.USER_ISSUE_AOC_SUCCESS] = null;
            _eventSubCodes[BS2Event.USER_DUPLICATE_CREDENTIAL] = null;
            // Device system, network, lock, tamper, reset and power events in this run all map to
            // null.
            _eventSubCodes[BS2Event.DEVICE_SYSTEM_RESET] = null;
            _eventSubCodes[BS2Event.DEVICE_SYSTEM_RESTART] = null;
            _eventSubCodes[BS2Event.DEVICE_SYSTEM_STARTED] = null;
            _eventSubCodes[BS2Event.DEVICE_TIME_SET] = null;
            _eventSubCodes[BS2Event.DEVICE_TIMEZONE_SET] = null;
            _eventSubCodes[BS2Event.DEVICE_DST_SET] = null;
            _eventSubCodes[BS2Event.DEVICE_LINK_CONNECTED] = null;
            _eventSubCodes[BS2Event.DEVICE_LINK_DISCONNECTED] = null;
            _eventSubCodes[BS2Event.DEVICE_DHCP_SUCCESS] = null;
            _eventSubCodes[BS2Event.DEVICE_ADMIN_MENU] = null;
            _eventSubCodes[BS2Event.DEVICE_UI_LOCKED] = null;
            _eventSubCodes[BS2Event.DEVICE_UI_UNLOCKED] = null;
            _eventSubCodes[BS2Event.DEVICE_COMM_LOCKED] = null;
            _eventSubCodes[BS2Event.DEVICE_COMM_UNLOCKED] = null;
            _eventSubCodes[BS2Event.DEVICE_TCP_CONNECTED] = null;
            _eventSubCodes[BS2Event.DEVICE_TCP_DISCONNECTED] = null;
            _eventSubCodes[BS2Event.DEVICE_RS485_CONNECTED] = null;
            _eventSubCodes[BS2Event.DEVICE_RS485_DISCONNECTED] = null;
            _eventSubCodes[BS2Event.DEVICE_INPUT_DETECTED] = null;
            _eventSubCodes[BS2Event.DEVICE_TAMPER_ON] = null;
            _eventSubCodes[BS2Event.DEVICE_TAMPER_OFF] = null;
            _eventSubCodes[BS2Event.DEVICE_EVENT_LOG_CLEARED] = null;
            _eventSubCodes[BS2Event.DEVICE_FIRMWARE_UPGRADED] = null;
            _eventSubCodes[BS2Event.DEVICE_RESOURCE_UPGRADED] = null;
            _eventSubCodes[BS2Event.DEVICE_CONFIG_RESET] = null;
            _eventSubCodes[BS2Event.DEVICE_DATABASE_RESET] = null;
            _eventSubCodes[BS2Event.DEVICE_FACTORY_RESET] = null;
            _eventSubCodes[BS2Event.DEVICE_CONFIG_RESET_EX] = null;
            _eventSubCodes[BS2Event.SUPERVISED_INPUT_SHORT] = null;
            _eventSubCodes[BS2Event.SUPERVISED_INPUT_OPEN] = null;
            _eventSubCodes[BS2Event.DEVICE_AC_FAIL] = null;
            _eventSubCodes[BS2Event.DEVICE_AC_SUCCESS] = null;
            // Door state and alarm events map to null; only the three door commands below carry a
            // type.
            _eventSubCodes[BS2Event.DOOR_UNLOCKED] = null;
            _eventSubCodes[BS2Event.DOOR_LOCKED] = null;
            _eventSubCodes[BS2Event.DOOR_OPENED] = null;
            _eventSubCodes[BS2Event.DOOR_CLOSED] = null;
            _eventSubCodes[BS2Event.DOOR_FORCED_OPEN] = null;
            _eventSubCodes[BS2Event.DOOR_HELD_OPEN] = null;
            _eventSubCodes[BS2Event.DOOR_FORCED_OPEN_ALARM] = null;
            _eventSubCodes[BS2Event.DOOR_FORCED_OPEN_ALARM_CLEAR] = null;
            _eventSubCodes[BS2Event.DOOR_HELD_OPEN_ALARM] = null;
            _eventSubCodes[BS2Event.DOOR_HELD_OPEN_ALARM_CLEAR] = null;
            _eventSubCodes[BS2Event.DOOR_APB_ALARM] = null;
            _eventSubCodes[BS2Event.DOOR_APB_ALARM_CLEAR] = null;
            // Release, lock and unlock all share SubEventDoorFlag, so each command's sub-code
            // reads as a door flag.
            _eventSubCodes[BS2Event.DOOR_RELEASE] = typeof(SubEventDoorFlag);
            _eventSubCodes[BS2Event.DOOR_LOCK] = typeof(SubEventDoorFlag);
            _eventSubCodes[BS2Event.DOOR_UNLOCK] = typeof(SubEventDoorFlag);
            // The plain and timed APB violation events share SubEventApbViolation, while their
            // alarm and alarm-clear events map to null.
            _eventSubCodes[BS2Event.ZONE_APB_VIOLATION] = typeof(SubEventApbViolation);
            _eventSubCodes[BS2Event.ZONE_APB_ALARM] = null;
            _eventSubCodes[BS2Event.ZONE_APB_ALARM_CLEAR] = null;
            _eventSubCodes[BS2Event.ZONE_TIMED_APB_VIOLATION] = typeof(SubEventApbViolation);
            _eventSubCodes[BS2Event.ZONE_TIMED_APB_ALARM] = null;
            _eventSubCodes[BS2Event.ZONE_TIMED_APB_ALARM_CLEAR] = null;
            _eventSubCodes[BS2Event.ZONE_FIRE_ALARM_INPUT] = null;
            _eventSubCodes[BS2Event.ZONE_FIRE_ALARM] = null;
            _eventSubCodes[BS2Event.ZONE_FIRE_ALARM_CLEAR] = null;
            _eventSubCodes[BS2Event.ZONE_SCHEDULED_LOCK_VIOLATION] = null;
            _eventSubCodes[BS2Event.ZONE_SCHEDULED_LOCK_START] = null;
            _eventSubCodes[BS2Event.ZONE_SCHEDULED_LOCK_END] = null;
            _eventSubCodes[BS2Event.ZONE_SCHEDULED_UNLOCK_START] = null;
            _eventSubCodes[BS2Event.ZONE_SCHEDULED_UNLOCK_END] = null;
            _eventSubCodes[BS2Event.ZONE_SCHEDULED_LOCK_ALARM] = null;
            _eventSubCodes[BS2Event.ZONE_SCHEDULED_LOCK_ALARM_CLEAR] = null;
            _eventSubCodes[BS2Event.FLOOR_ACTIVATED] = null;
            _eventSubCodes[BS2Event.FLOOR_DEACTIVATED] = null;
            // The floor commands share SubEventFloorFlag, the same grouping the door commands use
            // with SubEventDoorFlag.
            _eventSubCodes[BS2Event.FLOOR_RELEASE] = typeof(SubEventFloorFlag);
            _eventSubCodes[BS2Event.FLOOR_ACTIVATE] = typeof(SubEventFloorFlag);
            _eventSubCodes[BS2Event.FLOOR_DEACTIVATE] = typeof(SubEventFloorFlag);
            _eventSubCodes[BS2Event.LIFT_ALARM_INPUT] = null;
            _eventSubCodes[BS2Event.LIFT_ALARM] = null;
            _eventSubCodes[BS2Event.LIFT_ALARM_CLEAR] = null;
            _eventSubCodes[BS2Event.ALL_FLOOR_ACTIVATED] = null;
            _eventSubCodes[BS2Event.ALL_FLOOR_DEACTIVATED] = null;
            _eventSubCodes[BS2Event.ZONE_ENTRANCE_LIMIT_ALARM] = null;
            // In the entrance-limit group, only the violation event has a sub-code type.
            _eventSubCodes[BS2Event.ZONE_ENTRANCE_LIMIT_VIOLATION] = typeof(SubEventEntranceLimitViolation);
            _eventSubCodes[BS2Event.ZONE_ENTRANCE_LIMIT_ALARM_CLEAR] = null;
            _eventSubCodes[BS2Event.ZONE_ENTRANCE_LIMIT_RESET] = null;
            _eventSubCodes[BS2Event.ZONE_INTRUSION_ALARM_VIOLATION] = null;
            _eventSubCodes[BS2Event.ZONE_INTRUSION_ALARM_ARM_GRANTED] = null;
            _eventSubCodes[BS2Event.ZONE_INTRUSION_ALARM_ARM_SUCCESS] = null;
            _eventSubCodes[BS2Event.ZONE_INTRUSION_ALARM_ARM_FAIL] = null;
            _eventSubCodes[BS2Event.ZONE_INTRUSION_ALARM_DISARM_GRANTED] = null;
            _eventSubCodes[BS2Event.ZONE_INTRUSION_ALARM_DISARM_SUCCESS] = null;
            _eventSubCodes[BS2Event.ZONE_INTRUSION_ALARM_DISARM_FAIL] = null;
            _eventSubCodes[BS2Event.ZONE_INTRUSION_ALARM_INPUT] = null;
            _eventSubCodes[BS2Event.ZONE_INTRUSION_ALARM] = null;
            _eventSubCodes[BS2Event.ZONE_INTRUSION_ALARM_CLEAR] = null;
            _eventSubCodes[BS2Event.ZONE_INTRUSION_ALARM_ARM_DENIED] = null;
            // In the interlock group, only the violation event has a sub-code type; its alarm and
            // denial events map to null.
            _eventSubCodes[BS2Event.ZONE_INTERLOCK_VIOLATION] = typeof(SubEventInterlockZoneViolation);
            _eventSubCodes[BS2Event.ZONE_INTERLOCK_ALARM] = null;
            _eventSubCodes[BS2Event.ZONE_INTERLOCK_ALARM_DOOR_OPEN_DENIED] = null;
            _eventSubCodes[BS2Event.ZONE_INTERLOCK_ALARM_INDOOR_DENIED] = null;
            _eventSubCodes[BS2Event.ZONE_INTERLOCK_ALARM_CLEAR] = null;
            // The auth-limit violation has its own Type, and its reset event maps to null.
            _eventSubCodes[BS2Event.ZONE_AUTH_LIMIT_VIOLATION] = typeof(SubEventAuthLimitViolation);
            _eventSubCodes[BS2Event.ZONE_AUTH_LIMIT_RESET] = null;
            // Relay actions and occupancy events all map to null.
            _eventSubCodes[BS2Event.RELAY_ACTION_ON] = null;
            _eventSubCodes[BS2Event.RELAY_ACTION_OFF] = null;
            _eventSubCodes[BS2Event.RELAY_ACTION_KEEP] = null;
            _eventSubCodes[BS2Event.ZONE_OCCUPANCY_ALMOST_FULL] = null;
            _eventSubCodes[BS2Event.ZONE_OCCUPANCY_FULL] = null;
            _eventSubCodes[BS2Event.ZONE_OCCUPANCY_ALMOST_EMPTY] = null;
            _eventSubCodes[BS2Event.ZONE_OCCUPANCY_EMPTY] = null;
            _eventSubCodes[BS2Event.ZONE_OCCUPANCY_VIOLATION] = null;
            _eventSubCodes[BS2Event.ZONE_OCCUPANCY_ALARM] = null;
            _eventSubCodes[BS2Event.ZONE_OCCUPANCY_ALARM_CLEAR] = null;
            // Mobile access events map to null, including the fail and denied cases, unlike the
            // credential failures above.
            _eventSubCodes[BS2Event.MOBILE_ACCESS_SUCCESS] = null;
            _eventSubCodes[BS2Event.MOBILE_ACCESS_FAIL] = null;
            _eventSubCodes[BS2Event.MOBILE_ACCESS_DENIED] = null;
        }
    }
}
