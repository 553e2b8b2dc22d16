using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace QuadeDor {
	/// <summary>
	/// Класс корневого объекта Midedex.
	/// </summary>
	internal class MidedexRoot : MidedexTreeBase {
		#region Поля
		/// <summary>
		/// Объект чтения конфигурации
		/// </summary>
		private CfgReader _cfgReader;

		/// <summary>
		/// Флаг выполнения синхронизации дерева объектов
		/// </summary>
		private bool _treeSyncAlive;

		/// <summary>
		/// Объект синхронизации
		/// </summary>
		private object _pollLocker;

		/// <summary>
		/// Список панелей для опроса
		/// </summary>
		private List<MidedexPanel> _pollList;

		/// <summary>
		/// Текущая опрашиваемая панель
		/// </summary>
		private IEnumerator<MidedexPanel> _curPollPanel;

		/// <summary>
		/// Адрес обращения к панели
		/// </summary>
		private ushort _masterAddress;

		/// <summary>
		/// Объект конвертера
		/// </summary>
		private Connector _connector;

		/// <summary>
		/// Флаг наличия связи
		/// </summary>
		private bool _isAlive;

		/// <summary>
		/// Поток запросов состояния
		/// </summary>
		private System.Threading.Thread _pollThread;

		/// <summary>
		/// Флаг получения инициализации корневого объекта
		/// </summary>
		internal static bool IsInitsReceived { get; private set; }

		/// <summary>
		/// Raised only on "CHECK_PASSED"; a "CHECK" reply sets IsInitsReceived without raising it.
		/// Static, so it is shared by every root instance.
		/// </summary>
		internal static event EventHandler OnInitsReceived;
		#endregion

		#region Конструкторы
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="id">Идентификатор объекта</param>
		/// <param name="creator">Метод создания дочерних объектов</param>
		public MidedexRoot(string id, JaldeRen.CreateChildDelegate creator) : base(id, creator)
		{
			// Static flag, so creating a new root clears the initialisation state that any earlier
			// root had reached.
			IsInitsReceived = false;
			_pollList = new List<MidedexPanel>();
			_pollLocker = new object();
			// The enumerator starts on an empty list, so the first MoveNext in pollProc fails and
			// the poll loop rebuilds the enumerator before it polls anything.
			_curPollPanel = _pollList.GetEnumerator();
		}
		#endregion

		#region Методы обработчиков событий

		/// <summary>
		/// Метод обработки событий чтения данных из панели
		/// </summary>
		/// <param name="sender">Объект прочитанных данных</param>
		/// <param name="e">Параметры события чтения данных</param>
		private void onConfigEvent(object sender, CfgEvent e)
        {
            // Log (progress text) and any unlisted event type change no tree objects; every event
            // but Log ends the read, so polling restarts below.
            switch (e.Type)
            {
                case CfgEvent.EventType.CompletedFull:
                    updateTree(e.Configuration, false);
                    break;
                case CfgEvent.EventType.CompletedPanel:
                    updatePanel(e.Configuration);
                    break;
                case CfgEvent.EventType.CompletedPanels:
                    updateTree(e.Configuration, true);
                    break;
                default:
                    break;
            }

            // если не было ошибок в процессе чтения данных
            if (e.Type != CfgEvent.EventType.Log)
            {
                // снимаем флаг синхронизации дерева объектов
                _treeSyncAlive = false;

                // возобновляем опрос панелей
                _isAlive = true;
                // A new thread is created every time a read ends, failed or not. beginSyncPanel
                // joins the old thread before reading, so only one poll thread should be running
                // at this point.
                _pollThread = new System.Threading.Thread(pollProc);
                _pollThread.Start();
            }

            // если есть информационное сообщение от кода чтения данных,
            // отправляем его в журнал событий
            if (!string.IsNullOrWhiteSpace(e.Info))
                SendSysMessage(e.Info);
        }

        /// <summary>
        /// Метод формирования сообщений на удаление лишних панелей
        /// </summary>
        /// <param name="master">Конфигурационные данные панели midedex</param>
        /// <param name="messages">Перечень сообщений</param>
        private void getExcessPanelsRemoveMessages(Cfg master, List<Msg> messages)
        {
            // добавляем в список адрес панели master
            var currentPanels = new List<byte> { 0 };

            // добавляем в список адреса подпанелей
            master.SubPanels.ForEach(sp => currentPanels.Add(sp.SubAddress));

            // находим потомков, отсутствующих в списке
            FindAllChildren<MidedexTreeBase>(c => !currentPanels.Contains(c.Number), false)
                // добавляем сообщения на их удаление
                .ForEach(p =>
                {
                    // CoreType and CoreId are read from the child before the message is built; the
                    // delete is only queued here and is sent with the rest of the batch in
                    // updateTree.
                    var type = p.CoreType;
                    var id = p.CoreId;
                    messages.Add(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(type, id));
                });
        }

        /// <summary>
        /// Метод обновления дерева объектов MIDEDEX
        /// </summary>
        /// <param name="master">Конфигурационные данные контроллера</param>
        /// <param name="onlyTopLevel">Флаг неполной синхронизации (обновлены лишь панели)</param>
        private void updateTree(Cfg master, bool onlyTopLevel)
        {
            // список сообщений для детей
            var messages = new List<Msg>();

            // добавляем сообщения на удаление лишних панелей
            getExcessPanelsRemoveMessages(master, messages);

            // формируем сообщения создания объектов для панели master
            expandPanel(master, messages, onlyTopLevel);

            // формируем сообщения создания объектов для каждой подпанели
            master.SubPanels.ForEach(sp => expandPanel(sp, messages, onlyTopLevel));

            // отправляем потомкам сформированные сообщения
            messages.ForEach(m => JaldeRen.TreeBase.SendMessage(m));
        }

        /// <summary>
        /// Метод обновления деталей объектов MIDEDEX в определенной панели
        /// </summary>
        /// <param name="panel">Конфигурация панели</param>
        private void updatePanel(Cfg panel)
        {
            // список сообщений для панели
            var messages = new List<Msg>();

            // формируем сообщения создания объектов для панели
            expandPanel(panel, messages);

            // отправляем потомкам сформированные сообщения
            messages.ForEach(m => JaldeRen.TreeBase.SendMessage(m));
        }

        /// <summary>
        /// Метод формирования сообщений на создание дочерних объектов устройства
        /// типа FD7203O и FD7204
        /// </summary>
        /// <param name="ioPrms">Количество входов и выходов</param>
        /// <param name="devId">Номер устройства</param>
        /// <param name="messages">Перечень сообщений</param>
        /// <param name="inBeginIndex">Начальный № объекта входа</param>
        /// <param name="outBeginIndex">Начальный № объекта выхода</param>
        /// <param name="inPrefix">Префикс имени объекта входа</param>
        /// <param name="outPrefix">Префикс имени объекта выхода</param>
        private void expandInOuts(Tuple<byte, string, byte, string> ioPrms,
                                  string devId,
                                  List<Msg> messages,
                                  byte inBeginIndex = 0,
                                  byte outBeginIndex = 0,
                                  string inPrefix = "Input",
                                  string outPrefix = "Output")
        {
            // печатаем объекты (IN)
            for (int i = 1; i <= ioPrms.Item1; i++)  // Item1 - количество IN
            {
                // The port number is offset by the starting index and cast to byte, so i +
                // inBeginIndex above 255 wraps around. With inBeginIndex 8 and two inputs the
                // numbers are 9 and 10.
                var portNum = (byte)(i + inBeginIndex);
                var portId = string.Format("{0}.{1}", devId, portNum.ToString());
                var portName = string.Format("{0} #{1} {2}", inPrefix, portNum, portId);
                // параметры объекта
                var prms = new Dictionary<string, object>();
                prms.Add("objname", portName);
                prms.Add("name", portName);
                prms.Add("number", portNum);
                // для формирования сообщения о создании дочернего объекта необходим
                // тип создаваемого объекта, его id, id устройства-родителя,
                // параметры создаваемого объекта
                messages.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage(ioPrms.Item2,
                                                                                 portId,
                                                                                 devId,
                                                                                 prms));
            }

            // печатаем объекты (OUT)
            for (int i = 1; i <= ioPrms.Item3; i++)  // Item3 - количество OUT
            {
                // Same offset rule for outputs. With outBeginIndex 14 and two outputs the numbers
                // are 15 and 16, giving ids such as "<devId>.15".
                var portNum = (byte)(i + outBeginIndex);
                var portId = string.Format("{0}.{1}", devId, portNum.ToString());
                var portName = string.Format("{0} #{1} {2}", outPrefix, portNum, portId);
                // параметры объекта
                var prms = new Dictionary<string, object>();
                prms.Add("objname", portName);
                prms.Add("name", portName);
                prms.Add("number", portNum);
                // для формирования сообщения о создании дочернего объекта необходим
                // тип создаваемого объекта, его id, id устройства-родителя,
                // параметры создаваемого объекта
                messages.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage(ioPrms.Item4,
                                                                                 portId,
                                                                                 devId,
                                                                                 prms));
            }
        }

        /// <summary>
        /// Метод формирования сообщений на создание дочерних объектов устройства
        /// входов/выходов
        /// </summary>
        /// <param name="dev">Конфигурация устройства</param>
        /// <param name="devId">Номер устройства</param>
        /// <param name="messages">Перечень сообщений</param>
        private void expandIODevice(Cfg.Device dev, string devId, List<Msg> messages)
        {
            // Returns null for device types whose input and output counts are not known; in that
            // case no child objects are created for the device.
            var ioPrms = MidedexUtils.GetIODeviceInOutParams(dev.DevType);
            // сообщений не публикуем, так как не можем определить
            // количество входов/выходов
            if (ioPrms == null)
                return;

            // печатаем объекты (IN/OUT)
            expandInOuts(ioPrms, devId, messages);

            // если необходимо, обрабатываем дополнительные входы/выходы FD7203O
            if (dev.DevType == DeviceTypes.FD7203O)
            {
                // FD7203O gets two extra inputs (numbers 9–10) and two extra outputs (15–16), each
                // with its own object type, on top of the regular ports.
                expandInOuts(new Tuple<byte, string, byte, string>(2,
                                                                   "MIDEDEX_FD7203O_IN_EX",
                                                                   2,
                                                                   "MIDEDEX_FD7203O_OUT_EX"),
                             devId, messages, 8, 14, "Control Input", "Control Output");
            }

            // печатаем объекты (IN)
            for (int i = 1; i <= ioPrms.Item1; i++)
            {
                // This loop creates again the same inputs that expandInOuts created above, with
                // the same ids "<devId>.<i>", because that call used inBeginIndex 0. The port
                // numbers here are int rather than byte.
                var portId = string.Format("{0}.{1}", devId, i.ToString());
                var portName = string.Format("Input #{0} {1}", i, portId);
                // параметры объекта
                var prms = new Dictionary<string, object>();
                prms.Add("objname", portName);
                prms.Add("name", portName);
                prms.Add("number", i);
                // для формирования сообщения о создании дочернего объекта необходим
                // тип создаваемого объекта, его id, id устройства-родителя,
                // параметры создаваемого объекта
                messages.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage(ioPrms.Item2,
                                                                                 portId,
                                                                                 devId,
                                                                                 prms));
            }
            // печатаем объекты (OUT)
            for (int i = 1; i <= ioPrms.Item3; i++)
            {
                // Output ids here repeat the ones expandInOuts created above, so each output gets
                // a second create message with the same id.
                var portId = string.Format("{0}.{1}", devId, i.ToString());
                var portName = string.Format("Output #{0} {1}", i, portId);
                // параметры объекта
                var prms = new Dictionary<string, object>();
                prms.Add("objname", portName);
                prms.Add("name", portName);
                prms.Add("number", i);
                // для формирования сообщения о создании дочернего объекта необходим
                // тип создаваемого объекта, его id, id устройства-родителя,
                // параметры создаваемого объекта
                messages.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage(ioPrms.Item4,
                                                                                 portId,
                                                                                 devId,
                                                                                 prms));
            }
        }

        /// <summary>
        /// Метод формирования сообщений на создание дочерних объектов лупа
        /// </summary>
        /// <param name="loop">Конфигурация лупа</param>
        /// <param name="panelId">Номер панели, которой принадлежит данный луп</param>
        /// <param name="messages">Перечень сообщений</param>
        private void expandLoop(Cfg.Loop loop, string panelId, List<Msg> messages)
        {
            // печатаем объекты устройств лупа
            for (int i = 1; i <= loop.DevCount; i++)
            {
                // Devices is read by position (i - 1), not by address, so it must hold at least
                // DevCount entries or this line throws.
                var dev = loop.Devices[i - 1];
                // пропускаем пустые адреса и отключенные устройства
                if (dev.DevType == DeviceTypes.FD71Empty || dev.IsOff)
                    continue;

                // формируем системные сведения об устройстве
                var loopId = string.Format("{0}.{1}", panelId, loop.Number);
                // The id has the shape panelId.loopNumber.deviceNumber, for example "root.1.2.17"
                // for device 17 on loop 2 of the first panel.
                var devId = string.Format("{0}.{1}", loopId, dev.Number);
                var devName = string.IsNullOrWhiteSpace(dev.Text)
                                ? string.Format("{0} #{1} {2}", dev.DevType, dev.Number, devId)
                                : string.Format("{0} {1}", dev.Text, devId);
                // параметры объекта
                var prms = new Dictionary<string, object>();
                prms.Add("objname", devName);
                prms.Add("name", devName);
                prms.Add("number", dev.Number);

                // для FD7120/7130/7150/7160/7201/7201S передаем параметр "маркер"
                if (MidedexUtils.IsSimpleDeviceType(dev.DevType))
                {
                    // Simple device types that are not in the switch below, FD7110 among them,
                    // keep this default marker.
                    var marker = "midedex_fd7110"; // значение по умолчанию
                    switch (dev.DevType)
                    {
                        case DeviceTypes.FD7120:
                            marker = "midedex_fd7120";
                            break;
                        case DeviceTypes.FD7130:
                            marker = "midedex_fd7130";
                            break;
                        case DeviceTypes.FD7150:
                            marker = "midedex_fd7150";
                            break;
                        case DeviceTypes.FD7160:
                            marker = "midedex_fd7160";
                            break;
                        case DeviceTypes.FD7201:
                            marker = "midedex_fd7201";
                            break;
                        case DeviceTypes.FD7201S:
                            marker = "midedex_fd7201s";
                            break;
                    }
                    prms.Add("_marker", marker);
                }
                // для формирования сообщения о создании дочернего объекта необходим
                // тип создаваемого объекта, его id, id устройства-родителя,
                // параметры создаваемого объекта
                messages.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage(MidedexUtils.GetIntellectTypeByMidedexType(dev.DevType),
                                                                                 devId,
                                                                                 loopId,
                                                                                 prms));

                // для сложных устройств выдаем объекты
                if (MidedexUtils.IsIODeviceType(dev.DevType))
                    expandIODevice(dev, devId, messages);
            }
        }

        /// <summary>
        /// Метод формирования сообщений на создание дочерних объектов панели
        /// </summary>
        /// <param name="cfg">Конфигурации панелей midedex</param>
        /// <param name="messages">Перечень сообщений</param>
        /// <param name="skipChildren">Флаг пропуска обновления детей</param>
        private void expandPanel(Cfg cfg, List<Msg> messages, bool skipChildren = false)
        {
            // системные проперти панели
            var prms = new Dictionary<string, object>();
            // Panels with a non-zero sub-address point to the panel with id "<CoreId>.1", which is
            // the master at sub-address 0. The master panel itself gets an empty master_id.
            prms.Add("master_id", cfg.SubAddress == 0 ? string.Empty : string.Format("{0}.{1}", CoreId, 1));
            // id панели вычисляется на основе номера родителя
            // и относительного номера панели,
            // который берется на основе ее физического номера,
            // так как нумерация панелей в пределах midedex отличается от
            // системной на 1, добавляем 1
            var panelId = string.Format("{0}.{1}", CoreId, cfg.SubAddress + 1);
            // наименование панели формируем на основе имени панели и id
            var panelName = string.Format("{0} {1}", string.IsNullOrEmpty(cfg.PanelName) ? "Midedex Fire Panel" : cfg.PanelName, panelId);
            // параметры объекта
            prms.Add("number", cfg.SubAddress);
            // can_type is 1 only for the master panel at sub-address 0 and 0 for every sub-panel.
            prms.Add("can_type", cfg.SubAddress == 0 ? 1 : 0);
            prms.Add("address", cfg.Address);
            prms.Add("name", panelName);
            prms.Add("objname", panelName);

            // для формирования сообщения о создании объекта панели необходим
            // тип создаваемого объекта, его id, id родителя,
            // параметры создаваемого объекта
            messages.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage("MIDEDEX_FP", panelId, CoreId, prms));

            // пропускаем обновление дочерних объектов, если необходимо
            if (skipChildren)
                return;

            /////// обработка лупов на панели  ///////
            ////////// выдаем объекты лупов //////////
            for (byte i = 1; i <= 2; i++)
            {
                // Both loops 1 and 2 are always created, even when the configuration has no
                // matching loop; only the devices depend on cfg.Loops.
                var loopId = string.Format("{0}.{1}", panelId, i);
                // в параметрах лупа передаем наименование и номер лупа
                var loopPrms = new Dictionary<string, object>();
                loopPrms.Add("objname", "Loop " + i + " " + loopId);
                loopPrms.Add("name", "Loop " + i + " " + loopId);
                loopPrms.Add("number", i);
                // для формирования сообщения о создании объекта лупа необходим
                // тип создаваемого объекта, его id, id родителя,
                // параметры создаваемого объекта
                messages.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage("MIDEDEX_LOOP", loopId, panelId, loopPrms));

                // обрабатываем дочерние устройства лупа
                Cfg.Loop l = cfg.Loops.FirstOrDefault(ll => ll.Number == i);
                // A loop that is missing from the configuration still gets a loop object, but no
                // device objects under it.
                if (l != null)
                    expandLoop(l, panelId, messages);
            }

            /////// обработка зон на панели  ///////
            ////////// выдаем объекты зон  //////////
            for (byte i = 1; i <= cfg.Zones.Count; i++)
            {
                // системные свойства зоны
                var zoneId = string.Format("{0}.{1}", panelId, i);
                // Zone numbers come from list position starting at 1, not from any number stored
                // in the zone data. The byte counter wraps at 255, so a list of 255 or more zones
                // makes this loop run forever.
                var zone = cfg.Zones[i - 1];
                var zoneName = string.IsNullOrWhiteSpace(zone.Text)
                                ? string.Format("Zone #{0} {1}", i, zoneId)
                                : string.Format("{0} {1}", zone.Text, zoneId);
                var zonePrms = new Dictionary<string, object>();
                zonePrms.Add("objname", zoneName);
                zonePrms.Add("name", zoneName);
                zonePrms.Add("number", i);
                // для формирования сообщения о создании объекта зоны необходим
                // тип создаваемого объекта, его id, id родителя,
                // параметры создаваемого объекта
                messages.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage("MIDEDEX_ZONE", zoneId, panelId, zonePrms));
            }
        }

        /// <summary>
        /// Метод опроса состояния контроллеров панели
        /// </summary>
        private void pollProc()
        {
            // _isAlive is a plain field written from other threads, and it is only checked once
            // per 500 ms cycle, so a stop request can take up to that long plus one Poll call to
            // take effect.
            while (_isAlive)
            {
                // на случай смены списка панелей в процессе работы 
                // и по первой инициализации пересоздаем итератор
                // The step is taken under the list's lock, so a panel added or removed meanwhile
                // does not change the list under MoveNext; the poll itself runs outside it.
                MidedexPanel panel = null;
                lock (_pollLocker)
                    if (!_curPollPanel.MoveNext() || _curPollPanel.Current == null)
                        _curPollPanel = _pollList.GetEnumerator();
                    else
                        panel = _curPollPanel.Current;
                if (panel != null)
                    panel.Poll(_connector, _masterAddress);

                // Only one panel is polled per 500 ms step, and one extra step is spent each time
                // the enumerator is rebuilt. With three panels a full round takes about 2 s.
                System.Threading.Thread.Sleep(500);
            }
        }
        #endregion

        #region Методы внутреннего взаимодействия
        /// <summary>
        /// Метод, добавляющий панель в список опроса
        /// </summary>
        /// <param name="panel">Панель</param>
        internal void AddToPoll(MidedexPanel panel)
        {
            //блокируем список панелей на чтение
            lock (_pollLocker)
            {
                // если список не содержит данную панель,
                // добавляет ее в список
                if (!_pollList.Contains(panel))
                {
                    // A new enumerator is made after each change; the poll thread takes it under
                    // the same lock on its next pass.
                    _pollList.Add(panel);
                    _curPollPanel = _pollList.GetEnumerator();
                }
            }
        }

        /// <summary>
        /// Метод, удаляющий панель из списка опроса
        /// </summary>
        /// <param name="panel">Панель</param>
        internal void RemoveFromPoll(MidedexPanel panel)
        {
            // блокируем список панелей на чтение
            lock (_pollLocker)
            {
                // если список содержит данную панель,
                // удаляет ее из списка
                if (_pollList.Contains(panel))
                {
                    // Replacing the enumerator keeps the poll thread from using an enumerator over
                    // a list that has changed, which would throw on MoveNext.
                    _pollList.Remove(panel);
                    _curPollPanel = _pollList.GetEnumerator();
                }
            }
        }

        /// <summary>
        /// Address 0 means no master is set; device, zone and root commands are ignored while the
        /// address is 0.
        /// </summary>
        internal void SetMasterAddress(ushort address)
        {
            _masterAddress = address;
        }

        internal ushort GetMasterAddress()
        {
            return _masterAddress;
        }
        #endregion

        #region методы-переопределители
        /// <summary>
        /// Метод, определяющий относится ли данная ошибка на текущий объект,
        /// для корневого объекта неактуальна
        /// </summary>
        /// <param name="fault">Данные об ошибке</param>
        /// <returns>Признак принадлежности ошибки на текущий объект</returns>
        protected override bool isMyFault(MidedexFault fault)
        {
            // для родительских объектов неактуально
            return false;
        }

        /// <summary>
        /// The master address is reset before the port opens, so commands are ignored until a new
        /// address is set with SetMasterAddress.
        /// </summary>
        protected override void onInit(Msg message)
        {
            // The base init makes the state list first: the connect thread's link event, which
            // may come as soon as Start, swaps the ARMED/LOST states in it.
            base.onInit(message);
            _masterAddress = 0;
            // Asks for the init check; the reply arrives in onMessage as "CHECK" or
            // "CHECK_PASSED".
            SendMessage("CHECK_INIT", "");

            // The handler is attached before Start, so a link-change event raised during Start is
            // not missed.
            _connector = new Connector();
            _connector.OnLinkChanged += onLinkChanged;
            // The port name is built from a byte parameter, for example port 3 gives "COM3".
            _connector.Start(string.Format("COM{0}", DrarerexParams.GetParamAsByte("port")), DrarerexParams.GetParamAsInt32("baudrate"));
        }

        /// <summary>
        /// Метод обработки изменения состояния связи
        /// </summary>
        /// <param name="sender">объект коннектора</param>
        /// <param name="e">Параметры события</param>
        private void onLinkChanged(object sender, LinkArgs e)
        {
            // переключаем состояние "ARMED/LOST"
            SwapStates(e.Link ? "ARMED" : "LOST", !e.Link ? "ARMED" : "LOST");

            // если идет опрос - завершаем его
            if (_pollThread != null && _pollThread.IsAlive)
            {
                // Waits up to 5 s for the poll loop to finish before aborting it; the flag is
                // cleared first, as beginSyncPanel does, so the loop ends at its next check.
                _isAlive = false;
                if (!_pollThread.Join(5000))
                    _pollThread.Abort();
                // The thread reference is cleared, so a new Thread object is created below; a
                // thread that has finished cannot be started again.
                _pollThread = null;
            }

            // устанавливаем флаг живости контроллера
            _isAlive = e.Link;

            // если контроллер подключен - начинаем опрашивать его
            if (_isAlive)
            {
                // A thread that has finished (for example one a sync stopped) cannot be started
                // again, so a new one is made for it too.
                if (_pollThread == null || !_pollThread.IsAlive)
                    _pollThread = new System.Threading.Thread(pollProc);
                // This starts a second poll loop when a configuration read is still running,
                // because onConfigEvent also starts one when the read finishes.
                _pollThread.Start();
            }
        }

        /// <summary>
        /// Restarts the connector with the new port and baud rate; the poll thread is not touched
        /// here.
        /// </summary>
        protected override void onSetParams(Msg message)
        {
            // DrarerexParams already holds the new values; the message holds the old ones.
            _connector.Start(string.Format("COM{0}", DrarerexParams.GetParamAsByte("port")), DrarerexParams.GetParamAsInt32("baudrate"));
        }

        /// <summary>
        /// Метод обработки сообщений об управляющих воздействиях от потомков
        /// </summary>
        /// <param name="action">Команда</param>
        private void onReactMessage(string action)
        {
            // если отсутствует связь с контроллером
            // или не задан адрес, ничего не делаем
            var masterAddress = GetMasterAddress();
            // IsConnected is nullable; both null (state not known) and false block commands.
            if (_connector.IsConnected == null ||
                _connector.IsConnected == false ||
                masterAddress == 0)
                return;

            // обработка сообщений
            switch (action)
            {
                // These commands go to every panel, each panel using the same master address.
                case "RESET_FIRES":
                case "OFF_BEEP_TONE":
                case "GO_TO_FIRE2":
                case "EXT_SWITCH_TO_F2":
                case "SET_DATETIME":
                    // команда для всех панелей
                    {
                        // проходим по всем панелям
                        FindAllChildren<MidedexPanel>(c => true, false)
                            // оправляем панелям сообщения об управляющих воздействиях
                            .ForEach(p => p.ProcessReactFromRoot(action, masterAddress));
                        break;
                    }
                // Only the first panel found in fire receives OFF_SIREN, even when several panels
                // are in fire.
                case "OFF_SIREN":
                    {
                        // ищем панель в режиме пожара
                        var curFire = FindFirstChild<MidedexPanel>(p => p.IsInFire(), false);
                        // если нашли, отправляем ей сообщение об управляющем воздействии
                        if (curFire != null)
                        {
                            // Nothing is sent when no panel is in fire.
                            curFire.ProcessReactFromRoot(action, masterAddress);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Метод начала чтения конфигурации панели midedex
        /// </summary>
        /// <param name="cfgType">Тип чтения данных</param>
        /// <param name="master">Адрес master-контроллера midedex</param>
        /// <param name="subAddress">Физический адрес панели midedex</param>
        private void beginSyncPanel(CfgReadTypes cfgType, ushort master, byte subAddress)
        {
            // если нет связи с контроллером, ничего не делаем
            if (!_connector.IsConnected.HasValue || !_connector.IsConnected.Value)
                return;

            // если нет активного объекта чтения данных, создаем его
            if (_cfgReader == null)
            {
                // The reader is created once and kept for later syncs, with a single handler
                // subscription.
                _cfgReader = new CfgReader(_connector);
                _cfgReader.OnConfigEvent += onConfigEvent;
            }
            // иначе проверяем, не идет ли уже синронизация дерева объектов
            else if (_treeSyncAlive)
            {
                // A second sync request made while a tree sync is still running is refused with a
                // system message.
                SendSysMessage(midedex_run.Properties.Resources.SyncInProcess);
                return;
            }

            // прекращаем опрос контроллеров панелей
            _isAlive = false;
            // This line assumes a poll thread exists. If no link has come up yet, _pollThread is
            // null and Join throws.
            if (!_pollThread.Join(5000))
                _pollThread.Abort();

            // выставляем признак прочтения данных
            _treeSyncAlive = true;
            // выполняем чтение данных
            _cfgReader.Start(cfgType, master, subAddress, 0);
        }

        /// <summary>
        /// Метод синхронизации панели с адресом subAddress
        /// </summary>
        /// <param name="subAddress">Физический адрес панели midedex.</param>
        internal void BeginSyncPanel(byte subAddress)
        {
            // Panel sync uses the stored master address, while the full and panels-only syncs take
            // the address from the message.
            beginSyncPanel(CfgReadTypes.Panel, GetMasterAddress(), subAddress);
        }

        /// <summary>
        /// Stops a configuration read in progress; it does nothing if no read has ever been
        /// started.
        /// </summary>
        internal void StopReading()
        {
            if (_cfgReader != null) _cfgReader.Stop();
        }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                // Sets the flag without raising OnInitsReceived; only CHECK_PASSED notifies
                // subscribers.
                case "CHECK":
                    IsInitsReceived = true;
                    break;
                case "STOP_SYNC":
                    // если есть объект чтения, посылаем ему команду на прерывание
                    if (_cfgReader != null)
                        _cfgReader.Stop();
                    break;
                // A full read always starts at sub-address 0.
                case "SYNC_CFG_FULL":
                    // полное чтение
                    beginSyncPanel(CfgReadTypes.Full, (ushort)message.GetParamAsInt32("address"), 0);
                    break;
                case "SYNC_ONLY_PANELS":
                    // только панели
                    beginSyncPanel(CfgReadTypes.Panels, (ushort)message.GetParamAsInt32("address"), 0);
                    break;

                // The event is raised on the thread that delivers the message.
                case "CHECK_PASSED":
                    IsInitsReceived = true;
                    if (OnInitsReceived != null)
                        OnInitsReceived.Invoke(this, new EventArgs());
                    break;

                // Any unknown action is treated as an operator command, and onReactMessage ignores
                // actions it does not recognise.
                default:
                    onReactMessage(message.Action);
                    break;
            }
        }

        /// <summary>
        /// Polling is stopped first, so the poll loop no longer uses the connector when it is
        /// stopped below.
        /// </summary>
        public override void Release()
        {
            // если идет опрос - завершаем его
            if (_pollThread != null && _pollThread.IsAlive)
            {
                _isAlive = false;
                // Shutdown waits up to 10 s, longer than the 5 s used for link changes.
                if (!_pollThread.Join(10000))
                    _pollThread.Abort();
                _pollThread = null;
            }

            // если объект связи с контроллерами был инициализирован
            // отключаемся и закрываем порт
            if (_connector != null)
            {
                // The connector is stopped before the handler is removed, so a link-change event
                // raised during Stop can still reach onLinkChanged.
                _connector.Stop();
                _connector.OnLinkChanged -= onLinkChanged;
                _connector = null;
            }
        }

        /// <summary>
        /// The root never queues reactions; commands go to the panels through ProcessReactFromRoot.
        /// </summary>
        internal override void AddReact(React react)
        {
        }
        #endregion
    }
}
