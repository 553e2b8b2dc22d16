// Stand-in for the access-control management server of part 071 (Symmetry_run) and its XML web
// service: SOAP 1.1 over HTTP at http://127.0.0.1:<port>/SMSXMLWebService (an HttpListener; the
// login and password come as HTTP Basic and are checked on every call), the operations the
// driver calls over the driver's own data types (071_QuadeDor/src/G4T/XML_Types.cs):
// G4TGetDevices, G4TGetDeviceStatus, G4TGetCommands, G4TSendDeviceCommand,
// G4TGetOutstandingAlarms, G4TClearOutstandingAlarm, G4TGetActivityDocument.
// It keeps in memory the site's devices (panel, readers, doors, outputs, monitor points) with
// their status codes and manual commands, the card holders, the activity log (each entry numbered,
// its number is its AlarmID) and the outstanding alarms (an alarm shares its activity's number).
// A manual command changes the device's status (lock/unlock, output on/off, monitor on/off,
// reader mode) and is logged as an activity.
// Start: AccessWebService.exe [--port 6071] [--login admin] [--password secret]
// Input lines (TYPE: panel, reader, door, output, monitor or a device type's name):
//   event TYPE ID MNEMONIC [ALARM TEXT]  log an activity; with a text also raise an alarm
//   swipe READER_ID CARD                 a card at a reader: a known card logs 17238 with the
//                                        holder, an unknown one 17240 and alarm "Invalid Card"
//   system MNEMONIC                      a server (SYSTEM_DEVICE) activity
//   status TYPE ID CODE[,CODE...]        set a device's status codes
//   holder CARD FACILITY FIRST LAST      add a card holder
//   sleep MS
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Runtime.Serialization;
using QuadeDor.G4T;

namespace AccessWebService
{
    /// <summary>The operations the driver calls, named and typed as its contract declares them.</summary>
    public interface ISMSXMLWebService
    {
        XML_Device[] G4TGetDevices(XML_DeviceRequest DeviceRequest);
        XML_DeviceStatus[] G4TGetDeviceStatus(XML_DeviceRequest[] DeviceStatusRequest);
        XML_DeviceCommand[] G4TGetCommands(XML_GetDeviceCommandRequest DeviceCommandRequest);
        void G4TSendDeviceCommand(XML_SendDeviceCommandRequest[] SendCommandRequest);
        XML_Alarm[] G4TGetOutstandingAlarms(XML_AlarmRequest AlarmRequest);
        XML_AlarmStatus[] G4TClearOutstandingAlarm(XML_AlarmClearRequest[] AlarmClearRequest);
        XML_ActivityDocument G4TGetActivityDocument(XML_ActivityRequest ActivityRequest);
    }

    public class Device
    {
        public enDeviceTypes Type;
        public int Id;
        public string Description;
        public HashSet<string> Status = new HashSet<string>();
    }

    /// <summary>A manual command: its code and text, and the status codes it takes off and puts on.</summary>
    public class Command
    {
        public int Code;
        public string Text;
        public string[] Off, On;
    }

    public class Holder
    {
        public string First, Last;
        public int Facility;
    }

    public class Alarm
    {
        public XML_Alarm Data;
        public bool Acknowledged;
    }

    public class Site : ISMSXMLWebService
    {
        public const int CardGranted = 17238, CardInvalid = 17240, CommandDone = 20001;

        public string Login = "admin", Password = "secret";
        public Action<string> Log = Console.WriteLine;
        public readonly List<Device> Devices = new List<Device>();
        public readonly Dictionary<enDeviceTypes, List<Command>> Commands = new Dictionary<enDeviceTypes, List<Command>>();
        public readonly Dictionary<string, Holder> Holders = new Dictionary<string, Holder>();
        public readonly List<XML_Activity> Activities = new List<XML_Activity>();
        public readonly List<Alarm> Alarms = new List<Alarm>();
        /// <summary>The commands carried out, as "TYPE ID CODE", in order.</summary>
        public readonly List<string> Sent = new List<string>();
        const string NS = "http://tempuri.org/", SoapNS = "http://schemas.xmlsoap.org/soap/envelope/";
        HttpListener _listener;

