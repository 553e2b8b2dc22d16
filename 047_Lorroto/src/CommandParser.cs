/*
 * Translates command names into (function code, value) pairs for VertX controller models, with one
 * static method per model and kind of target. Each method first checks that the target is one of
 * the points it knows, then switches on the command string. The first item is a function code,
 * taken from VertXUtils constants or computed. The second is the value to write: 1 or 0 sets or
 * clears the flag the code names, and 2 is used for timed, temporary and door grant/deny actions.
 * A null result means the target or command is not handled, so callers must check for null before
 * sending anything.
 */
using System;
using Lorroto.Intellect;
using Command = Lorroto.Intellect.Reactions;

namespace Lorroto {
  class CommandParser {

    /// <summary>
    /// Handles only the two normal input points; any other point number, or a command outside the
    /// four cases, returns null. The point number picks between the paired codes. For example,
    /// INPUT_POINT_NORMAL2 with SUPPRESS gives (SUPPRESS_INPUT_POINT2_MESSAGES_FC, 1).
    /// </summary>
    internal static Tuple<int, int> ParseV1000InputPointCommand(InputPoint inputPoint, string command) {
      Tuple<int, int> result = null;
      if (inputPoint.Number == InputPoint.INPUT_POINT_NORMAL1 || inputPoint.Number == InputPoint.INPUT_POINT_NORMAL2) {
        switch (command) {
          case Command.SUPPRESS:
            result = new Tuple<int, int>(inputPoint.Number == InputPoint.INPUT_POINT_NORMAL1 ? VertXUtils.V1000Consts.SUPPRESS_INPUT_POINT1_MESSAGES_FC : VertXUtils.V1000Consts.SUPPRESS_INPUT_POINT2_MESSAGES_FC, 1);
            break;
          case Command.SUPPRESS_OFF:
            result = new Tuple<int, int>(inputPoint.Number == InputPoint.INPUT_POINT_NORMAL1 ? VertXUtils.V1000Consts.SUPPRESS_INPUT_POINT1_MESSAGES_FC : VertXUtils.V1000Consts.SUPPRESS_INPUT_POINT2_MESSAGES_FC, 0);
            break;
          // These two commands are matched by literal text rather than by Reactions constants.
          case "ENABLE_ACTION":
            result = new Tuple<int, int>(inputPoint.Number == InputPoint.INPUT_POINT_NORMAL1 ? VertXUtils.V1000Consts.ENABLE_INPUT_POINT1_ACTION_FC : VertXUtils.V1000Consts.ENABLE_INPUT_POINT2_ACTION_FC, 1);
            break;
          case "DISABLE_ACTION":
            result = new Tuple<int, int>(inputPoint.Number == InputPoint.INPUT_POINT_NORMAL1 ? VertXUtils.V1000Consts.ENABLE_INPUT_POINT1_ACTION_FC : VertXUtils.V1000Consts.ENABLE_INPUT_POINT2_ACTION_FC, 0);
            break;
        }        
      }
      return result;
    }

