/*
 * Represents one channel of a device as a tree node under a HeadDevice. Initialization creates the
 * task queue, the manager thread and the state tracker, announces CHECK_INITS and then starts the
 * thread. Later the HeadDevice links the matching SDK channel through SetSetupChannel, and only
 * after that do parameter changes reach the hardware. SDK alarm events update the state set and
 * are forwarded as messages. SDK setting changes can be copied back into this node's parameters
 * when the parent device allows it.
 */
using QuadeDor.run.Consts;
using QuadeDor.run.Utils;
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Params = QuadeDor.Consts.Params;
using ResMessage = QuadeDor.run.Properties.Resources;

#pragma warning disable S3011 // Отражение может использоваться только для получения информации, согласно внутренним требованиям
namespace QuadeDor.run.Devices
{
    internal class Channel : JaldeRen.TreeBase
    {
        #region Метаданные 
        /// <summary>
        /// Arguments are time, event type, status and device name, giving "time - TYPE Status on
        /// device Name".
        /// </summary>
        private const string ALARM_FORMAT = "{0} - {1} {2} on device {3}";

        private States states;
        private ConcurrentQueue<Task> tasks;
        private Thread tasksManager;

        internal FSI.DeviceSDK.FiberDefenderDevice.IChannelDevice ChannelAPU { get; private set; } 
        #endregion

        internal Channel(DRAREREX.Misc.Msg msg) : base(msg) {}

        protected override void onInit(DRAREREX.Misc.Msg message)
        {
            base.onInit(message);

            tasks = new ConcurrentQueue<Task>();

            tasksManager = new Thread(managerTasks);

            // States sends its first state set while it is being constructed, and it must exist
            // before any alarm event or HANDLE_ALARM reaches RebuildStates.
            states = new States("FIBERSENSYS_CHANNEL", SourceId);
            SendMessage("CHECK_INITS");
            tasksManager.Start();
        }


        protected override void onMessage(DRAREREX.Misc.Msg message)
        {
            switch (message.Action)
            {
                // Passing false removes the ALARM key; States then re-evaluates CONTROL and
                // resends the whole set.
                case "HANDLE_ALARM": states.RebuildStates("ALARM", false); break;
            }
        }

        protected override async void onSetParams(DRAREREX.Misc.Msg oldParams)
        {
            base.onSetParams(oldParams);
            // Until SetSetupChannel has stored ChannelAPU, only the base parameters change;
            // afterwards the current parameters are rebuilt into SDK settings and written.
            if (ChannelAPU != null) await SetSettings(FactoryDevice.GetConfigurationChannel(this));
        }


        /// <summary>
        /// Subscribes to the SDK channel's alarm and setting-change events and raises FAULT when
        /// Fault Relay reads Enabled. ChannelAPU is stored last, so onSetParams keeps skipping
        /// hardware writes until the subscriptions are in place.
        /// </summary>
        internal void SetSetupChannel(FSI.DeviceSDK.FiberDefenderDevice.IChannelDevice channel)
        {
            channel.AlarmEvent += alarmEvent;
            channel.APUSettingChangedEvent += updateConfig;
            channel.GetSetting("Fault Relay");
            if (channel.GetSetting("Fault Relay").Equals("Enabled"))
                states.RebuildStates("FAULT", true);
            ChannelAPU = channel;
        }


        /// <summary>
        /// Обработка события тревоги
        /// </summary>
        private void alarmEvent(object sender, FSI.DeviceSDK.Input.AlarmEventArgs e)
        {
            string typeEvent = e.Type.ToString().ToUpper();
            string deviceName = e.Device.Name;
            string time = e.Time.ToLongTimeString();
            // Item2 is true for every status except AlarmOff, so the upper-cased event type is
            // added as a state on any other status and removed on AlarmOff.
            Tuple<string, bool> status = Tuple.Create(e.Status.ToString(), !e.Status.ToString().Equals("AlarmOff"));


            states.RebuildStates(typeEvent, status.Item2);

            SendMessage(typeEvent, string.Format(ALARM_FORMAT, time, typeEvent, e.Status, deviceName));
        }