        public Site()
        {
            add(enDeviceTypes.NODE_DEVICE, 1, "Panel 1", "ONLINE");
            add(enDeviceTypes.READER_DEVICE, 1, "Front Reader", "CARD_ONLY");
            add(enDeviceTypes.READER_DEVICE, 2, "Back Reader", "CARD_ONLY");
            add(enDeviceTypes.DOOR_DEVICE, 1, "Front Door", "LOCKED");
            add(enDeviceTypes.DOOR_DEVICE, 2, "Back Door", "LOCKED");
            add(enDeviceTypes.AUXILIARY_OUTPUT, 1, "Siren", "OFF");
            add(enDeviceTypes.MONITORPOINT_DEVICE, 1, "Window Contact", "ENABLED");
            Commands[enDeviceTypes.NODE_DEVICE] = new List<Command>();
            Commands[enDeviceTypes.DOOR_DEVICE] = new List<Command>
            {
                new Command { Code = 1, Text = "Lock door", Off = new[] { "UNLOCKED" }, On = new[] { "LOCKED" } },
                new Command { Code = 2, Text = "Unlock door", Off = new[] { "LOCKED" }, On = new[] { "UNLOCKED" } },
                new Command { Code = 3, Text = "Grant access", Off = new string[0], On = new string[0] },
            };
            Commands[enDeviceTypes.AUXILIARY_OUTPUT] = new List<Command>
            {
                new Command { Code = 1, Text = "Output on", Off = new[] { "OFF" }, On = new[] { "ON" } },
                new Command { Code = 2, Text = "Output off", Off = new[] { "ON" }, On = new[] { "OFF" } },
                new Command { Code = 3, Text = "Output pulse", Off = new string[0], On = new string[0] },
            };
            Commands[enDeviceTypes.MONITORPOINT_DEVICE] = new List<Command>
            {
                new Command { Code = 1, Text = "Enable monitor point", Off = new[] { "DISABLED" }, On = new[] { "ENABLED" } },
                new Command { Code = 2, Text = "Disable monitor point", Off = new[] { "ENABLED" }, On = new[] { "DISABLED" } },
            };
            Commands[enDeviceTypes.READER_DEVICE] = new List<Command>
            {
                new Command { Code = 1, Text = "Card only", Off = new[] { "CARD_PIN", "NO_ACCESS" }, On = new[] { "CARD_ONLY" } },
                new Command { Code = 2, Text = "Card and PIN, all", Off = new[] { "CARD_ONLY", "NO_ACCESS" }, On = new[] { "CARD_PIN" } },
                new Command { Code = 3, Text = "No card access", Off = new[] { "CARD_ONLY", "CARD_PIN" }, On = new[] { "NO_ACCESS" } },
            };
            Holders["1001"] = new Holder { First = "Anna", Last = "Berg", Facility = 12 };
            Holders["1002"] = new Holder { First = "Carl", Last = "Dorn", Facility = 12 };
        }

        void add(enDeviceTypes type, int id, string description, string status)
        {
            Devices.Add(new Device { Type = type, Id = id, Description = description, Status = { status } });
        }

