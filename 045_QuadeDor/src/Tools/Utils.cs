/*
 * Holds helpers used by the device objects. The Get...States methods turn device state fields into
 * lists of state names. GetStateChangeEvent turns a state name that appeared or cleared into an
 * event name, where an empty string means no event. The file also has an ASCII send wrapper for
 * SocketWorker and a hex card-code parser.
 */
using DRAREREX.Misc;
using log4net;
using QuadeDor.Intellect;
using QuadeDor.Misc;
using QuadeDor.run.Intellect;
using QuadeDor.run.Protocol;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace QuadeDor.Tools
{
    static public class Utils
    {
        /// <summary>
        /// Возвращает результат, если значение NULLable-переменной true.
        /// </summary>
        /// <param name="value">NULLable-переменная.</param>
        /// <returns>Результат.</returns>
        static public bool IsTrue( this bool? value )
        {
            // A null value counts as false.
            return value.HasValue && value.Value;
        }

        #region NetworkMisc

        /// <summary>
        /// Отправляет данные в байтовом формате.
        /// </summary>
        /// <param name="worker">Данные о созданном соединении.</param>
        /// <param name="message">Сообщение для отправки.</param>
        /// <returns>Количество отправленных байт или код ошибки.</returns>
        static internal int Send( this SocketWorker worker, string message )
        {
            // Encoding.ASCII replaces characters outside the 7-bit range with '?', so only plain
            // ASCII messages reach the device unchanged.
            return worker.Send(Encoding.ASCII.GetBytes(message));
        }

        #endregion //NetworkMisc

        #region ZoneMisc

        /// <summary>
        /// Возвращает событие изменения состояния объекта по его типу и состоянию.
        /// </summary>
        /// <param name="intellectType">Тип объекта.</param>
        /// <param name="state">Состояние объекта.</param>
        /// <param name="isNew">Новое состояние или сброшенное.</param>
        /// <returns>Событие.</returns>
        static internal string GetStateChangeEvent( string intellectType, string state, bool isNew )
        {
            // isNew is true when the state just appeared and false when it was cleared. An empty
            // result means no event, and Device.UpdateStates removes such entries. The type is
            // compared with the ObjectTypes constants by string value.
            switch (state)
            {
                case "ALARM"               : return isNew ? "ALARM"                   : "ALARM_OFF";
                case "ARMED"               : return isNew ? "ARMED"                   : "DISARMED";
                case "CLOSED"              : return isNew ? "CLOSED"                  : string.Empty;
                case "DISARMED"            : return isNew ? "DISARMED"                : string.Empty;
                // Only zones report a latched disconnection; for areas and doors this state gives
                // no event in either direction.
                case "WAS_DISCONNECTED"    : return intellectType != ObjectTypes.ZONE                   ? string.Empty :
                                                    isNew ? "WAS_DISCONNECTED"        : "DISCONNECTED_OFF";
                case "IS_DISCONNECTED"     : return isNew ? "DISCONNECTED"            : "CONNECTED";
                case "EMPTY"               : return isNew ? "ROOM_IS_EMPTY"           : string.Empty;
                case "LOCKED_PERMANENTLY"  : return isNew ? "PERMAMENTLY_LOCKED"      : string.Empty;
                case "MODE_BY_CARD"        : return isNew ? "MODE_BY_CARD"            : string.Empty;
                case "MODE_BY_PIN"         : return isNew ? "MODE_BY_PIN"             : string.Empty;
                case "NOT_READY"           : return isNew ? "NOT_READY"               : string.Empty;
                // For doors, OPENED raises nothing when it appears (the OPENED_OK sub-state yields
                // the OPENED event instead) and raises CLOSED when it clears. For other types it
                // raises OPENED when it appears and nothing when it clears.
                case "OPENED"              : return intellectType != ObjectTypes.DOOR                   ? isNew ? "OPENED" : string.Empty :
                                                    isNew ? string.Empty              : "CLOSED";
                case "OPENED_NOT_ARMED"    : return isNew ? "OPENED_NOT_ARMED"        : string.Empty;
                case "OPENED_BY_BUTTON"    : return isNew ? "OPENED_BY_BUTTON"        : string.Empty;
                case "OPENED_BY_KEY"       : return isNew ? "OPENED_BY_KEY"           : string.Empty;
                case "OPENED_OK"           : return isNew ? "OPENED"                  : string.Empty;
                case "OPENED_PERMANENTLY"  : return isNew ? "OPENED_PERMANENTLY"      : string.Empty;
                case "OPENED_TOO_LONG"     : return isNew ? "OPENED_TOO_LONG"         : "CLOSED_AFTER_LONG_OPEN";
                case "SHORT_CIRCUIT"       : return isNew ? "SHORT_CIRCUIT"           : "SHORT_CIRCUIT_OFF";
                case "SHORT_NOT_ARMED"     : return isNew ? "SHORT_NOT_ARMED"         : "SHORT_CIRCUIT_OFF";
                case "TAMPER"              : return isNew ? "TAMPER"                  : "TAMPER_OFF";
                case "WAITING"             : return isNew ? "WAITING"                 : string.Empty;
                // UNKNOWN, the placeholder added when no state matched, gives no event, and
                // neither does any unlisted state.
                case "UNKNOWN"             :
                default                    : return string.Empty;
            }
        }

        /// <summary>
        /// Возвращает список состояний зоны.
        /// </summary>
        /// <param name="sensorState">Битовое поле состояния зоны.</param>
        /// <returns>Список состояний зоны.</returns>
        static internal List<string> GetZoneStates( SensorState sensorState )
        {
            // Example: armed, with an alarm and an open circuit, gives [ARMED, ALARM, OPENED].
            // Enum values not listed in the switches add nothing.
            List<string> states = new List<string>();

            if (sensorState.ZoneArmed) states.Add("ARMED");

            switch (sensorState.ZoneAlarm)
            {
                case ZoneAlarm.Alarm         : states.Add("ALARM");            break;
                case ZoneAlarm.Disconnected  : states.Add("WAS_DISCONNECTED"); break;
                case ZoneAlarm.Tamper        : states.Add("TAMPER");           break;
            }

            switch (sensorState.ZoneState)
            {
                case ZoneState.ShortCircuited : states.Add("SHORT_CIRCUIT"); break;
                case ZoneState.Disconnected   : states.Add("IS_DISCONNECTED"); break;
                case ZoneState.Close          : states.Add("CLOSED"); break;
                case ZoneState.Open           : states.Add("OPENED"); break;
            }

            // An empty list becomes [UNKNOWN], so callers always get at least one entry, and that
            // entry produces no change event.
            if (states.Count == 0) states.Add("UNKNOWN");

            return states;
        }

        #endregion //ZoneMisc

        #region AreaMisc

        /// <summary>
        /// Возвращает список состояний раздела.
        /// </summary>
        /// <param name="areaState">Битовое поле состояния раздела.</param>
        /// <returns>Список состояний раздела.</returns>
        static internal List<string> GetAreaStates( AreaState areaState )
        {
            List<string> states = new List<string>();

            // Exactly one of ARMED or DISARMED is always added, so an area list is never empty and
            // needs no UNKNOWN placeholder. Example: Armed without Ready gives [ARMED, NOT_READY].
            states.Add(areaState.HasFlag(AreaState.Armed) ? "ARMED" : "DISARMED");

            if (!areaState.HasFlag(AreaState.Ready)) states.Add("NOT_READY");
            if ( areaState.HasFlag(AreaState.SetCmd) ) states.Add("WAITING");

            return states;
        }

        #endregion //AreaMisc

        #region DoorMisc

        /// <summary>
        /// Возвращает список состояний двери.
        /// </summary>
        /// <param name="doorState">Битовое поле состояния двери.</param>
        /// <returns>Список состояний двери.</returns>
        static internal List<string> GetDoorStates(DoorState doorState)
        {
            List<string> states = new List<string>();

            // A locked door is reported as ARMED, which Device.UpdateStates checks to choose
            // between OPENED and OPENED_NOT_ARMED.
            if (doorState.IsEmpty)  states.Add("EMPTY");
            if (doorState.IsLocked) states.Add("ARMED");

            if (doorState.IsOpen)
            {
                states.Add("OPENED");

                // The opening reason is added only while the door is open, so it appears and
                // clears together with OPENED.
                switch (doorState.State)
                {
                    case DoorOpenState.ByButton       : states.Add("OPENED_BY_BUTTON");  break;
                    case DoorOpenState.ByKey          : states.Add("OPENED_BY_KEY");     break;
                    case DoorOpenState.Open           : states.Add("OPENED_OK");         break;
                    case DoorOpenState.OpenedTooLong  : states.Add("OPENED_TOO_LONG");   break;
                }
            }

            switch (doorState.Mode)
            {
                case DoorMode.ByCard              : states.Add("MODE_BY_CARD");      break;
                case DoorMode.ByCardAndPin        : states.Add("MODE_BY_PIN");       break;
                case DoorMode.PermanentlyLocked   : states.Add("LOCKED_PERMANENTLY");break;
                case DoorMode.PermanentlyOpened   : states.Add("OPENED_PERMANENTLY");break;
            }

            // As with zones, a door with no matching flag or enum value gets [UNKNOWN].
            if (states.Count == 0) states.Add("UNKNOWN");

            return states;
        }

        /// <summary>
        /// Splits a hex card code: the first two characters are the facility and the rest is the
        /// card number, so "0A1F40" gives facility 10 and card number 8000. A part that fails to
        /// parse is left as 0, and a code shorter than two characters throws.
        /// </summary>
        static internal void ParseCardCode( string cardCode, out int facility, out int cardNumber )
        {
            int.TryParse(cardCode.Substring(0, 2), NumberStyles.AllowHexSpecifier, null, out facility);
            int.TryParse(cardCode.Substring(2), NumberStyles.AllowHexSpecifier, null, out cardNumber);
        }

        #endregion //DoorMisc
    }
}
