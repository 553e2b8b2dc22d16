/*
 * Models one tracker, keyed by a validated IMEI, that Root registers with the transport so
 * incoming AVL packets reach ProcessAVLPacket. Each packet marks the device online, restarts a
 * cancellation-based communication timeout, and reports a changed position as geometry. When a
 * rule is linked, records newer than the last one seen are turned into event messages, and the
 * rule's monitored properties into one analog-parameters message. The timeout source and its
 * registration are shared between the packet path and the timer callback, so they are swapped only
 * under _timeoutLock, and ProcessLinkLost runs from both the timer and the transport. Setup must
 * run before registration so the rule and timeout are ready when packets arrive.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using DRAREREX.Misc;
using Protocol;
using JaldeRen;

namespace QuadeDor
{
    internal class Device : JalterexTreeBase
    {
        /// <summary>
        /// Guards the online/offline transitions so LINK_OK and LINK_LOST are each sent once per
        /// transition, not once per packet or timeout.
        /// </summary>
        private bool _online;
        private GeoCoordinate _lastCoords;
        /// <summary>
        /// Newest record timestamp already processed; only records strictly later than it are
        /// treated as new.
        /// </summary>
        private DateTime? _lastTimeStamp;
        private Rule _linkedRule;
        /// <summary>
        /// Timeout in seconds, clamped by setup to the range 5 to 1200 and multiplied by 1000 for
        /// CancelAfter.
        /// </summary>
        private volatile int _timeout;
        /// <summary>
        /// Non-null only while a timeout is armed; read and replaced together with
        /// _timeoutRegistration under _timeoutLock.
        /// </summary>
        private CancellationTokenSource _timeoutCts;
        private CancellationTokenRegistration _timeoutRegistration;
        private readonly object _timeoutLock = new object();
        /// <summary>
        /// Time of the last record that carried coordinates, updated even when the position did not
        /// change; reported by GET_COORDINATES.
        /// </summary>
        private DateTime? _lastFixTime;

        internal string IMEI { get; private set; }

        internal Device(Msg prms) : base(prms)
        {
            _lastCoords = null;
            _lastTimeStamp = null;
            _linkedRule = null;
            _timeoutCts = null;
            _online = false;
        }

        /// <summary>
        /// A record without coordinates changes nothing. Latitude goes out as x, longitude as y and
        /// course as a, formatted with the invariant culture so the decimal separator stays a dot.
        /// A device resending the same position updates only the fix time and sends no new
        /// geometry.
        /// </summary>
        private void updateGeoLocation(AVLRecord record)
        {
            if (record.Coords != null)
            {
                _lastFixTime = record.Timestamp;
                if (_lastCoords == null || !_lastCoords.Equals(record.Coords))
                {
                    _lastCoords = record.Coords;
                    SendMessage("SET_OBJECT_GEOMETRY", new Dictionary<string, object>
                    {
                        { "objtype", CoreType },
                        { "objid", CoreId },
                        { "x", record.Coords.Latitude.ToString("G", CultureInfo.InvariantCulture) },
                        { "y", record.Coords.Longitude.ToString("G", CultureInfo.InvariantCulture) },
                        { "a", record.Coords.Course.ToString("G", CultureInfo.InvariantCulture) }
                    });
                }
            }
        }

        /// <summary>
        /// Keeps records with a non-zero event id that also contain a property with that id; a
        /// record whose event property is missing is dropped. Each kept record yields one action
        /// named from the zero-padded id, e.g. id 247 gives EVENT00247, with separate date and time
        /// parameters.
        /// </summary>
        private void checkEventualRecords(IEnumerable<AVLRecord> records)
        {
            var eventualRecords = records
                .Where(r => (ushort)r.EventIOID != 0)
                .Select(r => new { Record = r, EventProp = r.Properties.FirstOrDefault(p => p.EventIOID == r.EventIOID) })
                .Where(t => t.EventProp != null)
                .ToList();

            foreach (var item in eventualRecords)
            {
                Msg eventMsg = new Msg(CoreType, CoreId, string.Format("EVENT{0:D5}", (ushort)item.EventProp.EventIOID));
                eventMsg.SetParam("date", item.Record.Timestamp.ToString("dd-MM-yy"));
                eventMsg.SetParam("time", item.Record.Timestamp.ToString("HH:mm:ss"));
                SendMessage(eventMsg);
            }
        }

        /// <summary>
        /// Only called once ProcessAVLPacket has checked that a rule is linked. Properties the rule
        /// selects are numbered from 0, skipping unknown ids and the Eventual group, so name, value
        /// and unit with the same index belong together; e.g. two accepted properties give indexes
        /// 0 and 1 and a count of 2. Nothing is sent when none qualify.
        /// </summary>
        private void checkANalogParamsRecords(IEnumerable<AVLProperty> properties)
        {
            Msg msg = new Msg(CoreType, CoreId, "ANALOG_PARAMS", string.Empty);
            msg.SetParamInt("delete_previous", 1);
            int count = 0;
            foreach (AVLProperty prop in _linkedRule.GetMonitoringProps(properties))
            {
                EventIOParamsBase ioParams;
                if (EventIOSync.TryGetParametersSync(prop.EventIOID, out ioParams) && ioParams.Group != ParamGroup.Eventual)
                {
                    msg.SetParam(string.Format("ANALOG.name.{0}", count), ioParams.Description);
                    msg.SetParam(string.Format("ANALOG.value.{0}", count), ioParams.GetStringValue(prop.Data));
                    msg.SetParam(string.Format("ANALOG.unit.{0}", count), ioParams.Units);
                    count++;
                }
            }
            if (count > 0)
            {
                msg.SetParamInt("ANALOG.count", count);
                SendMessage(msg);
            }
        }

        /// <summary>
        /// The source is taken out under the lock, so when the timer and the transport race only
        /// one of them gets it. The registration is disposed before Cancel so cancelling does not
        /// start this method a second time through the callback. Offline devices send nothing.
        /// </summary>
        internal void ProcessLinkLost(bool byTimeout)
        {
            CancellationTokenSource cts;
            CancellationTokenRegistration registration;
            lock (_timeoutLock)
            {
                cts = _timeoutCts;
                registration = _timeoutRegistration;
                _timeoutCts = null;
            }
            if (cts != null)
            {
                registration.Dispose();
                cts.Cancel();
            }
            if (_online)
            {
                _online = false;
                SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, new[] { "LINK_LOST" }));
                SendMessage("LINK_LOST", byTimeout ? "Communication timeout" : "Transport channel closed");
            }
        }

        /// <summary>
        /// On refresh the first call creates the source and registers ProcessLinkLost(true); later
        /// calls only restart the countdown, e.g. a timeout of 30 fires 30000 ms after the latest
        /// refresh. Otherwise the armed source is cancelled outside the lock, which runs the
        /// registered callback.
        /// </summary>
        private void updateTimeoutRoutine(bool isRefresh)
        {
            CancellationTokenSource current;
            lock (_timeoutLock)
            {
                if (isRefresh)
                {
                    if (_timeoutCts == null)
                    {
                        _timeoutCts = new CancellationTokenSource();
                        _timeoutRegistration = _timeoutCts.Token.Register(() => ProcessLinkLost(true));
                    }
                    _timeoutCts.CancelAfter(_timeout * 1000);
                    return;
                }
                current = _timeoutCts;
            }
            if (current != null && !current.IsCancellationRequested)
            {
                current.Cancel();
            }
        }

        /// <summary>
        /// The timeout is refreshed before the empty check, so a packet with no records still keeps
        /// the link alive.
        /// </summary>
        internal void ProcessAVLPacket(AVLPacket packet)
        {
            if (!_online)
            {
                _online = true;
                SendMessage("LINK_OK", "");
                SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, new[] { "LINK_OK" }));
            }
            updateTimeoutRoutine(true);
            if (packet.Records.Count == 0)
            {
                return;
            }
            // The position is taken from the last record in packet order, and it is updated even
            // when no rule is linked.
            updateGeoLocation(packet.Records.Last());
            // On the first packet the baseline is set 1 ms before its earliest record so all of
            // its records pass the strict comparison, e.g. records at 10:00:00.000 and
            // 10:00:05.000 give a baseline of 09:59:59.999.
            if (!_lastTimeStamp.HasValue)
            {
                _lastTimeStamp = packet.Records.Select(r => r.Timestamp).Min().AddMilliseconds(-1d);
            }
            if (_linkedRule == null)
            {
                return;
            }
            // Resent or older records fail the strict comparison and are skipped; the baseline
            // advances to the newest timestamp, while analog values come from the last record in
            // list order.
            List<AVLRecord> newRecords = packet.Records.Where(r => r.Timestamp > _lastTimeStamp).ToList();
            if (newRecords.Count > 0)
            {
                _lastTimeStamp = newRecords.Max(r => r.Timestamp);
                Trace.WriteLine(string.Format("last trace: {0}", newRecords.Last().Timestamp));
                checkEventualRecords(newRecords);
                checkANalogParamsRecords(newRecords.Last().Properties);
            }
        }

        /// <summary>
        /// An empty rule_id leaves the device unlinked, so its packets only update position and
        /// link state. The timeout is clamped, e.g. 0 becomes 5 and 3600 becomes 1200.
        /// </summary>
        private void setup()
        {
            string ruleId = DrarerexParams.GetParam("rule_id");
            _linkedRule = string.IsNullOrWhiteSpace(ruleId) ? null : GetParent<Root>().FindFirstChild<Rule>(r => r.CoreId == ruleId, false);
            int timeout = DrarerexParams.GetParamAsInt32("timeout");
            if (timeout < 5)
            {
                timeout = 5;
            }
            else if (timeout > 1200)
            {
                timeout = 1200;
            }
            _timeout = timeout;
        }

        /// <summary>
        /// The IMEI must be 15 to 17 digits, otherwise the object deletes itself; a device created
        /// without one by hand is removed this way. The timer is armed here even before any packet
        /// arrives, and it sends nothing while the device is still offline.
        /// </summary>
        protected override void onInit(Msg message)
        {
            base.onInit(message);
            IMEI = message.GetParam("imei");
            if (string.IsNullOrWhiteSpace(IMEI) || IMEI.Length < 15 || IMEI.Length > 17 || IMEI.Any(c => !char.IsDigit(c)))
            {
                SendMessage("Manual objects creation restricted.", "");
                DeleteObject();
                return;
            }
            setup();
            _lastCoords = null;
            GetParent<Root>().AddController(this);
            updateTimeoutRoutine(true);
        }

        /// <summary>
        /// Reloads the rule link and the timeout; the new timeout applies from the next refresh.
        /// </summary>
        protected override void onSetParams(Msg oldParams)
        {
            setup();
        }

        protected override void onDelete()
        {
            base.onDelete();
            GetParent<Root>().RemoveController(this);
        }

        /// <summary>
        /// A disabled device is taken off the transport, so its packets are no longer delivered
        /// here until onEnable adds it back.
        /// </summary>
        protected override void onDisable()
        {
            base.onDisable();
            GetParent<Root>().RemoveController(this);
        }

        protected override void onEnable(Msg message)
        {
            base.onEnable(message);
            GetParent<Root>().AddController(this);
        }

        /// <summary>
        /// Before the first fix every value in the reply is null; only GET_COORDINATES is answered.
        /// </summary>
        protected override void onMessage(Msg message)
        {
            string action = message.Action;
            if (action == "GET_COORDINATES")
            {
                Dictionary<string, object> coords = new Dictionary<string, object>
                {
                    { "TIMESTAMP", _lastFixTime }
                };
                coords.Add("LATITUDE", _lastCoords?.Latitude.ToString("G", CultureInfo.InvariantCulture));
                coords.Add("LONGTITUDE", _lastCoords?.Longitude.ToString("G", CultureInfo.InvariantCulture));
                coords.Add("COURSE", _lastCoords?.Course.ToString("G", CultureInfo.InvariantCulture));
                coords.Add("SPEED", _lastCoords?.Speed.ToString("G", CultureInfo.InvariantCulture));
                SendMessage("GET_COORDINATES", coords);
            }
        }
    }
}
