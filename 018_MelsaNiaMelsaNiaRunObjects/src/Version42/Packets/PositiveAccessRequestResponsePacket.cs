/*
 * Builds the 28-byte 0x1F reply that grants an access request at a reader. Values start from
 * reader parameters, and the user's access_mode chooses which output and time scale are used. Then
 * each non-empty react field overrides its counterpart. The command type follows the reader's
 * online mode, and access_mode is appended as the last four bytes.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class PositiveAccessRequestResponsePacket : Packet
    {
        internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId, Reader reader, Msg react, User user)
        {
            Address = address;
            int access_mode = 0;
            // A null user or an access_mode that does not parse leaves it at 0, which selects the
            // _output parameter and a multiply factor of 10.
            if(user != null)
            {
                Int32.TryParse(user.ExtendedParams["access_mode"], out access_mode);
            }

            var access_mode_bytes = ByteUtils.ConvertInt32ToByteArray(access_mode);

            var rAIE = reader.Parameters.GetParamAsByte("_acc_in_event");
            byte rFactor2 = 1;
            // A positive access_mode switches to the reader's second output number and the
            // reader's own multiply factor.
            byte rOut = access_mode > 0 ? (byte)reader.GetOutput2Number() : reader.Parameters.GetParamAsByte("_output");
            int multiplyFactor = access_mode > 0 ? reader.GetMultiplyFactor() : 10;
            // rTime is _output_time * multiplyFactor / 10, with the fraction cut off by the cast:
            // 3.5 gives 3 with factor 10 and 7 with factor 20.
            byte rTime = (byte)(reader.Parameters.GetParamAsDouble("_output_time") * multiplyFactor/10);
            var rLEDColor = reader.Parameters.GetParamAsBool("_ledOffIfRelayOpen") ? (byte)0 : (byte)0x02;
            // The LED time is copied from rTime before the react overrides, so a react output_time
            // alone leaves the LED time at the earlier value.
            var rLEDTime1 = rTime;
            byte rLEDMupl = 1;
            var rBeep1 = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)1 : (byte)0;
            var rBeep2 = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)1 : (byte)0;
            var enablePassWait = reader.Parameters.GetParamAsBool("_enable_pass_wait");
            var rWPL = (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass");
            var rAWP = (byte)reader.Parameters.GetParamAsInt32("_access_without_pass");

            if (react != null)
            {
                // double_user_authentication_number is read whenever react is present, and only
                // values above 1 replace the default factor of 1.
                byte dUAN = react.GetParamAsByte("double_user_authentication_number");
                if (dUAN > 1)
                    rFactor2 = dUAN;
                if (!String.IsNullOrEmpty(react.GetParam("output")))
                    rOut = react.GetParamAsByte("output");
                if (!String.IsNullOrEmpty(react.GetParam("output_time")))
                    rTime = react.GetParamAsByte("output_time");

                if (!String.IsNullOrEmpty(react.GetParam("led_color")))
                    rLEDColor = react.GetParamAsByte("led_color");
                if (!String.IsNullOrEmpty(react.GetParam("led_time")))
                    rLEDTime1 = react.GetParamAsByte("led_time");
                if (!String.IsNullOrEmpty(react.GetParam("led_multiplication")))
                    rLEDMupl = react.GetParamAsByte("led_multiplication");

                if (!String.IsNullOrEmpty(react.GetParam("beeper_time")))
                    rBeep1 = react.GetParamAsByte("beeper_time");
                if (!String.IsNullOrEmpty(react.GetParam("beeper_multiplication")))
                    rBeep2 = react.GetParamAsByte("beeper_multiplication");

                // wait_for_pass_enable overrides _enable_pass_wait, which decides below whether
                // the authentication factor is sent.
                if (!String.IsNullOrEmpty(react.GetParam("wait_for_pass_enable")))
                    enablePassWait = react.GetParamAsBool("wait_for_pass_enable");
                if (!String.IsNullOrEmpty(react.GetParam("wait_for_pass_log")))
                    rWPL = react.GetParamAsByte("wait_for_pass_log");
                if (!String.IsNullOrEmpty(react.GetParam("no_entry_log")))
                    rAWP = react.GetParamAsByte("no_entry_log");
            }

            // The factor is sent only when pass waiting is enabled: enabled with
            // double_user_authentication_number 2 sends 2, and disabled sends 0.
            byte rFactor1 = enablePassWait ? rFactor2 : (byte)0;

            var onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            // Uses 0x07 in ServerThenScript or OperatorThenScript mode and 0x02 otherwise, the
            // same rule as the denial reply.
            var commandType = (byte)((onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript) ? 0x07 : 0x02);

            // rTime appears twice, at offset 7 and as the door wait at offset 18, so a react
            // output_time changes both. rOut sits at offset 6, offset 14 is fixed at 1, and
            // offsets 20 to 23 stay zero.
            Command = new byte[] { 0x1F, //Команда
                                             commandType, //Тип команды (17)
                                             eventId[0], eventId[1], eventId[2], eventId[3], //Код события
                                             rOut, //Выходы
                                             rTime, //Время срабатывания (с опр. Моментов)
                                             (byte)reader.Number.Value, //Считыватели
                                             rLEDColor,/*завис от выхода*/ //Индикация CD
                                             rLEDTime1,
                                             rLEDMupl,
                                             rBeep1, //Звук
                                             rBeep2,
                                             1, //Двойная ауеринтификация
                                             rFactor1, //Ожидание пароля
                                             rWPL,
                                             rAWP,
                                             rTime, //время ожидания двери
                                             rAIE, //действие
                                             0, //задержка перед выполнением сценария
                                             0,
                                             0,
                                             0, //User ID
                                             access_mode_bytes[3], //access_mode
                                             access_mode_bytes[2],
                                             access_mode_bytes[1],
                                             access_mode_bytes[0]
            };
        }
    }
}
