/*
 * Represents a reader node in the device tree. It takes its serial from the creation parameters,
 * reports a link state on init based on the parent UnipassPro connection, and turns incoming
 * actions into relay switching or user-count requests. InitAbstarctDevice must be called first:
 * until a device is attached, every message is dropped with a system notice.
 */
using TorlaRel;
using DRAREREX.Misc;
using QuadeDor.bsveins_run.Properties;
using SharpHandlers;
using JaldeRen;
using System;
using System.IO.Ports;

namespace QuadeDor
{
    class OsdpReader : BsTreeBase
    {
        internal uint Serial;

        TorlaRel.AbstractDevice _abstractReader;

        public OsdpReader(DRAREREX.Misc.Msg prms)
            : base(prms)
        {
            // The parameter is read as a signed 32-bit int and cast to uint, so a value of -1
            // becomes 4294967295 unless overflow checking is enabled.
            Serial = (uint)prms.GetParamAsInt32("serial");

            // Создание менеджера для управления сессиями расширений
            initExtentionManager();
        }

        //-----
        protected override void onInit(DRAREREX.Misc.Msg message)
        {
            base.onInit(message);
            // The state defaults to LINK_LOST and becomes LINK_OK only when a UnipassPro ancestor
            // exists and its device reports a connection.
            string desiredState = "LINK_LOST";

            var parent = GetParent<UnipassPro>();
            if (parent != null && parent._abstractDevice.IsConnected)
            {
                desiredState = "LINK_OK";               
            }

            TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, desiredState));
        }
        //-----

        //-----
        protected override void onMessage(DRAREREX.Misc.Msg message)
        {
            // This guard runs before the switch, so no action, not even GET_INFO, is processed
            // without an attached device.
            if (readerIsNull())
                return;

            switch (message.Action)
            {
                case "GET_INFO":
                    getUserCount();
                    break;
                case "RELAY_ON":
                    // Relay actions are silently ignored on readers whose device lacks the relay
                    // feature.
                    if (_abstractReader.HasFeature(TorlaRel.Features.Relay))
                    {
                        _abstractReader.OpenRelay();
                    }
                    break;
                case "RELAY_OFF":
                    if (_abstractReader.HasFeature(TorlaRel.Features.Relay))
                    {
                        _abstractReader.CloseRelay();
                    }
                    break;
            }
        }
        //-----

        private void getUserCount()
        {
            // GET_INFO is not answered here; a user-count react is queued on the Controller
            // ancestor, and nothing happens if there is none.
            var parent = GetParent<Controller>();
            if (parent != null)
                parent.AddReact(new DeviceReactSDK(this, DeviceCommands.GetUserCount, ""));
        }

        //-----
        internal void InitAbstarctDevice(TorlaRel.AbstractDevice abstractReader)
        {
            // The connection attempt starts as soon as the device is attached, using the arguments
            // hard-coded here.
            _abstractReader = abstractReader;
            _abstractReader.Connect("", 0, 100);             // Произвести подключение к считывателю
        }
        //-----

        private bool readerIsNull()
        {
            if (_abstractReader == null)
            {
                SendSysMessage(Resources.NoConnectionToReader);
                return true;
            }
            return false;
        }
    }
}
