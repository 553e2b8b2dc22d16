// Stands in for the door terminals behind the native SDK: each terminal (address, port, login,
// password) keeps its doors, inputs, outputs, cards and PINs in memory; logins, configuration
// reads and writes, door commands and the card transfers of the SDK calls act on them, and its
// events reach the program through the message callback the program registered.
// Terminals are declared, and events raised, on a line console on 127.0.0.1, port
// HCNETSDK_CONSOLE_PORT (6048 unless set):
//   terminal IP PORT LOGIN PASSWORD [DOORS] [SERIAL] [bio] [inactive]   declare a terminal (doors 1..4, 2 readers
//                                                       each; bio: a face/fingerprint terminal that captures fingers and
//                                                       faces; inactive: not activated yet, no password, no login until
//                                                       the search library activates it)
//   event IP MAJOR MINOR [CARD] [READER] [DOOR]         an access event (MAJOR 5 = event, MINOR as the program's EventMinorEventEnum)
//   magnet IP DOOR STATE                                the door's magnetic contact (as the program's DoorLockStatus)
//   input IP N 0|1 [MINOR]                              input N's alarm line (1 = alarm); with MINOR also an alarm event (MAJOR 1) of it
//   finger IP QUALITY TEMPLATE                          a finger on the sensor: completes the capture the program started
//   face IP QUALITY TEMPLATE                            a face before the camera: the same for a face capture
//   icom IP TYPE [CARD]                                 an intercom event (TYPE as the program's SDKIComEventTypesEnum; CARD the
//                                                       unlock's source or the card of a card event)
//   icomalarm IP TYPE                                   an intercom alarm (TYPE as SDKIComAlarmTypesEnum)
//   cards IP                                            list the terminal's cards (number valid employee name pin)
//   doors IP                                            list the doors' states
// Each command is answered with one line ("ok ..." or "error ...").
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace DalvaTo
{
    internal sealed class Terminal
    {
        /// <summary>A face/fingerprint terminal: it captures fingers and faces on the program's request.</summary>
        internal bool Capture;
        /// <summary>The remote-config session of a capture waiting for a finger or face, 0 for none.</summary>
        internal int CaptureHandle;
        internal string Ip;
        internal ushort Port;
        internal string Login;
        internal string Password;
        internal string Serial;
        internal int Doors;
        /// <summary>What the network search tells of it: MAC, device type code, activated (a password set).</summary>
        internal string Mac;
        internal uint DeviceType = 0xD0001;
        internal bool Activated = true;
        internal readonly object Sync = new object();
        internal DoorStatus[] DoorStates = new DoorStatus[SDKConsts.MAX_DOOR_NUM_256];
        /// <summary>The doors' magnetic contacts (normal, alarm, short, broken).</summary>
        internal DoorLockStatus[] Magnets = new DoorLockStatus[SDKConsts.MAX_DOOR_NUM_256];
        internal ByteToArmDisarm[] Inputs = new ByteToArmDisarm[SDKConsts.MAX_ALARMHOST_ALARMIN_NUM];
        internal ByteToAlarmEnum[] Outputs = new ByteToAlarmEnum[SDKConsts.MAX_ALARMHOST_ALARMOUT_NUM];
        /// <summary>The inputs' alarm lines.</summary>
        internal ByteToAlarmEnum[] AlarmIns = new ByteToAlarmEnum[SDKConsts.MAX_ALARMHOST_ALARMIN_NUM];
        internal readonly Dictionary<string, NET_DVR_CARD_CFG_V50> Cards = new Dictionary<string, NET_DVR_CARD_CFG_V50>();
        internal readonly Dictionary<string, string> AuthPasswords = new Dictionary<string, string>();
        internal readonly List<string> Log = new List<string>();
        internal NET_DVR_TIME Time = new NET_DVR_TIME(DateTime.Now);
        /// <summary>Configuration blocks written (door, reader, input, output, group... configs), by read command and channel.</summary>
        internal readonly Dictionary<Tuple<uint, int>, byte[]> Configs = new Dictionary<Tuple<uint, int>, byte[]>();
        /// <summary>ISAPI terminals: persons by employee number (their UserInfo JSON), cards (number -> employee), faces by employee.</summary>
        internal readonly Dictionary<string, string> IsapiUsers = new Dictionary<string, string>();
        internal readonly Dictionary<string, string> IsapiCards = new Dictionary<string, string>();
    }

    internal static class Terminals
    {
        internal const uint SdkVersion = 0x00060001;
        internal const uint SdkBuildVersion = 0x06010203;
        const int LoginRoundTrip = 300;

        static readonly ConcurrentDictionary<string, Terminal> s_terminals = new ConcurrentDictionary<string, Terminal>();
        static readonly ConcurrentDictionary<int, Terminal> s_sessions = new ConcurrentDictionary<int, Terminal>();
        static readonly ConcurrentDictionary<int, int> s_alarmChannels = new ConcurrentDictionary<int, int>();
        static readonly ConcurrentDictionary<int, RemoteConfig> s_remote = new ConcurrentDictionary<int, RemoteConfig>();
        static int s_nextHandle;
        static Thread s_console;

        [ThreadStatic] static ErrorsEnum t_lastError;

        internal static DalvaTo.MSGCallBack_V31 MessageCallback;
        internal static ErrorsEnum LastError { get { return t_lastError; } }

        sealed class RemoteConfig
        {
            internal Terminal Terminal;
            internal uint Command;
            internal DalvaTo.fRemoteConfigCallback Callback;
            internal IntPtr UserData;
            internal string Url;
            internal byte Finger;
        }

        internal static int Fail(ErrorsEnum error)
        {
            t_lastError = error;
            return 0;
        }

        static int ok()
        {
            t_lastError = ErrorsEnum.NET_DVR_NOERROR;
            return 1;
        }

        internal static Terminal Add(string ip, ushort port, string login, string password, int doors, string serial)
        {
            var terminal = new Terminal { Ip = ip, Port = port, Login = login, Password = password, Doors = Math.Max(1, Math.Min(4, doors)), Serial = serial,
                Mac = string.Format("44:19:b6:00:{0:x2}:{1:x2}", port >> 8, port & 0xFF) };
            for (int i = 0; i < terminal.DoorStates.Length; i++)
                terminal.DoorStates[i] = DoorStatus.NORMAL;
            s_terminals[ip] = terminal;
            return terminal;
        }

        internal static ICollection<Terminal> All { get { return s_terminals.Values; } }

        /// <summary>A terminal given a new address (by the network search library).</summary>
        internal static void Move(Terminal terminal, string ip, ushort port)
        {
            s_terminals.TryRemove(terminal.Ip, out _);
            terminal.Ip = ip;
            terminal.Port = port;
            s_terminals[ip] = terminal;
        }

        internal static Terminal Find(string ip)
        {
            s_terminals.TryGetValue(ip, out var terminal);
            return terminal;
        }

        internal static int Init()
        {
            lock (s_terminals)
            {
                if (s_console == null)
                {
                    var port = Environment.GetEnvironmentVariable("HCNETSDK_CONSOLE_PORT");
                    if (port != "0")
                    {
                        s_console = new Thread(() => console(string.IsNullOrEmpty(port) ? 6048 : int.Parse(port))) { IsBackground = true };
                        s_console.Start();
                    }
                }
            }
            return ok();
        }

        static Terminal session(int userId)
        {
            s_sessions.TryGetValue(userId, out var terminal);
            if (terminal == null)
                t_lastError = ErrorsEnum.NET_DVR_USER_NOT_SUCC_LOGIN;
            return terminal;
        }

        static string str(byte[] bytes)
        {
            if (bytes == null) return string.Empty;
            int len = Array.IndexOf(bytes, (byte)0);
            return Encoding.UTF8.GetString(bytes, 0, len < 0 ? bytes.Length : len);
        }

        static byte[] bytes(string text, int size)
        {
            var result = new byte[size];
            var b = Encoding.UTF8.GetBytes(text ?? string.Empty);
            Array.Copy(b, result, Math.Min(b.Length, size));
            return result;
        }

        internal static int Login(ref NET_DVR_USER_LOGIN_INFO info, ref NET_DVR_DEVICEINFO_V40 device)
        {
            // The login is a blocking exchange with the terminal over the network; it answers after
            // a round trip, not at once.
            Thread.Sleep(LoginRoundTrip);
            var terminal = Find(str(info.sDeviceAddress));
            if (terminal == null || terminal.Port != info.wPort)
                return Fail(ErrorsEnum.NET_DVR_NETWORK_RECV_TIMEOUT) - 1;
            if (!terminal.Activated)
                return Fail(ErrorsEnum.NET_DVR_USER_NOT_SUCC_LOGIN) - 1;
            if (terminal.Login != str(info.sUserName))
                return Fail(ErrorsEnum.NET_DVR_USERNOTEXIST) - 1;
            if (terminal.Password != str(info.sPassword))
                return Fail(ErrorsEnum.NET_DVR_PASSWORD_ERROR) - 1;
            int id = Interlocked.Increment(ref s_nextHandle);
            s_sessions[id] = terminal;
            device.struDeviceV30.sSerialNumber = bytes(terminal.Serial, 48);
            device.struDeviceV30.byAlarmInPortNum = (byte)terminal.Doors;
            device.struDeviceV30.byAlarmOutPortNum = (byte)terminal.Doors;
            ok();
            return id;
        }

        internal static int SetupAlarm(int userId)
        {
            if (session(userId) == null) return -1;
            int handle = Interlocked.Increment(ref s_nextHandle);
            s_alarmChannels[handle] = userId;
            ok();
            return handle;
        }

        internal static int CloseAlarm(int handle)
        {
            return s_alarmChannels.TryRemove(handle, out _) ? ok() : Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA);
        }

        internal static int GetAbility(int userId, uint abilityType, IntPtr outBuffer, uint outLength)
        {
            var terminal = session(userId);
            if (terminal == null) return 0;
            string xml = abilityType == 0x801
                ? $"<AcsAbility version='2.0'><doorNo min='1' max='{terminal.Doors}'/><cardReaderNo min='1' max='{terminal.Doors * 2}'/>" +
                  "<Group><groupName min='1' max='32'/></Group><caseSensorNo max='1'/>" +
                  "<CardRightPlan><WeekPlan><enable/></WeekPlan><PlanTemplate><enable/></PlanTemplate></CardRightPlan>" +
                  "<Card><name max='32'/></Card>" +
                  (terminal.Capture ? "<CaptureFingerPrint><fingerNo min='1' max='10'/></CaptureFingerPrint><CaptureFace><captureProgress/></CaptureFace>" : "") +
                  "<AcsWorkStatus><cardReaderVerifyMode opt='card,cardOrFp,cardAndPw'/></AcsWorkStatus></AcsAbility>"
                : $"<BasicCapability><HardwareCapability><AlarmInPortNum>{terminal.Doors}</AlarmInPortNum><AlarmOutPortNum>{terminal.Doors}</AlarmOutPortNum></HardwareCapability></BasicCapability>";
            var data = Encoding.ASCII.GetBytes(xml + "\0");
            if (data.Length > outLength) return Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA);
            Marshal.Copy(data, 0, outBuffer, data.Length);
            return ok();
        }

        internal static bool GetConfig(int userId, uint command, int channel, IntPtr outBuffer, uint outSize, ref uint returned)
        {
            var terminal = session(userId);
            if (terminal == null) return false;
            lock (terminal.Sync)
            {
                if (command == SDKConsts.NET_DVR_GET_DEVICECFG_V50)
                {
                    MarshalUtils.GetSizedStruct(out NET_DVR_DEVICECFG_V50 cfg);
                    cfg.sSerialNumber = bytes(terminal.Serial, 48);
                    cfg.dwSoftwareVersion = 0x01020003;
                    cfg.dwSoftwareBuildDate = 0x00140101;
                    cfg.dwHardwareVersion = 0x00010000;
                    cfg.wDevType = 0x0D01;
                    cfg.byDevTypeName = bytes("DS-K26X", 64);
                    return put(cfg, outBuffer, outSize, ref returned);
                }
                if (command == SDKConsts.NET_DVR_GET_ACS_WORK_STATUS_V50)
                {
                    MarshalUtils.GetSizedStruct(out NET_DVR_ACS_WORK_STATUS_V50 status);
                    status.byDoorLockStatus = new DoorLockStatus[SDKConsts.MAX_DOOR_NUM_256];
                    status.byDoorStatus = (DoorStatus[])terminal.DoorStates.Clone();
                    status.byMagneticStatus = (DoorLockStatus[])terminal.Magnets.Clone();
                    status.byCaseStatus = new ByteToBoolEnum[SDKConsts.MAX_CASE_SENSOR_NUM];
                    status.byCardReaderOnlineStatus = Enumerable.Repeat(ByteToOnlineEnum.ONLINE, SDKConsts.MAX_CARD_READER_NUM_512).ToArray();
                    status.byCardReaderAntiDismantleStatus = new ByteToOpenCloseEnum[SDKConsts.MAX_CARD_READER_NUM_512];
                    status.byCardReaderVerifyMode = Enumerable.Repeat(VerifyMethods.CARD, SDKConsts.MAX_CARD_READER_NUM_512).ToArray();
                    status.bySetupAlarmStatus = (ByteToArmDisarm[])terminal.Inputs.Clone();
                    status.byAlarmInStatus = (ByteToAlarmEnum[])terminal.AlarmIns.Clone();
                    status.byAlarmOutStatus = (ByteToAlarmEnum[])terminal.Outputs.Clone();
                    status.byPowerSupplyStatus = PowerSupplyStatus.ALTERNATING_CURRENT_SUPPLY;
                    status.dwCardNum = (uint)terminal.Cards.Count;
                    status.wBatteryVoltage = 12;
                    status.byRes2 = new byte[122];
                    return put(status, outBuffer, outSize, ref returned);
                }
                if (command == SDKConsts.NET_DVR_GET_TIMECFG)
                    return put(terminal.Time, outBuffer, outSize, ref returned);
                if (s_configReads.Contains(command))
                {
                    // a block never written reads as the factory's: all zero but its size
                    terminal.Configs.TryGetValue(Tuple.Create(command, channel), out var block);
                    var data = new byte[outSize];
                    if (block != null) Array.Copy(block, data, Math.Min(block.Length, data.Length));
                    else BitConverter.GetBytes(outSize).CopyTo(data, 0);
                    Marshal.Copy(data, 0, outBuffer, data.Length);
                    returned = outSize;
                    ok();
                    return true;
                }
            }
            Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA);
            return false;
        }

        /// <summary>The configuration blocks a terminal keeps: write command -> read command.</summary>
        static readonly Dictionary<uint, uint> s_configWrites = new Dictionary<uint, uint>
        {
            { SDKConsts.NET_DVR_SET_DOOR_CFG, SDKConsts.NET_DVR_GET_DOOR_CFG },
            { SDKConsts.NET_DVR_SET_CARD_READER_CFG_V50, SDKConsts.NET_DVR_GET_CARD_READER_CFG_V50 },
            { SDKConsts.NET_DVR_SET_CARD_READER_ANTI_SNEAK_CFG, SDKConsts.NET_DVR_GET_CARD_READER_ANTI_SNEAK_CFG },
            { SDKConsts.NET_DVR_SET_VERIFY_WEEK_PLAN, SDKConsts.NET_DVR_GET_VERIFY_WEEK_PLAN },
            { SDKConsts.NET_DVR_SET_ALARMIN_PARAM_V50, SDKConsts.NET_DVR_GET_ALARMIN_PARAM_V50 },
            { SDKConsts.NET_DVR_SET_ALARMOUT_PARAM, SDKConsts.NET_DVR_GET_ALARMOUT_PARAM },
            { SDKConsts.NET_DVR_SET_MULTI_DOOR_INTERLOCK_CFG, SDKConsts.NET_DVR_GET_MULTI_DOOR_INTERLOCK_CFG },
            { SDKConsts.NET_DVR_SET_GROUP_CFG, SDKConsts.NET_DVR_GET_GROUP_CFG },
            { SDKConsts.NET_DVR_SET_MULTI_CARD_CFG, SDKConsts.NET_DVR_GET_MULTI_CARD_CFG },
            { SDKConsts.NET_DVR_SET_SNEAK_CFG, SDKConsts.NET_DVR_GET_SNEAK_CFG },
            { SDKConsts.NET_DVR_SET_ANTI_SNEAK_HOST_CFG, SDKConsts.NET_DVR_GET_ANTI_SNEAK_HOST_CFG },
            { SDKConsts.NET_DVR_SET_READER_ANTI_SNEAK_HOST_CFG, SDKConsts.NET_DVR_GET_READER_ANTI_SNEAK_HOST_CFG },
        };
        static readonly HashSet<uint> s_configReads = new HashSet<uint>(s_configWrites.Values);

        static bool put<T>(T value, IntPtr buffer, uint size, ref uint returned) where T : struct
        {
            if (Marshal.SizeOf(typeof(T)) > size)
            {
                Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA);
                return false;
            }
            Marshal.StructureToPtr(value, buffer, false);
            returned = (uint)Marshal.SizeOf(typeof(T));
            ok();
            return true;
        }

        internal static bool SetConfig(int userId, uint command, int channel, IntPtr inBuffer, uint inSize)
        {
            var terminal = session(userId);
            if (terminal == null) return false;
            lock (terminal.Sync)
            {
                terminal.Log.Add($"config {command} {channel}");
                if (command == SDKConsts.NET_DVR_SET_TIMECFG)
                    terminal.Time = MarshalUtils.GetStructure<NET_DVR_TIME>(inBuffer);
                else if (s_configWrites.TryGetValue(command, out var read))
                {
                    var block = new byte[inSize];
                    Marshal.Copy(inBuffer, block, 0, block.Length);
                    terminal.Configs[Tuple.Create(read, channel)] = block;
                }
            }
            ok();
            return true;
        }

        internal static int SetDeviceConfig(int userId, uint command, IntPtr condition, IntPtr config)
        {
            var terminal = session(userId);
            if (terminal == null) return 0;
            lock (terminal.Sync)
                terminal.Log.Add($"config {command}");
            return ok();
        }

        internal static int ControlGateway(int userId, SDKGatewayNumberEnum gateway, SDKGatewayCtrlCmdEnum command)
        {
            var terminal = session(userId);
            if (terminal == null) return 0;
            int door = (int)gateway;
            if (door < 1 || door > terminal.Doors) return Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA);
            lock (terminal.Sync)
            {
                terminal.Log.Add($"gateway {door} {command}");
                switch (command)
                {
                    case SDKGatewayCtrlCmdEnum.REMAIN_OPEN: terminal.DoorStates[door - 1] = DoorStatus.NORMALLY_OPEN; break;
                    case SDKGatewayCtrlCmdEnum.REMAIN_CLOSE: terminal.DoorStates[door - 1] = DoorStatus.NORMALLY_CLOSED; break;
                    default: terminal.DoorStates[door - 1] = DoorStatus.NORMAL; break;
                }
            }
            return ok();
        }

        internal static int RemoteControl(int userId, uint command, IntPtr inBuffer, uint inSize)
        {
            var terminal = session(userId);
            if (terminal == null) return 0;
            lock (terminal.Sync)
            {
                terminal.Log.Add($"control {command}");
                if (command == SDKConsts.NET_DVR_CLEAR_ACS_PARAM)
                {
                    var clear = MarshalUtils.GetStructure<NET_DVR_ACS_PARAM_TYPE>(inBuffer);
                    if ((clear.dwParamType & AcsParamsFlags.CARD) != 0)
                    {
                        terminal.Cards.Clear();
                        terminal.IsapiCards.Clear();
                        terminal.IsapiUsers.Clear();
                    }
                    if ((clear.dwParamType & AcsParamsFlags.CARD_PASSWD_CFG) != 0) terminal.AuthPasswords.Clear();
                }
                else if (command == SDKConsts.NET_DVR_REMOTECONTROL_GATEWAY)
                {
                    // an intercom door station opens its lock and records the unlock with its source
                    var control = MarshalUtils.GetStructure<NET_DVR_CONTROL_GATEWAY>(inBuffer);
                    int door = (int)control.dwGatewayIndex;
                    if (door < 1 || door > terminal.Doors) return Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA);
                    terminal.Log.Add($"gateway {door} {control.byCommand} {str(control.byControlSrc)}");
                    if (control.byCommand == ByteToOpenCloseEnum.OPEN)
                    {
                        var source = str(control.byControlSrc);
                        ThreadPool.QueueUserWorkItem(_ => RaiseIntercomEvent(terminal, SDKIComEventTypesEnum.ICOM_UNLOCK, source));
                    }
                }
            }
            return ok();
        }

        internal static int SetOutput(int userId, int output, OutputControlState state)
        {
            var terminal = session(userId);
            if (terminal == null) return 0;
            // as many outputs as doors (the abilities' AlarmOutPortNum)
            if (output < 0 || output >= terminal.Doors) return Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA);
            lock (terminal.Sync)
                terminal.Outputs[output] = state == OutputControlState.ON ? ByteToAlarmEnum.ALARM : ByteToAlarmEnum.NO_ALARM;
            return ok();
        }

        internal static int ArmInputs(int userId, ref NET_DVR_ALARMIN_SETUP setup, bool arm)
        {
            var terminal = session(userId);
            if (terminal == null) return 0;
            // as many inputs as doors (the abilities' AlarmInPortNum)
            if (setup.byAssiciateAlarmIn.Skip(terminal.Doors).Any(i => i == ByteToBoolEnum.YES)) return Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA);
            lock (terminal.Sync)
                for (int i = 0; i < setup.byAssiciateAlarmIn.Length; i++)
                    if (setup.byAssiciateAlarmIn[i] == ByteToBoolEnum.YES)
                        terminal.Inputs[i] = arm ? ByteToArmDisarm.ARMED : ByteToArmDisarm.DISARMED;
            return ok();
        }

        internal static bool Isapi(int userId, ref NET_DVR_XML_CONFIG_INPUT input, ref NET_DVR_XML_CONFIG_OUTPUT output)
        {
            var terminal = session(userId);
            if (terminal == null) return false;
            var url = Marshal.PtrToStringAnsi(input.lpRequestUrl, (int)input.dwRequestUrlLen);
            var body = input.lpInBuffer == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAnsi(input.lpInBuffer, (int)input.dwInBufferSize);
            string answer;
            lock (terminal.Sync)
                answer = isapi(terminal, url, body);
            if (answer == null) return Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA) != 0;
            var reply = Encoding.ASCII.GetBytes(answer + "\0");
            if (reply.Length > output.dwOutBufferSize) return Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA) != 0;
            Marshal.Copy(reply, 0, output.lpOutBuffer, reply.Length);
            output.dwReturnedXMLSize = (uint)reply.Length - 1;
            return ok() != 0;
        }

        /// <summary>
        /// One JSON request of an ISAPI terminal on its persons, cards and faces; the answer
        /// (a ResponseStatus), or null for a request the terminal does not serve.
        /// </summary>
        static string isapi(Terminal terminal, string url, string body)
        {
            var path = url.Split('?')[0];
            var json = string.IsNullOrWhiteSpace(body) ? new Newtonsoft.Json.Linq.JObject() : Newtonsoft.Json.Linq.JObject.Parse(body);
            terminal.Log.Add("isapi " + path);
            string error = null;
            switch (path)
            {
                case "POST /ISAPI/AccessControl/UserInfo/Record":
                case "PUT /ISAPI/AccessControl/UserInfo/Modify":
                    var employee = (string)json["UserInfo"]["employeeNo"];
                    bool known = terminal.IsapiUsers.ContainsKey(employee);
                    if (known == path.StartsWith("POST")) error = known ? "employeeNoAlreadyExist" : "employeeNoNotExist";
                    else terminal.IsapiUsers[employee] = json["UserInfo"].ToString();
                    break;
                case "PUT /ISAPI/AccessControl/UserInfo/Delete":
                    foreach (var e in json["UserInfoDelCond"]?["EmployeeNoList"] ?? new Newtonsoft.Json.Linq.JArray())
                    {
                        var number = (string)e["employeeNo"];
                        terminal.IsapiUsers.Remove(number);
                        foreach (var card in terminal.IsapiCards.Where(c => c.Value == number).ToList())
                            terminal.IsapiCards.Remove(card.Key);
                    }
                    break;
                case "POST /ISAPI/AccessControl/CardInfo/Record":
                    var cardNo = (string)json["CardInfo"]["cardNo"];
                    var owner = (string)json["CardInfo"]["employeeNo"];
                    if (!terminal.IsapiUsers.ContainsKey(owner)) error = "employeeNoNotExist";
                    else if (terminal.IsapiCards.ContainsKey(cardNo)) error = "cardNoAlreadyExist";
                    else terminal.IsapiCards[cardNo] = owner;
                    break;
                case "PUT /ISAPI/AccessControl/CardInfo/Delete":
                    foreach (var c in json["CardInfoDelCond"]?["CardNoList"] ?? new Newtonsoft.Json.Linq.JArray())
                        terminal.IsapiCards.Remove((string)c["cardNo"]);
                    break;
                case "POST /ISAPI/Intelligent/FDLib/FaceDataRecord":
                case "PUT /ISAPI/Intelligent/FDLib/FDModify":
                case "PUT /ISAPI/Intelligent/FDLib/FDSearch/Delete":
                    break;
                default:
                    return null;
            }
            var status = new Newtonsoft.Json.Linq.JObject { ["requestURL"] = path.Substring(path.IndexOf(' ') + 1) };
            if (error == null)
            {
                status["statusCode"] = 1;
                status["statusString"] = "OK";
                status["subStatusCode"] = "ok";
            }
            else
            {
                status["statusCode"] = 6;
                status["statusString"] = "Invalid Content";
                status["subStatusCode"] = error;
            }
            return status.ToString(Newtonsoft.Json.Formatting.None);
        }

        static void data(RemoteConfig rc, string answer)
        {
            if (answer == null)
            {
                status(rc, CallbackStatus.FAILED);
                return;
            }
            var bytes = Encoding.UTF8.GetBytes(answer);
            var ptr = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, ptr, bytes.Length);
            rc.Callback(NetSDKCallbackTypesEnum.DATA, ptr, (uint)bytes.Length, rc.UserData);
            Marshal.FreeHGlobal(ptr);
        }

        internal static int StartRemoteConfig(int userId, uint command, IntPtr inBuffer, uint inLength, DalvaTo.fRemoteConfigCallback callback, IntPtr userData)
        {
            var terminal = session(userId);
            if (terminal == null) return -1;
            bool capture = command == SDKConsts.NET_DVR_CAPTURE_FINGERPRINT_INFO || command == SDKConsts.NET_DVR_CAPTURE_FACE_INFO;
            if (capture && !terminal.Capture) return Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA) - 1;
            int handle = Interlocked.Increment(ref s_nextHandle);
            s_remote[handle] = new RemoteConfig { Terminal = terminal, Command = command, Callback = callback, UserData = userData,
                Url = command == SDKConsts.NET_DVR_JSON_CONFIG ? Marshal.PtrToStringAnsi(inBuffer, (int)inLength) : null,
                Finger = command == SDKConsts.NET_DVR_CAPTURE_FINGERPRINT_INFO ? MarshalUtils.GetStructure<NET_DVR_CAPTURE_FINGERPRINT_COND>(inBuffer).byFingerNo : (byte)0 };
            if (capture)
                lock (terminal.Sync)
                {
                    terminal.CaptureHandle = handle;
                    terminal.Log.Add(command == SDKConsts.NET_DVR_CAPTURE_FACE_INFO ? "capture face" : $"capture finger {s_remote[handle].Finger}");
                }
            ok();
            if (command == SDKConsts.NET_DVR_GET_CARD_CFG_V50)
                ThreadPool.QueueUserWorkItem(_ => sendCards(handle));
            return handle;
        }

        static void sendCards(int handle)
        {
            if (!s_remote.TryGetValue(handle, out var rc)) return;
            List<NET_DVR_CARD_CFG_V50> cards;
            lock (rc.Terminal.Sync)
                cards = rc.Terminal.Cards.Values.ToList();
            foreach (var card in cards)
            {
                var c = card;
                var ptr = MarshalUtils.GetStructurePtr(ref c);
                rc.Callback(NetSDKCallbackTypesEnum.DATA, ptr, (uint)Marshal.SizeOf(typeof(NET_DVR_CARD_CFG_V50)), rc.UserData);
                Marshal.FreeHGlobal(ptr);
            }
            status(rc, CallbackStatus.SUCCESS);
        }

        static void status(RemoteConfig rc, CallbackStatus status)
        {
            var ptr = Marshal.AllocHGlobal(4);
            Marshal.WriteInt32(ptr, (int)status);
            rc.Callback(NetSDKCallbackTypesEnum.STATUS, ptr, 4, rc.UserData);
            Marshal.FreeHGlobal(ptr);
        }

        internal static int SendRemoteConfig(int handle, LongCfgSendDataTypesEnum type, IntPtr buffer, uint size)
        {
            if (!s_remote.TryGetValue(handle, out var rc)) return Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA);
            var terminal = rc.Terminal;
            lock (terminal.Sync)
            {
                if (rc.Command == SDKConsts.NET_DVR_SET_CARD_CFG_V50)
                {
                    var card = MarshalUtils.GetStructure<NET_DVR_CARD_CFG_V50>(buffer);
                    var number = str(card.byCardNo);
                    if (card.byCardValid == ByteToBoolEnum.NO)
                        terminal.Cards.Remove(number);
                    else
                        terminal.Cards[number] = card;
                    terminal.Log.Add($"card {number} {card.byCardValid}");
                }
                else if (rc.Command == SDKConsts.NET_DVR_SET_CARD_PASSWD_CFG)
                {
                    var pass = MarshalUtils.GetStructure<NET_DVR_CARD_PASSWD_CFG>(buffer);
                    if (pass.byCardValid == ByteToBoolEnum.NO)
                        terminal.AuthPasswords.Remove(str(pass.byCardNo));
                    else
                        terminal.AuthPasswords[str(pass.byCardNo)] = str(pass.byCardPassword);
                }
                else if (rc.Command == SDKConsts.NET_DVR_JSON_CONFIG)
                {
                    var bytes = new byte[size];
                    Marshal.Copy(buffer, bytes, 0, bytes.Length);
                    var answer = isapi(terminal, rc.Url, Encoding.UTF8.GetString(bytes));
                    ThreadPool.QueueUserWorkItem(_ => data(rc, answer));
                    return ok();
                }
                else
                    terminal.Log.Add($"remote {rc.Command}");
            }
            ThreadPool.QueueUserWorkItem(_ => status(rc, CallbackStatus.SUCCESS));
            return ok();
        }

        internal static int StopRemoteConfig(int handle)
        {
            return s_remote.TryRemove(handle, out _) ? ok() : Fail(ErrorsEnum.NET_DVR_NETWORK_ERRORDATA);
        }

        /// <summary>
        /// A finger on the sensor (face false) or a face before the camera: the capture waiting on
        /// the terminal gets its template (the given text's bytes) and quality, then ends.
        /// </summary>
        internal static bool Present(Terminal terminal, bool face, byte quality, string template)
        {
            RemoteConfig rc;
            lock (terminal.Sync)
            {
                if (!s_remote.TryGetValue(terminal.CaptureHandle, out rc) ||
                    rc.Command != (face ? SDKConsts.NET_DVR_CAPTURE_FACE_INFO : SDKConsts.NET_DVR_CAPTURE_FINGERPRINT_INFO))
                    return false;
                terminal.CaptureHandle = 0;
                terminal.Log.Add((face ? "face " : "finger ") + quality);
            }
            var data = Encoding.UTF8.GetBytes(template);
            IntPtr ptr, buffer = IntPtr.Zero;
            if (face)
            {
                MarshalUtils.GetSizedStruct(out NET_DVR_CAPTURE_FACE_CFG cfg);
                buffer = Marshal.AllocHGlobal(data.Length);
                Marshal.Copy(data, 0, buffer, data.Length);
                cfg.dwFaceTemplate1Size = (uint)data.Length;
                cfg.pFaceTemplate1Buffer = buffer;
                cfg.byFaceQuality1 = quality;
                cfg.byCaptureProgress = 100;
                cfg.byRes = new byte[125];
                ptr = MarshalUtils.GetStructurePtr(ref cfg);
            }
            else
            {
                MarshalUtils.GetSizedStruct(out NET_DVR_CAPTURE_FINGERPRINT_CFG cfg);
                cfg.byFingerData = new byte[768];
                Array.Copy(data, cfg.byFingerData, Math.Min(data.Length, 768));
                cfg.dwFingerPrintDataSize = (uint)Math.Min(data.Length, 768);
                cfg.byFingerNo = rc.Finger;
                cfg.byFingerPrintQuality = quality;
                cfg.byRes = new byte[62];
                ptr = MarshalUtils.GetStructurePtr(ref cfg);
            }
            rc.Callback(NetSDKCallbackTypesEnum.DATA, ptr, (uint)(face ? Marshal.SizeOf(typeof(NET_DVR_CAPTURE_FACE_CFG)) : Marshal.SizeOf(typeof(NET_DVR_CAPTURE_FINGERPRINT_CFG))), rc.UserData);
            Marshal.FreeHGlobal(ptr);
            if (buffer != IntPtr.Zero) Marshal.FreeHGlobal(buffer);
            status(rc, CallbackStatus.SUCCESS);
            return true;
        }

        /// <summary>Sends one alarm of the terminal to every session armed on it.</summary>
        static bool raise<T>(Terminal terminal, SDKAlarmsEnum command, T info) where T : struct
        {
            var callback = MessageCallback;
            if (callback == null) return false;
            bool sent = false;
            foreach (var channel in s_alarmChannels.ToArray())
            {
                if (!s_sessions.TryGetValue(channel.Value, out var t) || t != terminal) continue;
                var alarmer = new NET_DVR_ALARMER
                {
                    byUserIDValid = ByteToBoolEnum.YES, lUserID = channel.Value,
                    sSerialNumber = bytes(terminal.Serial, 48), sDeviceName = new byte[32], byMacAddr = new byte[6],
                    sDeviceIP = bytes(terminal.Ip, 128), sSocketIP = bytes(terminal.Ip, 128), byRes2 = new byte[11]
                };
                var alarmerPtr = MarshalUtils.GetStructurePtr(ref alarmer);
                var infoPtr = MarshalUtils.GetStructurePtr(ref info);
                callback(command, alarmerPtr, infoPtr, (uint)Marshal.SizeOf(typeof(T)), IntPtr.Zero);
                Marshal.FreeHGlobal(alarmerPtr);
                Marshal.FreeHGlobal(infoPtr);
                sent = true;
            }
            return sent;
        }

        /// <summary>An intercom event: an unlock with its source (control source), or a card event with its card.</summary>
        internal static bool RaiseIntercomEvent(Terminal terminal, SDKIComEventTypesEnum type, string card)
        {
            var info = new byte[256];
            if (type == SDKIComEventTypesEnum.ICOM_UNLOCK) bytes(card, 32).CopyTo(info, 4);
            else bytes(card, 32).CopyTo(info, 0);
            lock (terminal.Sync)
                terminal.Log.Add($"icom {type} {card}");
            return raise(terminal, SDKAlarmsEnum.UPLOAD_VIDEO_INTERCOM_EVENT, new NET_DVR_VIDEO_INTERCOM_EVENT
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_DVR_VIDEO_INTERCOM_EVENT)), struTime = new NET_DVR_TIME_EX(DateTime.Now, false),
                byDevNumber = bytes(terminal.Serial, 32), byEventType = type, byRes1 = new byte[3], uEventInfo = info, byRes2 = new byte[256]
            });
        }

        internal static bool RaiseIntercomAlarm(Terminal terminal, SDKIComAlarmTypesEnum type)
        {
            lock (terminal.Sync)
                terminal.Log.Add($"icomalarm {type}");
            return raise(terminal, SDKAlarmsEnum.ALARM_VIDEO_INTERCOM, new NET_DVR_VIDEO_INTERCOM_ALARM
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_DVR_VIDEO_INTERCOM_ALARM)), struTime = new NET_DVR_TIME_EX(DateTime.Now, false),
                byDevNumber = bytes(terminal.Serial, 32), byAlarmType = type, byRes1 = new byte[3], uAlarmInfo = new byte[256], byRes2 = new byte[254]
            });
        }

        /// <summary>Sends an access event of the terminal (of a door's reader, or of an input) to every session armed on it.</summary>
        internal static bool RaiseEvent(Terminal terminal, SDKLogMajorTypesEnum major, uint minor, string card, uint reader, uint door, uint alarmIn = 0)
        {
            {
                var info = new NET_DVR_ACS_ALARM_INFO
                {
                    dwSize = (uint)Marshal.SizeOf(typeof(NET_DVR_ACS_ALARM_INFO)), dwMajor = major, dwMinor = minor,
                    struTime = new NET_DVR_TIME(DateTime.Now), sNetUser = new byte[16], byRes = new byte[4],
                    struRemoteHostAddr = new NET_DVR_IPADDR { sIpV4 = new byte[16], byIPv6 = new byte[128] },
                    struAcsEventInfo = new NET_DVR_ACS_EVENT_INFO
                    {
                        byCardNo = bytes(card, 32), dwCardReaderNo = reader, dwDoorNo = door, dwAlarmInNo = alarmIn,
                        byMACAddr = new byte[6], byRes = new byte[4]
                    }
                };
                lock (terminal.Sync)
                    terminal.Log.Add($"event {major} {minor} {card}");
                return raise(terminal, SDKAlarmsEnum.ALARM_ACS, info);
            }
        }

        /// <summary>Runs one console line; the answer line.</summary>
        internal static string Command(string line)
        {
            var p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) return "ok";
            try
            {
                if (p[0] == "terminal" && p.Length >= 5)
                {
                    var added = Add(p[1], ushort.Parse(p[2]), p[3], p[4], p.Length > 5 ? int.Parse(p[5]) : 2, p.Length > 6 ? p[6] : "DS" + p[1].Replace(".", ""));
                    added.Capture = p.Skip(7).Contains("bio");
                    if (p.Skip(7).Contains("inactive"))
                    {
                        added.Activated = false;
                        added.Password = null;
                    }
                    return "ok terminal " + p[1];
                }
                var terminal = p.Length > 1 ? Find(p[1]) : null;
                if (terminal == null) return "error no terminal";
                switch (p[0])
                {
                    case "event":
                        var sent = RaiseEvent(terminal, (SDKLogMajorTypesEnum)uint.Parse(p[2]), uint.Parse(p[3]), p.Length > 4 ? p[4] : string.Empty,
                            p.Length > 5 ? uint.Parse(p[5]) : 1, p.Length > 6 ? uint.Parse(p[6]) : 1);
                        return sent ? "ok event" : "error not armed";
                    case "input":
                        int input = int.Parse(p[2]);
                        if (input < 1 || input > terminal.Doors) return "error no input " + input;
                        lock (terminal.Sync)
                            terminal.AlarmIns[input - 1] = p[3] == "1" ? ByteToAlarmEnum.ALARM : ByteToAlarmEnum.NO_ALARM;
                        if (p.Length > 4 && !RaiseEvent(terminal, SDKLogMajorTypesEnum.MAJOR_ALARM, uint.Parse(p[4]), string.Empty, 0, 0, (uint)input))
                            return "error not armed";
                        return "ok input " + input;
                    case "magnet":
                        int magnet = int.Parse(p[2]);
                        if (magnet < 1 || magnet > terminal.Doors) return "error no door " + magnet;
                        lock (terminal.Sync)
                            terminal.Magnets[magnet - 1] = (DoorLockStatus)byte.Parse(p[3]);
                        return "ok magnet " + magnet;
                    case "finger":
                    case "face":
                        return Present(terminal, p[0] == "face", byte.Parse(p[2]), p.Length > 3 ? p[3] : string.Empty) ? "ok " + p[0] : "error no capture";
                    case "icom":
                        return RaiseIntercomEvent(terminal, (SDKIComEventTypesEnum)byte.Parse(p[2]), p.Length > 3 ? p[3] : string.Empty) ? "ok icom" : "error not armed";
                    case "icomalarm":
                        return RaiseIntercomAlarm(terminal, (SDKIComAlarmTypesEnum)byte.Parse(p[2])) ? "ok icomalarm" : "error not armed";
                    case "cards":
                        lock (terminal.Sync)
                            return "ok cards " + string.Join("; ", terminal.Cards.Values.Select(c =>
                                $"{str(c.byCardNo)} {c.byCardValid} {c.dwEmployeeNo} {str(c.byName)} {str(c.byCardPassword)}"));
                    case "doors":
                        lock (terminal.Sync)
                            return "ok doors " + string.Join(" ", terminal.DoorStates.Take(terminal.Doors));
                }
            }
            catch (Exception ex)
            {
                return "error " + ex.Message;
            }
            return "error unknown command";
        }

        static void console(int port)
        {
            TcpListener listener;
            try
            {
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
            }
            catch (SocketException)
            {
                return;
            }
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() =>
                {
                    using (client)
                    using (var reader = new StreamReader(client.GetStream()))
                    using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true })
                    {
                        string line;
                        try
                        {
                            while ((line = reader.ReadLine()) != null)
                                writer.WriteLine(Command(line.Trim()));
                        }
                        catch (IOException) { }
                    }
                }) { IsBackground = true }.Start();
            }
        }
    }
}
