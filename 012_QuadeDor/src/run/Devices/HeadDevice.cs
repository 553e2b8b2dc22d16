/*
 * Represents one networked device as the parent node of Channel nodes. onInit parses the address,
 * announces CHECK_INITS and starts a thread that awaits queued tasks in order; READ_CONFIG and
 * SEND_CONFIG add to that queue. SetSetupDevice binds the SDK device and creates or updates one
 * Channel node per SDK child channel. INITS_PASSED from a child then links it to its SDK channel
 * by name. A network disconnect removes the device from Root's APUs list and runs the reconnect
 * task, which loops until connected and then queues a configuration read.
 */
using FSI.DeviceSDK.FiberDefenderDevice;
using QuadeDor.run.Utils;
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ResMessage = QuadeDor.run.Properties.Resources;

#pragma warning disable S3011 // Отражение может использоваться только для получения информации, согласно внутренним требованиям
namespace QuadeDor.run.Devices
{
    internal class HeadDevice : JaldeRen.TreeBase
    {
        #region Конструктор
        internal HeadDevice(DRAREREX.Misc.Msg msg) : base(msg) { }
        #endregion

        #region Метаданные
        private const string ALARM_FORMAT = "{0} - {1} {2} on device {3}";

        private States states;
        private ConcurrentQueue<Task> tasks;
        /// <summary>
        /// Created unstarted in onInit; netDisconnect starts it, after replacing it if an earlier
        /// run completed, and a disconnect during a running attempt only awaits that attempt.
        /// </summary>
        private Task taskReconnect;
        private Thread tasksManager;

        internal IFiberDefenderAPUDevice APUDevice { get; private set; }
        internal List<IChannelDevice> Channels { get; private set; }

        internal IPAddress IPAddress { get; private set; } 
        #endregion

        protected override void onInit(DRAREREX.Misc.Msg message)
        {
            base.onInit(message);
            tasks = new ConcurrentQueue<Task>();
            taskReconnect = new Task(reconnectAPU);
            tasksManager = new Thread(managerTasks);

            states = new States("FIBERSENSYS_DEVICE", SourceId);
            // Parse throws on an unparseable address here, while onSetParams uses TryParse.
            IPAddress = IPAddress.Parse(DrarerexParams.GetParam("address"));
            SendMessage("CHECK_INITS");

            tasksManager.Start();
        }

        protected override void onSetParams(DRAREREX.Misc.Msg oldParams)
        {
            // Only a parseable address that differs from the current one takes effect. The live
            // connection is dropped, the new address is stored and CHECK_INITS is sent again. A
            // same or unparseable address leaves everything unchanged.
            string tempAddress = DrarerexParams.GetParam("address");

            try
            {
                if (IPAddress.TryParse(tempAddress, out IPAddress finalAddress))
                {
                    if (!finalAddress.Equals(IPAddress))
                    {
                        if (APUDevice != null) APUDevice.NetDisconnect();
                        IPAddress = finalAddress;
                        SendMessage("CHECK_INITS");
                    }
                }
            }
            catch { SendMessage("ERROR", ResMessage.InvalidIP); }
        }

        protected override void onMessage(DRAREREX.Misc.Msg message)
        {
            switch (message.Action)
            {
                case "INITS_PASSED":
                    if (Channels != null)
                    {
                        // Finds the child by ID_CHILD, then the SDK channel whose name without the
                        // "device_name." prefix equals the child's channel_name. For example,
                        // device_name D and SDK name D.1 give 1. Without a match the child stays
                        // unlinked.
                        Channel fiberChannel = FindAllChildren<Channel>(x => x.SourceId == message.GetParam("ID_CHILD")).First();
                        IChannelDevice iChannel = Channels.FirstOrDefault(x => x.Name.Replace(DrarerexParams.GetParam("device_name") + ".", string.Empty) == fiberChannel.DrarerexParams.GetParam("channel_name"));
                        if (iChannel != null) fiberChannel.SetSetupChannel(iChannel);
                    }
                    break;
                // Each task starts running when it is created here; the queue only lets the
                // manager thread await them one after another.
                case "READ_CONFIG": tasks.Enqueue(readConfigAPU()); break;
                case "SEND_CONFIG": tasks.Enqueue(setSettings()); break;
                case "HANDLE_ALARM": states.RebuildStates("ALARM", false); break;
            }
        }
        #region Публичные методы
        /// <summary>
        /// Установка свойств базового устройства
        /// </summary>
        internal async Task SetSetupDevice(IFiberDefenderAPUDevice device)
        {
            APUDevice = device;
            APUDevice.AlarmEvent += alarmEvent;
            APUDevice.NetDisconnectedEvent += netDisconnect;
            // Every SDK child device is cast to IChannelDevice, and this list is what INITS_PASSED
            // later searches.
            Channels = APUDevice.ChildDevices.Select(x => (IChannelDevice)x).ToList();

            using (var enumeratorChannels = Channels.GetEnumerator())
            {
                while (enumeratorChannels.MoveNext())
                {
                    IChannelDevice channel = enumeratorChannels.Current;
                    Channel fiberChannel = null;
                    var children = FindAllChildren<Channel>(x => true);
                    // The key is the SDK channel name with the "device name." prefix removed. An
                    // existing Channel node with that channel_name gets an update message;
                    // otherwise a create message under this node's SourceId is sent. Channels are
                    // handled one at a time.
                    if (children != null) fiberChannel = children.FirstOrDefault(y => y.DrarerexParams.GetParam("channel_name") == channel.Name.Replace(APUDevice.Name + ".", string.Empty));
                    if (fiberChannel == null)
                        await Task.Run(() => SendMessage(CoreMessageHelper.GetCreateObjectMessage("FIBERSENSYS_CHANNEL", SourceId, FactoryDevice.ReadConfigChannel(channel, channel.Name.Replace(APUDevice.Name + ".", string.Empty)))));
                    else
                        await Task.Run(() => SendMessage(CoreMessageHelper.GetUpdateObjectMessage("FIBERSENSYS_CHANNEL", fiberChannel.SourceId, FactoryDevice.ReadConfigChannel(channel, channel.Name.Replace(APUDevice.Name + ".", string.Empty)))));
                }
            }
        }  
        #endregion