    /// <summary>
    /// Handles only NORMAL_RELAY1 and NORMAL_RELAY2. TURN_ON, TURN_OFF and TIMED_ON write 1, 0 or 2
    /// to the relay's own code. Enable and disable write to the relay's disable code.
    /// </summary>
    internal static Tuple<int, int> ParseV1000RelayCommand(Relay relay, string command) {
      Tuple<int, int> result = null;
      if (relay.Number == Relay.NORMAL_RELAY1 || relay.Number == Relay.NORMAL_RELAY2) {
        switch (command) {
          case Command.TURN_ON:
            result = new Tuple<int, int>(relay.Number == Relay.NORMAL_RELAY1 ? VertXUtils.V1000Consts.RELAY1_FC : VertXUtils.V1000Consts.RELAY2_FC, 1);
            break;
          case Command.TURN_OFF:
            result = new Tuple<int, int>(relay.Number == Relay.NORMAL_RELAY1 ? VertXUtils.V1000Consts.RELAY1_FC : VertXUtils.V1000Consts.RELAY2_FC, 0);
            break;
          case Command.TIMED_ON:
            result = new Tuple<int, int>(relay.Number == Relay.NORMAL_RELAY1 ? VertXUtils.V1000Consts.RELAY1_FC : VertXUtils.V1000Consts.RELAY2_FC, 2);
            break;
          // The addressed flag is a disable flag, so enabling clears it to 0 and DISABLE_RELAY
          // sets it to 1.
          case Command.ENABLE_RELAY:
            result = new Tuple<int, int>(relay.Number == Relay.NORMAL_RELAY1 ? VertXUtils.V1000Consts.DISABLE_RELAY1_FC : VertXUtils.V1000Consts.DISABLE_RELAY2_FC, 0);
            break;
          case Command.DISABLE_RELAY:
            result = new Tuple<int, int>(relay.Number == Relay.NORMAL_RELAY1 ? VertXUtils.V1000Consts.DISABLE_RELAY1_FC : VertXUtils.V1000Consts.DISABLE_RELAY2_FC, 1);
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// Controller-wide alarm commands; the result depends only on the command string. Each
    /// SUPPRESS_ command sets a message-suppression code to 1, and its _OFF form clears it. ENABLE_
    /// and DISABLE_ commands set or clear the matching action code. Anything else returns null.
    /// </summary>
    internal static Tuple<int, int> ParseCommand(VertX_Controller controller, string command) {
      Tuple<int, int> result = null;
      switch (command) {
        case Command.SUPPRESS_TAMPER:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.SUPPRESS_TAMPER_MESSAGES_FC, 1);
          break;
        case Command.SUPPRESS_TAMPER_OFF:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.SUPPRESS_TAMPER_MESSAGES_FC, 0);
          break;
        case Command.SUPPRESS_AC_FAIL:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.SUPPRESS_AC_FAIL_MESSAGES_FC, 1);
          break;
        case Command.SUPPRESS_AC_FAIL_OFF:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.SUPPRESS_AC_FAIL_MESSAGES_FC, 0);
          break;
        case Command.SUPPRESS_BATTERY:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.SUPPRESS_BATTERY_FAIL_MESSAGES_FC, 1);
          break;
        case Command.SUPPRESS_BATTERY_OFF:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.SUPPRESS_BATTERY_FAIL_MESSAGES_FC, 0);
          break;
        case Command.ENABLE_TAMPER:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.ENABLE_TAMPER_ACTION_FC, 1);
          break;
        case Command.DISABLE_TAMPER:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.ENABLE_TAMPER_ACTION_FC, 0);
          break;
        case Command.ENABLE_AC_FAIL:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.ENABLE_AC_FAIL_ACTION_FC, 1);
          break;
        case Command.DISABLE_AC_FAIL:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.ENABLE_AC_FAIL_ACTION_FC, 0);
          break;
        case Command.ENABLE_BATTERY:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.ENABLE_BATTERY_FAIL_ACTION_FC, 1);
          break;
        case Command.DISABLE_BATTERY:
          result = new Tuple<int, int>(VertXUtils.V1000Consts.ENABLE_BATTERY_FAIL_ACTION_FC, 0);
          break;
      }
      return result;
    }

    /// <summary>
    /// Reader addresses are compared as strings. Only "0" and "1" are recognized, selecting the
    /// reader 1 or reader 2 beeper code. A null reader, another address or any command other than
    /// the two beeper commands returns null.
    /// </summary>
    internal static Tuple<int, int> ParseV100ReaderCommand(Reader reader, string command) {
      Tuple<int, int> result = null;
      if (reader == null)
        return null;
      if (reader.Address == "0" || reader.Address == "1") {
        switch (command) {
          case Command.TURN_BEEPER_ON:
            // Beeper on writes 1 and beeper off writes 0 to the same code.
            result = new Tuple<int, int>(reader.Address == "0" ? VertXUtils.V100Consts.READER1_BEEPER_FC : VertXUtils.V100Consts.READER2_BEEPER_FC, 1);
            break;
          case Command.TURN_BEEPER_OFF:
            result = new Tuple<int, int>(reader.Address == "0" ? VertXUtils.V100Consts.READER1_BEEPER_FC : VertXUtils.V100Consts.READER2_BEEPER_FC, 0);
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// Covers the two auxiliary relays, NUMBER_V100_RELAY2 and NUMBER_V100_RELAY4, which map to the
    /// AUX1 and AUX2 codes. The enable/disable commands use the auxiliary disable codes:
    /// ENABLE_RELAY writes 0, DISABLE_RELAY 1 and TEMP_DISABLE 2.
    /// </summary>
    internal static Tuple<int, int> ParseV100RelayCommand(Relay relay, string command) {
      Tuple<int, int> result = null;
      if (relay == null)
        return result;
      if (relay.Number == Relay.NUMBER_V100_RELAY2 || relay.Number == Relay.NUMBER_V100_RELAY4) {
        switch (command) {
          case Command.TURN_ON:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_RELAY2 ? VertXUtils.V100Consts.AUX1_RELAY_FC : VertXUtils.V100Consts.AUX2_RELAY_FC, 1);
            break;
          case Command.TURN_OFF:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_RELAY2 ? VertXUtils.V100Consts.AUX1_RELAY_FC : VertXUtils.V100Consts.AUX2_RELAY_FC, 0);
            break;
          case Command.TIMED_ON:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_RELAY2 ? VertXUtils.V100Consts.AUX1_RELAY_FC : VertXUtils.V100Consts.AUX2_RELAY_FC, 2);
            break;
          case Command.ENABLE_RELAY:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_RELAY2 ? VertXUtils.V100Consts.DISABLE_AUX_RELAY1_FC : VertXUtils.V100Consts.DISABLE_AUX_RELAY2_FC, 0);
            break;
          case Command.DISABLE_RELAY:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_RELAY2 ? VertXUtils.V100Consts.DISABLE_AUX_RELAY1_FC : VertXUtils.V100Consts.DISABLE_AUX_RELAY2_FC, 1);
            break;
          case Command.TEMP_DISABLE:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_RELAY2 ? VertXUtils.V100Consts.DISABLE_AUX_RELAY1_FC : VertXUtils.V100Consts.DISABLE_AUX_RELAY2_FC, 2);
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// Same scheme as the auxiliary relays, but for door relays NUMBER_V100_DOOR_RELAY1 and
    /// NUMBER_V100_DOOR_RELAY3, which select the door 1 or door 2 strike and disable codes. For
    /// example, DOOR_RELAY3 with TIMED_ON gives (DOOR2_STRIKE_RELAY_FC, 2).
    /// </summary>
    internal static Tuple<int, int> ParseV100DoorRelayCommand(Relay relay, string command) {
      Tuple<int, int> result = null;
      if (relay == null)
        return result;
      if (relay.Number == Relay.NUMBER_V100_DOOR_RELAY1 || relay.Number == Relay.NUMBER_V100_DOOR_RELAY3) {
        switch (command) {
          case Command.TURN_ON:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_DOOR_RELAY1 ? VertXUtils.V100Consts.DOOR1_STRIKE_RELAY_FC : VertXUtils.V100Consts.DOOR2_STRIKE_RELAY_FC, 1);
            break;
          case Command.TURN_OFF:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_DOOR_RELAY1 ? VertXUtils.V100Consts.DOOR1_STRIKE_RELAY_FC : VertXUtils.V100Consts.DOOR2_STRIKE_RELAY_FC, 0);
            break;
          case Command.TIMED_ON:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_DOOR_RELAY1 ? VertXUtils.V100Consts.DOOR1_STRIKE_RELAY_FC : VertXUtils.V100Consts.DOOR2_STRIKE_RELAY_FC, 2);
            break;
          case Command.ENABLE_RELAY:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_DOOR_RELAY1 ? VertXUtils.V100Consts.DISABLE_RELAY1_FC : VertXUtils.V100Consts.DISABLE_RELAY2_FC, 0);
            break;
          case Command.DISABLE_RELAY:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_DOOR_RELAY1 ? VertXUtils.V100Consts.DISABLE_RELAY1_FC : VertXUtils.V100Consts.DISABLE_RELAY2_FC, 1);
            break;
          case Command.TEMP_DISABLE:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V100_DOOR_RELAY1 ? VertXUtils.V100Consts.DISABLE_RELAY1_FC : VertXUtils.V100Consts.DISABLE_RELAY2_FC, 2);
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// Door addresses are integers, and only 1 and 2 are handled. The held and forced alarm
    /// commands write 1 to enable and 0 to disable on a shared code. ACCESS_MODE_EXT writes 1 and
    /// ACCESS_MODE_NORM 0 on the access mode code.
    /// </summary>
    internal static Tuple<int, int> ParseV100DoorCommand(Door door, string command) {
      Tuple<int, int> result = null;
      if (door == null)
        return result;
      if (door.Address == 1 || door.Address == 2) {
        switch (command) {
          case Command.DISAB_HELD_ALARM:
            result = new Tuple<int, int>(door.Address == 1 ? VertXUtils.V100Consts.DOOR1_HELD_ALARM_ENABLE_FC : VertXUtils.V100Consts.DOOR2_HELD_ALARM_ENABLE_FC, 0);
            break;
          case Command.ENABL_HELD_ALARM:
            result = new Tuple<int, int>(door.Address == 1 ? VertXUtils.V100Consts.DOOR1_HELD_ALARM_ENABLE_FC : VertXUtils.V100Consts.DOOR2_HELD_ALARM_ENABLE_FC, 1);
            break;
          case Command.DISAB_FORCED_ALA:
            result = new Tuple<int, int>(door.Address == 1 ? VertXUtils.V100Consts.DOOR1_FORCED_ALARM_ENABLED_FC : VertXUtils.V100Consts.DOOR2_FORCED_ALARM_ENABLED_FC, 0);
            break;
          case Command.ENABL_FORCED_ALA:
            result = new Tuple<int, int>(door.Address == 1 ? VertXUtils.V100Consts.DOOR1_FORCED_ALARM_ENABLED_FC : VertXUtils.V100Consts.DOOR2_FORCED_ALARM_ENABLED_FC, 1);
            break;
          case Command.GRANT_ACCESS:
            // Grant and deny each have their own code and both write 2.
            result = new Tuple<int, int>(door.Address == 1 ? VertXUtils.V100Consts.DOOR1_GRANT_ACCESS_FC : VertXUtils.V100Consts.DOOR2_GRANT_ACCESS_FC, 2);
            break;
          case Command.DENY_ACCESS:
            result = new Tuple<int, int>(door.Address == 1 ? VertXUtils.V100Consts.DOOR1_DENY_ACCESS_FC : VertXUtils.V100Consts.DOOR2_DENY_ACCESS_FC, 2);
            break;
          case Command.ACCESS_MODE_EXT:
            result = new Tuple<int, int>(door.Address == 1 ? VertXUtils.V100Consts.DOOR1_ACCESS_MODE_FC : VertXUtils.V100Consts.DOOR2_ACCESS_MODE_FC, 1);
            break;
          case Command.ACCESS_MODE_NORM:
            result = new Tuple<int, int>(door.Address == 1 ? VertXUtils.V100Consts.DOOR1_ACCESS_MODE_FC : VertXUtils.V100Consts.DOOR2_ACCESS_MODE_FC, 0);
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// Interface-level command with no target object: ENABLE_HA and DISABLE_HA write 1 or 0 to the
    /// hardware-alarms code. Anything else, including a null command, falls to default and returns
    /// null.
    /// </summary>
    internal static Tuple<int, int> ParseV100Command(string command) {
      Tuple<int, int> result = null;
      switch (command) {
        case Command.ENABLE_HA:
          result = new Tuple<int, int>(VertXUtils.V100Consts.INTERFACE_HARDWARE_ALARMS_FC, 1);
          break;
        case Command.DISABLE_HA:
          result = new Tuple<int, int>(VertXUtils.V100Consts.INTERFACE_HARDWARE_ALARMS_FC, 0);
          break;
        default:
          result = null;
          break;
      }
      return result;
    }



    /// <summary>
    /// V200 version of the suppression commands, using V200 alarm codes. ENABLE_ and DISABLE_
    /// action commands have no case here and return null.
    /// </summary>
    internal static Tuple<int, int> ParseV200Command(string command) {
      Tuple<int, int> result = null;
      switch (command) {
        case Command.SUPPRESS_TAMPER:
          result = new Tuple<int, int>(VertXUtils.V200Consts.SUPPRESS_TAMPER_ALARM_FC, 1);
          break;
        case Command.SUPPRESS_TAMPER_OFF:
          result = new Tuple<int, int>(VertXUtils.V200Consts.SUPPRESS_TAMPER_ALARM_FC, 0);
          break;
        case Command.SUPPRESS_BATTERY:
          result = new Tuple<int, int>(VertXUtils.V200Consts.SUPPRESS_BATTERY_ALARM_FC, 1);
          break;
        case Command.SUPPRESS_BATTERY_OFF:
          result = new Tuple<int, int>(VertXUtils.V200Consts.SUPPRESS_BATTERY_ALARM_FC, 0);
          break;
        case Command.SUPPRESS_AC_FAIL:
          result = new Tuple<int, int>(VertXUtils.V200Consts.SUPPRESS_AC_FAIL_ALARM_FC, 1);
          break;
        case Command.SUPPRESS_AC_FAIL_OFF:
          result = new Tuple<int, int>(VertXUtils.V200Consts.SUPPRESS_AC_FAIL_ALARM_FC, 0);
          break;
      }
      return result;
    }

    /// <summary>
    /// Accepts any Intellect object but treats it as a relay only when its IntellectType is
    /// HID_V1000_V200_RELAY and it is a Relay. Otherwise it returns null. Only the two door relay
    /// numbers are mapped, with the same value scheme as the other relay parsers.
    /// </summary>
    internal static Tuple<int, int> ParseV200RelayCommand(IntellectObject source, string command) {
      Tuple<int, int> result = null;
      Relay relay = source.IntellectType == "HID_V1000_V200_RELAY" ? source as Relay : null;
      if (relay == null)
        return null;
      if (relay != null && (relay.Number == Relay.NUMBER_V1000_V200_DOOR_RELAY1 || relay.Number == Relay.NUMBER_V1000_V200_DOOR_RELAY2)) {
        switch (command) {
          case Command.TURN_ON:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V1000_V200_DOOR_RELAY1 ? VertXUtils.V200Consts.RELAY1_FC : VertXUtils.V200Consts.RELAY2_FC, 1);
            break;
          case Command.TURN_OFF:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V1000_V200_DOOR_RELAY1 ? VertXUtils.V200Consts.RELAY1_FC : VertXUtils.V200Consts.RELAY2_FC, 0);
            break;
          case Command.TIMED_ON:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V1000_V200_DOOR_RELAY1 ? VertXUtils.V200Consts.RELAY1_FC : VertXUtils.V200Consts.RELAY2_FC, 2);
            break;
          case Command.ENABLE_RELAY:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V1000_V200_DOOR_RELAY1 ? VertXUtils.V200Consts.DISABLE_RELAY1_FC : VertXUtils.V200Consts.DISABLE_RELAY2_FC, 0);
            break;
          case Command.DISABLE_RELAY:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V1000_V200_DOOR_RELAY1 ? VertXUtils.V200Consts.DISABLE_RELAY1_FC : VertXUtils.V200Consts.DISABLE_RELAY2_FC, 1);
            break;
          case Command.TEMP_DISABLE:
            result = new Tuple<int, int>(relay.Number == Relay.NUMBER_V1000_V200_DOOR_RELAY1 ? VertXUtils.V200Consts.DISABLE_RELAY1_FC : VertXUtils.V200Consts.DISABLE_RELAY2_FC, 2);
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// Maps relays 1 to 12 arithmetically instead of through per-relay constants. TURN_ON, TURN_OFF
    /// and TIMED_ON use the zero-based index Number - 1 as the function code. The enable/disable
    /// commands add that index to DISABLE_RELAY_DATA_BLOC_FC. For example, relay 3 with TURN_ON
    /// gives (2, 1), and with DISABLE_RELAY gives (DISABLE_RELAY_DATA_BLOC_FC + 2, 1).
    /// </summary>
    internal static Tuple<int, int> ParseV300RelayCommand(IntellectObject source, string command) {
      Tuple<int, int> result = null;
      Relay relay = source.IntellectType == "HID_V1000_V300_RELAY" ? source as Relay : null;
      // Numbers of 0 or below, or above 12, are rejected before the arithmetic, so the index stays
      // in 0 to 11.
      if (relay == null || relay.Number <= 0 || relay.Number > 12)
        return null;
      switch (command) {
        case Command.TURN_ON:
          result = new Tuple<int, int>(relay.Number - 1, 1);
          break;
        case Command.TURN_OFF:
          result = new Tuple<int, int>(relay.Number - 1, 0);
          break;
        case Command.TIMED_ON:
          result = new Tuple<int, int>(relay.Number - 1, 2);
          break;
        case Command.ENABLE_RELAY:
          result = new Tuple<int, int>(VertXUtils.V300Consts.DISABLE_RELAY_DATA_BLOC_FC + relay.Number - 1, 0);
          break;
        case Command.DISABLE_RELAY:
          result = new Tuple<int, int>(VertXUtils.V300Consts.DISABLE_RELAY_DATA_BLOC_FC + relay.Number - 1, 1);
          break;
        case Command.TEMP_DISABLE:
          result = new Tuple<int, int>(VertXUtils.V300Consts.DISABLE_RELAY_DATA_BLOC_FC + relay.Number - 1, 2);
          break;
      }
      return result;
    }
  }
}
