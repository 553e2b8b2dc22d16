// Stand-in for the biometric (fingerprint) access terminal that part 015 (RalsalioLite_run) drives
// through the MA5G_generic_commands Thrift service of part 076 (binary protocol over TCP). It
// serves one client at a time on 127.0.0.1 and keeps what a terminal keeps: configuration values,
// the user database (capacity from the command line), access schedules 1..58, event settings, the
// transaction log and the relay. Served calls: config_set/get_params, terminal_set_configuration,
// user_DB_get_status/get_user_IDs/get_users/set_users/delete_records/delete_all_records,
// access_schedule_store/delete, events_set_config, transaction_log_get_status/retrieve/delete_all,
// trigger_relay (logs door unlocked, then locked back after the duration), cancel_operation,
// biofinger_enroll (one reply per finger when intermediate replies are asked, then the final one;
// template bytes are derived from the user id and finger number, quality from "quality N").
// Others are answered with TApplicationException UnknownMethod.
// Start: RalsalioTerminal.exe <port> [user capacity, default 1000]. Input lines act as the field:
// "event <action code name or number> [user id]" appends a log record, "quality <0-255>".
// Each served call is printed as "call <name>".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;
using static MA5G_generic_commands;

namespace RalsalioTerminal
{
    public class Terminal
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, Variant> _config = new Dictionary<string, Variant>();
        private readonly Dictionary<string, User_DB_record> _users = new Dictionary<string, User_DB_record>();
        private readonly Dictionary<sbyte, Access_schedule> _schedules = new Dictionary<sbyte, Access_schedule>();
        private readonly Dictionary<Transaction_log_action_code, Event_config> _events = new Dictionary<Transaction_log_action_code, Event_config>();
        private readonly List<Transaction_log_DB_record> _log = new List<Transaction_log_DB_record>();
        private readonly Dictionary<string, Action<int, TProtocol, TProtocol>> _calls = new Dictionary<string, Action<int, TProtocol, TProtocol>>();
        private readonly int _userCapacity;
        private TimeSpan _clockOffset;
        private TcpListener _listener;
        private volatile bool _cancel;

