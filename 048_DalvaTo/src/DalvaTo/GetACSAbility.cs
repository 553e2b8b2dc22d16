/*
 * Reads two ability XML documents from a device: first the access control ability, using a fixed
 * request document, then the soft and hardware ability, with no input. DoAction wraps the private
 * doAction, whose nullable result tells a receive timeout (null) apart from other failures
 * (false), and only timeouts are retried. On success userData holds a Tuple of the two parsed
 * XElement trees, with the access control tree first.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;

namespace DalvaTo
{
    internal class GetACSAbility : SDKAction
    {
        #region Constants

        /// <summary>
        /// Request document sent with the access control query; the next field marshals it once
        /// into unmanaged ANSI memory, and that pointer is reused on every call.
        /// </summary>
        private static readonly string ACS_INFO_IN_BUFF = "<AcsAbility version='2.0' />\r\n";
        private static readonly IntPtr ACS_INPUT_BUFF_PTR = Marshal.StringToHGlobalAnsi(ACS_INFO_IN_BUFF);

        private static readonly int ABILITY_BUFFER_SIZE = 3145728;

        private static readonly uint ACS_ABILITY_INFO = 0x00000801;
        private static readonly uint DEVICE_SOFTHARDWARE_ABILITY = 0x00000001;

        #endregion

        internal GetACSAbility(IActionInitiator initiator, string echo = "") : base(initiator, TransportAction.GetHostAbility, echo)
        {
        }

        #region SDKAction overrides

        internal override bool DoAction(int userId, out object userData)
        {
            // a receive timeout is retried after a pause, up to 3 attempts in total
            for (int attempt = 0; attempt < 3; attempt++)
            {
                bool? result = doAction(userId, out userData);
                if (!result.HasValue)
                    Thread.Sleep(1000);
                else
                    return result.Value;
            }

            // After three timeouts, each followed by a one second pause (three seconds in all,
            // counting the pause after the last attempt), the action reports failure with null
            // userData.
            userData = null;
            return false;
        }

        #endregion

        #region Internal routine

        private bool? doAction(int userId, out object userData)
        {
            userData = null;
            XElement importantAbilities;
            IntPtr buffer = Marshal.AllocHGlobal(ABILITY_BUFFER_SIZE);
            // The input length is the character count of the request string, which equals its ANSI
            // byte count because the text is plain ASCII.
            if (DalvaTo.NET_DVR_GetDeviceAbility(userId, ACS_ABILITY_INFO, ACS_INPUT_BUFF_PTR, (uint)ACS_INFO_IN_BUFF.Length, buffer, (uint)ABILITY_BUFFER_SIZE) == 0)
            {
                // Erro in API call or no ACS ability
                ErrorsEnum error = DalvaTo.NET_DVR_GetLastError();
                Marshal.FreeHGlobal(buffer);
                // Only NET_DVR_NETWORK_RECV_TIMEOUT maps to null and so to a retry; every other
                // error ends the action with false.
                return error == ErrorsEnum.NET_DVR_NETWORK_RECV_TIMEOUT ? (bool?)null : false;
            }
            else
            {
                // Success, lets also read hardware ability
                string acsOutput = Marshal.PtrToStringAnsi(buffer);
                Marshal.FreeHGlobal(buffer);
                // XElement.Parse throws on malformed XML, and DoAction does not catch it, so such
                // an exception reaches the caller.
                importantAbilities = XElement.Parse(acsOutput);
                if (importantAbilities == null)
                    return false;
            }

            XElement hardwareAbilities;
            buffer = Marshal.AllocHGlobal(ABILITY_BUFFER_SIZE);
            if (DalvaTo.NET_DVR_GetDeviceAbility(userId, DEVICE_SOFTHARDWARE_ABILITY, IntPtr.Zero, 0, buffer, (uint)ABILITY_BUFFER_SIZE) == 0)
            {
                // Erro in API call or no hardware ability
                ErrorsEnum error = DalvaTo.NET_DVR_GetLastError();
                Marshal.FreeHGlobal(buffer);
                return error == ErrorsEnum.NET_DVR_NETWORK_RECV_TIMEOUT ? (bool?)null : false;
            }
            else
            {
                string hardwareOutput = Marshal.PtrToStringAnsi(buffer);
                Marshal.FreeHGlobal(buffer);
                hardwareAbilities = XElement.Parse(hardwareOutput);
                if (hardwareAbilities == null)
                    return false;
            }

            userData = Tuple.Create(importantAbilities, hardwareAbilities);
            return true;
        }

        #endregion
    }
}