        public void Listen(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/SMSXMLWebService/", port));
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); } catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => serve(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { _listener.Stop(); _listener.Close(); }

        static DataContractSerializer serializer(Type type, string element)
        {
            return new DataContractSerializer(type, element, NS);
        }

        /// <summary>
        /// One SOAP call: without a login (HTTP Basic) a 401 asks for one, a wrong one gets a fault; the body's
        /// element names the operation, its children the parameters; the answer is the
        /// operation's Response element holding its Result, or a SOAP fault.
        /// </summary>
        void serve(HttpListenerContext context)
        {
            string body;
            int status = 200;
            // The whole request is read before any answer, so a kept-alive connection stays in step.
            var posted = XDocument.Load(context.Request.InputStream);
            string header = context.Request.Headers["Authorization"], given = null;
            if (header != null && header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                given = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            if (given == null)
            {
                // No login yet: ask for one, the client then sends it.
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"SMSXMLWebService\"");
                context.Response.KeepAlive = false;
                context.Response.Close();
                return;
            }
            var request = posted.Descendants(XName.Get("Body", SoapNS)).Single().Elements().Single();
            var operation = typeof(ISMSXMLWebService).GetMethod(request.Name.LocalName);
            try
            {
                if (given != Login + ":" + Password)
                {
                    Log(string.Format("{0}: refused, wrong login or password ({1})", request.Name.LocalName, given.Split(':')[0]));
                    throw new InvalidOperationException("Login failed");
                }
                if (operation == null)
                    throw new InvalidOperationException("operation not served: " + request.Name.LocalName);
                var args = operation.GetParameters().Select(p =>
                {
                    var element = request.Element(XName.Get(p.Name, NS));
                    if (element == null)
                        return null;
                    using (var reader = element.CreateReader())
                        return serializer(p.ParameterType, p.Name).ReadObject(reader);
                }).ToArray();
                object result;
                try { result = operation.Invoke(this, args); }
                catch (TargetInvocationException ex) { throw ex.InnerException; }
                var response = new XElement(XName.Get(operation.Name + "Response", NS));
                if (operation.ReturnType != typeof(void))
                {
                    var document = new XDocument();
                    using (var writer = document.CreateWriter())
                        serializer(operation.ReturnType, operation.Name + "Result").WriteObject(writer, result);
                    response.Add(document.Root);
                }
                body = response.ToString(SaveOptions.DisableFormatting);
            }
            catch (Exception ex)
            {
                status = 500;
                body = new XElement(XName.Get("Fault", SoapNS), new XElement("faultcode", "s:Server"), new XElement("faultstring", ex.Message)).ToString(SaveOptions.DisableFormatting);
            }
            var bytes = Encoding.UTF8.GetBytes(string.Format("<s:Envelope xmlns:s=\"{0}\"><s:Body>{1}</s:Body></s:Envelope>", SoapNS, body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        Device find(enDeviceTypes type, int id)
        {
            return Devices.FirstOrDefault(d => d.Type == type && d.Id == id);
        }

        public XML_Device[] G4TGetDevices(XML_DeviceRequest DeviceRequest)
        {
            lock (this)
            {
                var found = Devices.Where(d => d.Type == DeviceRequest.DeviceType).Select(d => new XML_Device { DeviceID = d.Id, DeviceDescription = d.Description }).ToArray();
                Log(string.Format("G4TGetDevices {0} -> {1}", DeviceRequest.DeviceType, string.Join(", ", found.Select(d => d.DeviceID + " " + d.DeviceDescription))));
                return found;
            }
        }

        public XML_DeviceStatus[] G4TGetDeviceStatus(XML_DeviceRequest[] DeviceStatusRequest)
        {
            lock (this)
                return (DeviceStatusRequest ?? new XML_DeviceRequest[0]).Select(r => find(r.DeviceType, r.DeviceID)).Where(d => d != null)
                    .Select(d => new XML_DeviceStatus { DeviceType = d.Type, DeviceID = d.Id, Status = d.Status.Select(s => new XML_Status { StatusCode = s }).ToArray() }).ToArray();
        }

        public XML_DeviceCommand[] G4TGetCommands(XML_GetDeviceCommandRequest DeviceCommandRequest)
        {
            lock (this)
            {
                if (find(DeviceCommandRequest.DeviceType, DeviceCommandRequest.DeviceID) == null)
                    throw new InvalidOperationException(string.Format("No device {0} {1}", DeviceCommandRequest.DeviceType, DeviceCommandRequest.DeviceID));
                var commands = Commands[DeviceCommandRequest.DeviceType].Select(c => new XML_Command { CommandCode = c.Code, CommandDescription = c.Text }).ToArray();
                Log(string.Format("G4TGetCommands {0} {1} -> {2}", DeviceCommandRequest.DeviceType, DeviceCommandRequest.DeviceID, string.Join("; ", commands.Select(c => c.CommandCode + " " + c.CommandDescription))));
                return new[] { new XML_DeviceCommand { Commands = commands } };
            }
        }

        public void G4TSendDeviceCommand(XML_SendDeviceCommandRequest[] SendCommandRequest)
        {
            lock (this)
                foreach (var request in SendCommandRequest ?? new XML_SendDeviceCommandRequest[0])
                {
                    var device = find(request.DeviceType, request.DeviceID);
                    var command = device == null ? null : Commands[device.Type].FirstOrDefault(c => c.Code == request.CommandCode);
                    if (command == null)
                    {
                        Log(string.Format("G4TSendDeviceCommand {0} {1} code {2}: no such device or command", request.DeviceType, request.DeviceID, request.CommandCode));
                        throw new InvalidOperationException("Unknown device or command");
                    }
                    device.Status.ExceptWith(command.Off);
                    device.Status.UnionWith(command.On);
                    Sent.Add(string.Format("{0} {1} {2}", device.Type, device.Id, command.Code));
                    Log(string.Format("G4TSendDeviceCommand {0} {1} \"{2}\" -> {3}", device.Type, device.Id, command.Text, string.Join(",", device.Status)));
                    logActivity(device, CommandDone, null, null);
                }
        }

        public XML_Alarm[] G4TGetOutstandingAlarms(XML_AlarmRequest AlarmRequest)
        {
            lock (this)
                return Alarms.Select(a => a.Data).ToArray();
        }

        public XML_AlarmStatus[] G4TClearOutstandingAlarm(XML_AlarmClearRequest[] AlarmClearRequest)
        {
            var done = new List<XML_AlarmStatus>();
            lock (this)
                foreach (var request in AlarmClearRequest ?? new XML_AlarmClearRequest[0])
                {
                    var alarm = Alarms.FirstOrDefault(a => a.Data.AlarmID == request.AlarmID);
                    if (alarm == null)
                    {
                        Log(string.Format("alarm {0}: {1}, not outstanding", request.AlarmID, request.AlarmAction));
                        continue;
                    }
                    if (request.AlarmAction == enAlarmAction.Clear)
                        Alarms.Remove(alarm);
                    else if (alarm.Acknowledged)
                        continue;
                    else
                        alarm.Acknowledged = true;
                    Log(string.Format("alarm {0} \"{1}\" at {2}: {3} ({4})", alarm.Data.AlarmID, alarm.Data.What, alarm.Data.Where, request.AlarmAction, request.Message));
                    done.Add(new XML_AlarmStatus { AlarmID = request.AlarmID });
                }
            return done.ToArray();
        }

        public XML_ActivityDocument G4TGetActivityDocument(XML_ActivityRequest ActivityRequest)
        {
            lock (this)
            {
                IEnumerable<XML_Activity> found = ActivityRequest.ActivitySearchMethod == enActivitySearchMethod.SearchfromDate
                    ? Activities.Where(a => a.When >= ActivityRequest.SearchActivityFromDateTime)
                    : Activities.Where(a => a.AlarmID >= ActivityRequest.SearchActivityFromTxnID);
                if (ActivityRequest.UsePagination)
                    found = found.Take(ActivityRequest.PageSize);
                return new XML_ActivityDocument { Activities = found.ToArray() };
            }
        }

        /// <summary>Logs an activity of the device (null: the server itself); with a text an alarm too.</summary>
        public XML_Activity logActivity(Device device, int mnemonic, string alarm, Action<XML_Activity> fill)
        {
            lock (this)
            {
                var activity = new XML_Activity
                {
                    AlarmID = Activities.Count + 1,
                    ResponseMnemonic = mnemonic,
                    DeviceTypeEnumerated = device == null ? enDeviceTypes.SYSTEM_DEVICE : device.Type,
                    DeviceType = (int)(device == null ? enDeviceTypes.SYSTEM_DEVICE : device.Type),
                    DeviceID = device == null ? 0 : device.Id,
                    Where = device == null ? "Server" : device.Description,
                    When = DateTime.Now,
                    Who = new XML_Who(),
                };
                if (fill != null) fill(activity);
                Activities.Add(activity);
                Log(string.Format("activity {0}: {1} at {2}", activity.AlarmID, mnemonic, activity.Where));
                if (alarm != null)
                    Alarms.Add(new Alarm
                    {
                        Data = new XML_Alarm
                        {
                            AlarmID = activity.AlarmID, What = alarm, Where = activity.Where, When = activity.When,
                            Who = activity.Who, CardNumberString = activity.CardNumberString,
                        }
                    });
                return activity;
            }
        }

        public void Swipe(int reader, string card)
        {
            Holder holder;
            lock (this)
            {
                var device = find(enDeviceTypes.READER_DEVICE, reader);
                if (device == null)
                    throw new ArgumentException("no reader " + reader);
                if (Holders.TryGetValue(card, out holder))
                    logActivity(device, CardGranted, null, a =>
                    {
                        a.Who = new XML_Who { FirstName = holder.First, LastName = holder.Last };
                        a.CustomerCode = holder.Facility;
                        a.CardNumberString = card;
                    });
                else
                    logActivity(device, CardInvalid, "Invalid Card", a => a.CardNumberString = card);
            }
        }

        static readonly Dictionary<string, enDeviceTypes> Kinds = new Dictionary<string, enDeviceTypes>(StringComparer.OrdinalIgnoreCase)
        {
            { "panel", enDeviceTypes.NODE_DEVICE }, { "reader", enDeviceTypes.READER_DEVICE }, { "door", enDeviceTypes.DOOR_DEVICE },
            { "output", enDeviceTypes.AUXILIARY_OUTPUT }, { "monitor", enDeviceTypes.MONITORPOINT_DEVICE },
        };

        Device device(string kind, string id)
        {
            enDeviceTypes type;
            if (!Kinds.TryGetValue(kind, out type))
                type = (enDeviceTypes)Enum.Parse(typeof(enDeviceTypes), kind, true);
            var found = find(type, int.Parse(id));
            if (found == null)
                throw new ArgumentException(string.Format("no device {0} {1}", type, id));
            return found;
        }

        /// <summary>One input line (see the top of this file).</summary>
        public void Input(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return;
            switch (words[0])
            {
                case "event":
                    logActivity(device(words[1], words[2]), int.Parse(words[3]), words.Length > 4 ? string.Join(" ", words.Skip(4)) : null, null);
                    break;
                case "swipe":
                    Swipe(int.Parse(words[1]), words[2]);
                    break;
                case "system":
                    logActivity(null, int.Parse(words[1]), null, null);
                    break;
                case "status":
                    lock (this)
                    {
                        var found = device(words[1], words[2]);
                        found.Status = new HashSet<string>(words[3].Split(','));
                    }
                    break;
                case "holder":
                    lock (this) Holders[words[1]] = new Holder { Facility = int.Parse(words[2]), First = words[3], Last = words[4] };
                    break;
                case "sleep":
                    Thread.Sleep(int.Parse(words[1]));
                    break;
                default:
                    throw new ArgumentException("unknown input: " + words[0]);
            }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var site = new Site();
            int port = 6071;
            for (int i = 0; i + 1 < args.Length; i += 2)
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--login": site.Login = args[i + 1]; break;
                    case "--password": site.Password = args[i + 1]; break;
                }
            site.Listen(port);
            Console.WriteLine("web service on http://127.0.0.1:{0}/SMSXMLWebService", port);
            string line;
            while ((line = Console.ReadLine()) != null)
                try { site.Input(line); }
                catch (Exception ex) { Console.WriteLine("input: " + ex.Message); }
            // Input ended (e.g. a pipe closed): keep serving.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