        /// <summary>
        /// Обновление конфигурации при возможности
        /// </summary>
        private void updateConfig(object sender, FSI.DeviceSDK.Config.APUSettingChangedEventArgs e)
        {
            // Copying back only happens when the parent HeadDevice has dynamic_read_cnfg set.
            if (GetParent<HeadDevice>().DrarerexParams.GetParamAsBool("dynamic_read_cnfg"))
            {
                string localParameter = null;
                Dictionary<string, object> settingsUpdate = new Dictionary<string, object>();
                FieldInfo[] fieldsSettings = typeof(Settings).GetFields();
                FieldInfo[] fieldsParams = typeof(Params).GetFields();

                try
                {
                    // Finds the Settings field whose value equals the SDK setting name, then the
                    // Params field with the same field name, whose value is the local parameter
                    // key. A setting with no Settings match is ignored.
                    FieldInfo updateSetting = fieldsSettings.FirstOrDefault(x => x.GetValue(typeof(Settings)).ToString().Equals(e.SettingName));
                    if (updateSetting == null) return;
                    localParameter = fieldsParams.FirstOrDefault(x => x.Name.Equals(updateSetting.Name)).GetValue(typeof(Params)).ToString();

                    settingsUpdate.Add(localParameter, e.NewValue);

                    // An update message is sent only when the stored value differs, so a change
                    // that already matches this node sends nothing.
                    if (!DrarerexParams.GetParam(localParameter).Equals(e.NewValue))
                        SendMessage(CoreMessageHelper.GetUpdateObjectMessage("FIBERSENSYS_CHANNEL", SourceId, settingsUpdate));
                }
                catch { throw new Exception("Not find updating param"); }
            }
        }


        #region Публичные методы
        /// <summary>
        /// Each key is an SDK setting name written one by one before the change is committed. Any
        /// failure, including a null ChannelAPU, is reported as an ERROR message with the
        /// not-connected text instead of being thrown.
        /// </summary>
        internal async Task SetSettings(Dictionary<string, string> config)
        {
            try
            {
                foreach (string name in config.Keys) ChannelAPU.SetSetting(name, config[name]);
                await sendConfigAPU();
            }
            catch { SendMessage("ERROR", ResMessage.NotConnect); }
        }

        internal async Task ReadConfigAPU()
        {
            // Reads the channel's settings on a worker thread and sends them as an update of this
            // node with its own channel_name. The completion message follows only after that send
            // has finished.
            await Task.Run(() => SendMessage(CoreMessageHelper.GetUpdateObjectMessage("FIBERSENSYS_CHANNEL", SourceId, FactoryDevice.ReadConfigChannel(ChannelAPU, DrarerexParams.GetParam("channel_name")))));
            SendMessage("SYS_INFO", ResMessage.ReadConfigCompleted);
        } 
        #endregion


        #region Асинхронные методы

        /// <summary>
        /// Opens a configuration change, ends it off the calling thread, and reports success only
        /// if no change is still in process afterwards.
        /// </summary>
        private async Task sendConfigAPU()
        {
            ChannelAPU.StartChangeConfig();
            await Task.Run(() => ChannelAPU.EndChangeConfig());
            if (!ChannelAPU.IsConfigChangeInProcess)
                SendMessage("SYS_INFO", ResMessage.SendConfigCompleted);
        }

        /// <summary>
        /// Менеджер задач
        /// </summary>
        private async void managerTasks()
        {
            // The loop waits a little while the queue is empty. Tasks are already running when
            // they are queued, so awaiting them here only observes their completion.
            while (tasks != null)
            {
                if (tasks.TryDequeue(out Task task))
                    await task;
                else Thread.Sleep(10);
            }
        }
        #endregion
    }
}
#pragma warning restore S3011