        public const int LogCapacity = 10000;
        public Action<string> Print = s => Console.WriteLine(s);
        public int Quality = 204;
        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public Terminal(int userCapacity)
        {
            _userCapacity = userCapacity;
            Serve<config_set_params_args, config_set_params_result>("config_set_params", a => { lock (_lock) foreach (var p in a.Param_map) _config[p.Key] = p.Value; return new config_set_params_result(); });
            Serve<config_get_params_args, config_get_params_result>("config_get_params", a =>
            {
                Variant v;
                lock (_lock) return new config_get_params_result { Success = a.Param_list_UTF8.Select(k => _config.TryGetValue(k, out v) ? v : new Variant { Int32_value = 0 }).ToList() };
            });
            Serve<Common_generic_commands.terminal_set_configuration_args, Common_generic_commands.terminal_set_configuration_result>("terminal_set_configuration", a =>
            {
                var d = a.Terminal_settings?.Date_time_settings?.Date_time;
                if (d == null) return new Common_generic_commands.terminal_set_configuration_result { Invalid_argument_xcept = new Invalid_argument_error() };
                _clockOffset = new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second) - DateTime.Now;
                Print("clock " + Now.ToString("yyyy-MM-dd HH:mm:ss"));
                return new Common_generic_commands.terminal_set_configuration_result();
            });
            Serve<user_DB_get_status_args, user_DB_get_status_result>("user_DB_get_status", a => { lock (_lock) return new user_DB_get_status_result { Success = new DB_status { Size = _users.Count, Capacity = _userCapacity } }; });
            Serve<user_DB_get_user_IDs_args, user_DB_get_user_IDs_result>("user_DB_get_user_IDs", a =>
            {
                var ids = new THashSet<string>();
                lock (_lock) ids.UnionWith(_users.Keys);
                return new user_DB_get_user_IDs_result { Success = ids };
            });
            Serve<user_DB_get_users_args, user_DB_get_users_result>("user_DB_get_users", a =>
            {
                lock (_lock) return new user_DB_get_users_result { Success = a.User_IDs_UTF8.Where(_users.ContainsKey).ToDictionary(id => id, id => project(_users[id], a.Requested_fields)) };
            });
            Serve<user_DB_set_users_args, user_DB_set_users_result>("user_DB_set_users", a =>
            {
                lock (_lock)
                {
                    if (_users.Keys.Union(a.Users.Keys).Count() > _userCapacity) return new user_DB_set_users_result { DB_full_xcept = new DB_full_error() };
                    if (a.Users.Keys.Any(_users.ContainsKey)) return new user_DB_set_users_result { Duplicate_user_xcept = new DB_duplicate_record_error() };
                    foreach (var u in a.Users) { _users[u.Key] = u.Value; Print(string.Format("user {0} {1} schedule {2} templates {3}", u.Key, u.Value.Name_UTF8, u.Value.Schedule_nb, u.Value.Templates == null ? 0 : u.Value.Templates.Count)); }
                }
                return new user_DB_set_users_result();
            });
            Serve<user_DB_delete_records_args, user_DB_delete_records_result>("user_DB_delete_records", a => { lock (_lock) return new user_DB_delete_records_result { Success = a.User_IDs_UTF8.ToDictionary(id => id, id => _users.Remove(id)) }; });
            Serve<user_DB_delete_all_records_args, user_DB_delete_all_records_result>("user_DB_delete_all_records", a => { lock (_lock) _users.Clear(); return new user_DB_delete_all_records_result(); });
            Serve<access_schedule_store_args, access_schedule_store_result>("access_schedule_store", a =>
            {
                lock (_lock)
                {
                    if (a.Schedule_data.Any(s => s.Schedule_index < 1 || s.Schedule_index > 58)) return new access_schedule_store_result { Invalid_schedule_index_ex = new Invalid_schedule_index() };
                    foreach (var s in a.Schedule_data) { _schedules[s.Schedule_index] = s; Print(string.Format("schedule {0} periods {1}", s.Schedule_index, s.Periods == null ? 0 : s.Periods.Count)); }
                }
                return new access_schedule_store_result();
            });
            Serve<access_schedule_delete_args, access_schedule_delete_result>("access_schedule_delete", a =>
            {
                lock (_lock)
                {
                    if (a.Schedule_index.Any(i => i < 1 || i > 58)) return new access_schedule_delete_result { Invalid_schedule_index_ex = new Invalid_schedule_index() };
                    a.Schedule_index.ForEach(i => _schedules.Remove(i));
                }
                return new access_schedule_delete_result();
            });
            Serve<events_set_config_args, events_set_config_result>("events_set_config", a => { lock (_lock) foreach (var e in a.Events) _events[e.Key] = e.Value; return new events_set_config_result(); });
            Serve<transaction_log_get_status_args, transaction_log_get_status_result>("transaction_log_get_status", a => { lock (_lock) return new transaction_log_get_status_result { Success = new Transaction_log_status { Log_status = new DB_status { Size = _log.Count, Capacity = LogCapacity } } }; });
            Serve<transaction_log_retrieve_args, transaction_log_retrieve_result>("transaction_log_retrieve", a =>
            {
                var stats = a.Filter.Tlog_stats;
                if (stats == null || stats.Offset < 0 || stats.Num_tlogs < 0) return new transaction_log_retrieve_result { Invalid_arg_xcept = new Invalid_argument_error() };
                lock (_lock) return new transaction_log_retrieve_result { Success = _log.Skip(stats.Offset).Take(stats.Num_tlogs).ToList() };
            });
            Serve<transaction_log_delete_all_args, transaction_log_delete_all_result>("transaction_log_delete_all", a => { lock (_lock) _log.Clear(); return new transaction_log_delete_all_result(); });
            Serve<trigger_relay_args, trigger_relay_result>("trigger_relay", a =>
            {
                if (a.Duration_in_sec < 0) return new trigger_relay_result { Invalid_argument_xcept = new Invalid_argument_error() };
                AddEvent(Transaction_log_action_code.tlac_door_unlocked, null);
                new Timer(s => AddEvent(Transaction_log_action_code.tlac_door_locked_back, null), null, a.Duration_in_sec * 1000, Timeout.Infinite);
                return new trigger_relay_result();
            });
            Serve<cancel_operation_args, cancel_operation_result>("cancel_operation", a => { _cancel = true; return new cancel_operation_result(); });
            _calls["biofinger_enroll"] = enroll;
        }

        private DateTime Now { get { return DateTime.Now + _clockOffset; } }

        /// <summary>Appends a record to the transaction log (events disabled by events_set_config are not logged).</summary>
        public void AddEvent(Transaction_log_action_code code, string userId)
        {
            var now = Now;
            lock (_lock)
            {
                Event_config conf;
                if (_events.TryGetValue(code, out conf) && !conf.Enable) return;
                _log.Add(new Transaction_log_DB_record { Action = code, Userid_csn = userId ?? "", Date_time = new Date_time { Year = now.Year, Month = now.Month, Day = now.Day, Hour = now.Hour, Minute = now.Minute, Second = now.Second } });
            }
            Print("event " + code + " " + userId);
        }

        private static User_DB_record project(User_DB_record u, THashSet<User_DB_fields> fields)
        {
            var r = new User_DB_record();
            if (fields.Contains(User_DB_fields.name)) r.Name_UTF8 = u.Name_UTF8;
            if (fields.Contains(User_DB_fields.first_name)) r.First_name_UTF8 = u.First_name_UTF8;
            if (fields.Contains(User_DB_fields.schedule_nb)) r.Schedule_nb = u.Schedule_nb;
            if (fields.Contains(User_DB_fields.templates) && u.Templates != null) r.Templates = u.Templates;
            return r;
        }

        private void Serve<TA, TR>(string name, Func<TA, TR> body) where TA : TBase, new() where TR : TBase
        {
            _calls[name] = (seqid, iprot, oprot) =>
            {
                var args = new TA();
                args.Read(iprot);
                iprot.ReadMessageEnd();
                reply(oprot, name, seqid, body(args));
            };
        }

        private static void reply(TProtocol oprot, string name, int seqid, TBase result)
        {
            oprot.WriteMessageBegin(new TMessage(name, TMessageType.Reply, seqid));
            result.Write(oprot);
            oprot.WriteMessageEnd();
            oprot.Transport.Flush();
        }

        private void enroll(int seqid, TProtocol iprot, TProtocol oprot)
        {
            var a = new biofinger_enroll_args();
            a.Read(iprot);
            iprot.ReadMessageEnd();
            _cancel = false;
            var templates = new List<User_templates>();
            for (int i = 0; i < a.Nb_of_finger; i++)
            {
                Thread.Sleep(200);
                if (_cancel)
                {
                    reply(oprot, "biofinger_enroll", seqid, new biofinger_enroll_result { Cancelled_xcept = new Cancelled_error() });
                    return;
                }
                sbyte finger = a.User_fields?.Templates != null && i < a.User_fields.Templates.Count ? a.User_fields.Templates[i].Template_number : (sbyte)(i + 1);
                var data = new List<byte>();
                using (var sha = SHA256.Create())
                    for (int b = 0; data.Count < 256; b++) data.AddRange(sha.ComputeHash(Encoding.UTF8.GetBytes(a.User_id_UTF8 + "/" + finger + "/" + b)));
                templates.Add(new User_templates { Template_type = a.Optional_param?.Bio1_template_format ?? Bio_template_type.pkcompv2, Template_data = data.Take(256).ToArray(), Template_number = finger, Template_quality = (short)Quality, Bio_status = Bio_status.safe });
                if (a.Enable_intermediate_replies)
                    reply(oprot, "biofinger_enroll", seqid, new biofinger_enroll_result { Success = new Bio_enroll_operation_reply { Cb_enroll_step = new Bio_enrollment_step() } });
            }
            Print("enrolled " + a.User_id_UTF8 + " fingers " + templates.Count);
            reply(oprot, "biofinger_enroll", seqid, new biofinger_enroll_result { Success = new Bio_enroll_operation_reply { Final_result = new Bio_enroll_final_result { Success = true, Bio1_templates = templates } } });
        }

        /// <summary>Listens on 127.0.0.1:port (0 = any free port) and serves clients one after another on a background thread.</summary>
        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = _listener.AcceptTcpClient(); } catch (SocketException) { return; } catch (ObjectDisposedException) { return; }
                    Print("connected");
                    var transport = new TSocket(client);
                    var prot = new TBinaryProtocol(transport);
                    try
                    {
                        while (true)
                        {
                            TMessage msg = prot.ReadMessageBegin();
                            Action<int, TProtocol, TProtocol> call;
                            if (_calls.TryGetValue(msg.Name, out call))
                            {
                                Print("call " + msg.Name);
                                call(msg.SeqID, prot, prot);
                                continue;
                            }
                            TProtocolUtil.Skip(prot, TType.Struct);
                            prot.ReadMessageEnd();
                            prot.WriteMessageBegin(new TMessage(msg.Name, TMessageType.Exception, msg.SeqID));
                            new TApplicationException(TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + msg.Name + "'").Write(prot);
                            prot.WriteMessageEnd();
                            prot.Transport.Flush();
                        }
                    }
                    catch (Exception ex) when (ex is TTransportException || ex is System.IO.IOException)
                    {
                        Print("disconnected");
                    }
                    transport.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { _listener.Stop(); }

        public static void Main(string[] args)
        {
            var terminal = new Terminal(args.Length > 1 ? int.Parse(args[1]) : 1000);
            terminal.Start(int.Parse(args[0]));
            Console.WriteLine("listening 127.0.0.1:" + terminal.Port);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length >= 2 && w[0] == "event")
                    terminal.AddEvent((Transaction_log_action_code)Enum.Parse(typeof(Transaction_log_action_code), w[1]), w.Length > 2 ? w[2] : null);
                else if (w.Length == 2 && w[0] == "quality")
                    terminal.Quality = int.Parse(w[1]);
                else if (w.Length == 2 && w[0] == "sleep")
                    Thread.Sleep(int.Parse(w[1]) * 1000);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