        #region Обработка событий
        /// <summary>
        /// Обработка события тревоги
        /// </summary>
        private void alarmEvent(object sender, FSI.DeviceSDK.Input.AlarmEventArgs e)
        {
            string typeEvent = e.Type.ToString().ToUpper();
            string deviceName = e.Device.Name;
            string time = e.Time.ToLongTimeString();
            Tuple<string, bool> status = Tuple.Create(e.Status.ToString(), !e.Status.ToString().Equals("AlarmOff"));

            states.RebuildStates(typeEvent, status.Item2);

            SendMessage(typeEvent, string.Format(ALARM_FORMAT, time, typeEvent, e.Status, deviceName));
        }

        /// <summary>
        /// Асинхронная обработка отключение APU
        /// </summary>
        private async void netDisconnect(object sender, EventArgs eventHandler)
        {
            // The device is taken out of Root's APUs list before the reconnect attempt starts.
            GetParent<Root>().APUs.Remove(APUDevice);
            SendMessage("DISCONNECTED");
            // A completed task cannot be restarted, so a finished reconnect is replaced by a fresh
            // unstarted one; only a task still in Created state is started.
            if (taskReconnect.IsCompleted) taskReconnect = new Task(reconnectAPU);
            if (taskReconnect.Status == TaskStatus.Created) taskReconnect.Start();
            await taskReconnect;
        }
        #endregion

        #region Асинхронные методы

        /// <summary>
        /// Передача полного пакета настроек APU
        /// </summary>
        private async Task setSettings()
        {
            // Pushes each child's own parameters to its SDK channel in sequence; each child's
            // SetSettings reports its own errors.
            List<Channel> children = FindAllChildren<Channel>(x => true);
            foreach (Channel channel in children)
                await channel.SetSettings(FactoryDevice.GetConfigurationChannel(channel));
        }

        /// <summary>
        /// Переподключение APU в случае разрыва соединения
        /// </summary>
        private void reconnectAPU()
        {
            SendMessage("SYS_INFO", string.Format(ResMessage.AttemptConnect, IPAddress));

            // Calls NetConnect repeatedly with no delay until IsConnected is true, blocking this
            // task until the device answers.
            while (!APUDevice.IsConnected)
                APUDevice.NetConnect();

            // readConfigAPU begins when called and is awaited later by the manager thread, so
            // CONNECTED can be sent before the read completes.
            tasks.Enqueue(readConfigAPU());
            SendMessage("CONNECTED");
        }

        /// <summary>
        /// Чтение настроек APU
        /// </summary>
        private async Task readConfigAPU()
        {
            // Sends the device parameters first, then has each child read its own channel, and
            // reports completion after all of them; without a connection only the not-connected
            // notice is sent.
            if (APUDevice != null && APUDevice.IsConnected)
            {
                await Task.Run(() => SendMessage(CoreMessageHelper.GetUpdateObjectMessage("FIBERSENSYS_DEVICE", SourceId, FactoryDevice.ReadConfigAPU(APUDevice))));

                List<Channel> children = FindAllChildren<Channel>(x => true);
                foreach (Channel channel in children)
                    await channel.ReadConfigAPU();
                SendMessage("SYS_INFO", ResMessage.ReadConfigCompleted);
            }
            else SendMessage("SYS_INFO", ResMessage.NotConnect);
        }

        /// <summary>
        /// Менеджер задач
        /// </summary>
        private async void managerTasks()
        {
            // Loops until tasks becomes null, sleeping 10 ms whenever the queue is empty.
            while (tasks != null)
                if (tasks.TryDequeue(out Task task))
                    await task;
                else Thread.Sleep(10);
        } 
        #endregion
    }
}
#pragma warning restore S3011
