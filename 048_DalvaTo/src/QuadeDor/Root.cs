/*
 * Root of the object tree: it owns the native SDK's lifetime, loads the SPR configuration on init,
 * and turns network search results into create-object messages for controllers not yet in the
 * tree. A SEARCH message starts DeviceFinder; its OnSearchCompleted event lands in
 * onSearchCompleted, which builds one message per new device for the 26X, 28X and terminal
 * branches and records each new id in _acsReadAfterFindList. NeedReadCfgWhenConnected then answers
 * true once for each such id. Every incoming message is also forwarded to SprParser.OnDynamic
 * after Root's own handling.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using DalvaTo;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.veldedor_run;

namespace QuadeDor
{
    // Описание дерева объектов:
    // root            - veldedor_main
    // |--card gen     - veldedor_card_gen
    // |--x26          - veldedor_26x
    // |  |--input     - veldedor_26x_input 
    // |  |--output    - veldedor_26x_output
    // |  |--case      - veldedor_26x_case
    // |  |--door      - veldedor_26x_door
    // |  |--th door   - veldedor_26x_door_mcfg
    // |  |--reader    - veldedor_26x_reader
    // |  |--ILock grp - veldedor_26x_ilock_grp
    // |  |--Card   grp- veldedor_26x_card_grp
    // |--x28          - veldedor_28x
    // |  |--case      - veldedor_28x_case
    // |  |--output    - veldedor_28x_output
    // |  |--door      - veldedor_28x_door
    // |  |--reader    - veldedor_28x_reader
    // |--K1T605XF     - veldedor_k1t605xf
    //    | door       - veldedor_k1t605xf_door
    //    | door_mcfg  - veldedor_k1t605xf_door_mcfg
    //    | input      - veldedor_k1t605xf_input
    //    | output     - veldedor_k1t605xf_output
    //    | reader     - veldedor_k1t605xf_reader
    //    | card grp   - veldedor_k1t605xf_card_grp
    internal class Root : HikTreeBase
    {
        /// <summary>
        /// Ids of objects created from the latest successful search, each mapped to true; an entry
        /// is removed when it is queried, and the whole set is cleared when the next successful
        /// search result arrives.
        /// </summary>
        readonly ConcurrentDictionary<string, bool> _acsReadAfterFindList;

        /// <summary>
        /// Set in the constructor and read by Release and onInit; being static, it is shared by
        /// every Root instance.
        /// </summary>
        internal static bool SDKInited { get; private set; }

        public Root(string id, CreateChildDelegate creator)
            : base(id, creator)
        {
            // Any result other than -1 from NET_DVR_Init counts as success, and the receive
            // timeout is set only in that case.
            SDKInited = DalvaTo.DalvaTo.NET_DVR_Init() != -1;

            if (SDKInited)
                DalvaTo.DalvaTo.NET_DVR_SetRecvTimeOut(10000);

            _acsReadAfterFindList = new ConcurrentDictionary<string, bool>();
        }

        public override void Release()
        {
            // All KBase children are released before NET_DVR_Cleanup, so their Release runs while
            // the SDK is still initialised; cleanup is skipped if init failed.
            FindAllChildren<KBase>(c => true, false).ForEach(a => a.Release());

            if (SDKInited)
                DalvaTo.DalvaTo.NET_DVR_Cleanup();
        }

        /// <summary>
        /// Returns true at most once per id, because the id is removed as it is read. Ids not
        /// created by a search, or asked about a second time, give false, and an empty set returns
        /// early without a lookup.
        /// </summary>
        internal bool NeedReadCfgWhenConnected(string id)
        {
            if (_acsReadAfterFindList.Count == 0)
                return false;

            var res = false;
            if (_acsReadAfterFindList.ContainsKey(id))
                _acsReadAfterFindList.TryRemove(id, out res);
            return res;
        }

        protected override void onInit(Msg message)
        {
            // Reads the time zone, access level, account, department and holiday sections of the
            // SPR configuration from the init message.
            SprParser.Get().ParseSPRConfig(message, "time_zones", "access_levels",
                 "accounts", "departments", "holidays");

            // Подрубаем обработку сообщений
            DeviceFinder.Get().OnSearchCompleted += onSearchCompleted;

            if (SDKInited)
                SendSysMessage(string.Format(veldedor_run.Properties.Resources.RootSDKInitedFmt,
                    string.Join(".", BitConverter.GetBytes(DalvaTo.DalvaTo.NET_DVR_GetSDKBuildVersion()).Reverse())));
            else
                SendSysMessage(string.Format(veldedor_run.Properties.Resources.RootSDKNotInited, DalvaTo.DalvaTo.NET_DVR_GetLastError()));
        }

        /// <summary>
        /// For one device branch, selects the found devices of the wanted types whose IPv4 address
        /// is not the "ip" parameter of an existing T child, and appends a create message for each
        /// under a free id. notExistedDevicesCount grows by the number selected, before any ids are
        /// handed out.
        /// </summary>
        void appendSearchMessages<T>(string coreDevType, ReadOnlyCollection<SADP_DEVICE_INFO> devices, List<Msg> messages, ref int notExistedDevicesCount)
            where T : HikTreeBase
        {
            var existedObjects = FindAllChildren<T>(c => true, false);

            // Список контролеров, которые уже есть в количестве не одного 
            var existedControllerIPs = existedObjects.Select(c => c.DrarerexParams.GetParam("ip")).ToList();

            // Типы, которые мы знаем
            List<uint> deviceTypes;
            // Types are compared on their low 20 bits, so a dwDeviceType of 0x1D0002 matches
            // 0xD0002. The 26X and 28X branches use fixed lists; any other branch takes every
            // found type above 0xD0010 except the two values that are also in the 26X list, so no
            // device goes to both the 26X and the terminal branch.
            switch (coreDevType)
            {
                case "VELDEDOR_26X":
                    deviceTypes = new List<uint> { 0xD0001, 0xD0002, 0xD0004, 0xD004F, 0xD003D };
                    break;
                case "VELDEDOR_28X":
                    deviceTypes = new List<uint> { 0xD000E, 0xD000F, 0xD0010 };
                    break;
                default:
                    deviceTypes = devices.Where(d => (d.dwDeviceType & 0xFFFFF) > 0xD0010).Select(d => d.dwDeviceType & 0xFFFFF).Distinct().Where(d => d != 0xD004F && d != 0xD003D).ToList();
                    break;
            }

            // Контролеры, которых мы найдем, что бы создать новые
            var controllers = devices.Where(di => deviceTypes.Contains(di.dwDeviceType & 0xFFFFF) && !existedControllerIPs.Contains(Utils.ByteArrayToString(di.szIPv4Address))).ToList();
            notExistedDevicesCount += controllers.Count;

            // Список свободный id для новых объектов
            var freeIdsList = new Queue<string>();
            // Candidate ids are "{CoreId}.{i}" for i from 1 to 499, skipping those already used by
            // T children; with CoreId "1", the first new device gets "1.1" if no T child holds it.
            for (var i = 1; i < 500; i++)
            {
                var id = $"{CoreId}.{i}";
                if (!existedObjects.Any(c => c.CoreId == id))
                    freeIdsList.Enqueue(id);
            }

            foreach (var device in controllers)
            {
                // Once the ids run out, the remaining devices get no message, but they stay
                // counted in notExistedDevicesCount.
                if (freeIdsList.Count == 0)
                    return;

                var id = freeIdsList.Dequeue();
                // Marks the id so that NeedReadCfgWhenConnected answers true for it once.
                _acsReadAfterFindList.TryAdd(id, true);
                // The new object gets login "admin", an empty info text, and the serial, IPv4
                // address, port and MAC from the search record.
                messages.Add(CoreMessageHelper.GetCreateObjectMessage(
                    coreDevType,
                    id,
                    CoreId,
                    new Dictionary<string, object>
                    {
                        {"info_text", string.Empty},
                        {"info_serial", Utils.ByteArrayToString(device.szSerialNO)},
                        {"login", "admin"},
                        {"ip", Utils.ByteArrayToString(device.szIPv4Address)},
                        {"ip_port", device.dwPort},
                        {"mac", Utils.ByteArrayToString(device.szMAC)}
                    }));
            }
        }

        void onSearchCompleted(object sender, SearchCompletedArgs e)
        {
            // A SADP timeout is treated like success and its device list is processed; any other
            // error only produces a system message.
            if (e.ErrorCode != ErrorsEnum.SDK_SUCCESS && e.ErrorCode != ErrorsEnum.SADP_TIMEOUT)
            {
                SendSysMessage(string.Format(veldedor_run.Properties.Resources.RootSearchFailedFmt, e.ErrorCode));
                return;
            }

            // Clearing drops ids from the previous search that were never queried, so only this
            // search's new devices are marked.
            _acsReadAfterFindList.Clear();

            var messages = new List<Msg>();
            var notExistedDevicesCount = 0;

            // Панели безопасности
            appendSearchMessages<X26>(@"VELDEDOR_26X", e.Devices, messages, ref notExistedDevicesCount);
            appendSearchMessages<X28>(@"VELDEDOR_28X", e.Devices, messages, ref notExistedDevicesCount);

            appendSearchMessages<KTerminal>(@"VELDEDOR_TERMINAL", e.Devices, messages, ref notExistedDevicesCount);

            // Create messages are sent only after all three branches are processed. The summary
            // reports the total found, the count selected as new, and the total minus that count,
            // which also includes devices of unmatched types.
            messages.ForEach(m => TreeBase.SendMessage(m));
            SendSysMessage(string.Format(veldedor_run.Properties.Resources.RootSearchCompletedFmt, e.Devices.Count, notExistedDevicesCount, e.Devices.Count - notExistedDevicesCount));
        }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case @"PERSON_BIO":
                    User person;
                    // An unknown person_id changes nothing; for a known one, the three hik_ fields
                    // are overwritten with the message's values.
                    if (SprParser.Get().IntellectUsers.TryGetValue(message.GetParam("person_id"), out person))
                    {
                        person.ExtendedParams["hik_face"] = message.GetParam("hik_face");
                        person.ExtendedParams["hik_ext"] = message.GetParam("hik_ext");
                        person.ExtendedParams["hik_fingers"] = message.GetParam("hik_fingers");
                    }
                    break;
                case @"PERSONS_BIO_SENT":
                    SendSysMessage(veldedor_run.Properties.Resources.BioDataUpdated);
                    break;
                // Поиск ACS в сети
                case @"SEARCH":
                    string searchInfo;
                    // Only the start outcome is reported here; the found devices arrive later
                    // through OnSearchCompleted.
                    switch (DeviceFinder.Get().BeginFind(out searchInfo))
                    {
                        case BeginSearchResults.SearchBegun:
                            SendSysMessage(string.Format(veldedor_run.Properties.Resources.RootSearchResBegunFmt, searchInfo));
                            break;
                        case BeginSearchResults.InitFailed:
                            SendSysMessage(veldedor_run.Properties.Resources.RootSearchResSADPFailed);
                            break;
                        case BeginSearchResults.InProgress:
                            SendSysMessage(veldedor_run.Properties.Resources.RootSearchResInProgress);
                            break;
                    }
                    break;
                case @"GET_SDK_VERSION":
                    var msg = new Msg(CoreType, CoreId, "SDK_VERSION");
                    // Here the bytes are joined in BitConverter order, without reversing, into the
                    // sdk_build parameter of an SDK_VERSION reply.
                    msg.SetParam("sdk_build", string.Join(".", BitConverter.GetBytes(DalvaTo.DalvaTo.NET_DVR_GetSDKBuildVersion())));
                    SendMessage(msg);
                    break;
            }

            // Runs for every message, including those handled above and actions not handled at
            // all.
            SprParser.Get().OnDynamic(message, MessageSender);
        }
    }
}
