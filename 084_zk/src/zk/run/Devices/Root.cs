/*
 * Root of the device tree. On init it loads the time zones, access levels, accounts, departments
 * and holidays through the SprParser singleton, then sends CHECK_INITS; it also tracks whether
 * inits passed and the internal_dynamic flag. Its search matches devices found on the network to
 * existing Controller children by serial number and sends update or create messages for them.
 * Fingerprint data is attached to parsed users, and WRITE_SPR is passed to every controller child.
 * Any other action goes to SprParser.OnDynamic. When HIDCardsMode is set, a card transform is
 * installed in SprParser at construction.
 */
using DRAREREX.Misc;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Globalization;
using System.Threading;

using SprParser=JaldeRen.SprParser;
using Card = JaldeRen.User.Card;
using zk.run.Properties;

namespace zk.run.Devices
{
    internal sealed class Root : ZKTreeBase
    {
        /// <summary>
        /// Non-null while a search is running; it doubles as the busy flag that makes a second
        /// SEARCH answer with a message instead of starting.
        /// </summary>
        private CancellationTokenSource _searchCts;
        internal bool InitsPassed { get; private set; }
        internal bool ACSDynamic { get; private set; }
        internal Root(string id, CreateChildDelegate creator) : base(id, creator)
        {
            this._searchCts = null;
            if (Settings.Default.HIDCardsMode)
                SprParser.InitCardTransform(hidCardСrutchTransformHex);
        }

        /// <summary>
        /// Rewrites only cards with facility "0" and a 6 to 12 character code; other cards pass
        /// through unchanged, and an unparsable or zero hex code gives null. Example: code "02468A"
        /// is 0x02468A, shifted right by one is 0x12345, masked to 0x2345. The new card gets "9029"
        /// as its first argument and, since the value is already cut to 16 bits, "0" as its second.
        /// </summary>
        internal static Card hidCardСrutchTransformHex(Card source)
        {
            const UInt16 mask16 = 0xFFFF;
            if(source.Facility != "0" || source.Code.Length < 6 || source.Code.Length > 12)
                return source;
            UInt64 parsed;
            if(!UInt64.TryParse(source.Code, System.Globalization.NumberStyles.HexNumber, null, out parsed) || parsed == 0)
                return null;
            parsed >>= 1;
            parsed &= mask16;
            return new Card((parsed&mask16).ToString(), ((parsed >> 16)&mask16).ToString());
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            // ACSDynamic is true only for the exact string "1"; any other value gives false.
            ACSDynamic = message.GetParam("internal_dynamic") == "1";
            SprParser.Get().ParseSPRConfig(message, "time_zones", "access_levels", "accounts", "departments", "holidays");
            SendMessage("CHECK_INITS", string.Empty);
        }

        protected override void onSetParams(Msg oldParams)
        {
            // Re-reads the flag from the stored parameters, so a parameter change updates it
            // without a new init.
            ACSDynamic = DrarerexParams.GetParam("internal_dynamic") == "1";
        }

        /// <summary>
        /// async void: SEARCH handling returns at the first await, and the results arrive later as
        /// SYS_MSG and core update or create messages.
        /// </summary>
        private async void search()
        {
            if (this._searchCts != null)
            {
                SendMessage("SYS_MSG", Resources.ROOT_SEARCH_IN_PROGRESS);
                return;
            }
            // Keyed by serial number. Controllers without one are left out and cannot be matched,
            // and two controllers with the same serial stop the search before it starts.
            Dictionary<string, Tuple<string, string, Controller>> sync = new Dictionary<string, Tuple<string, string, Controller>>();//SN = MAC, Version, Controller
            foreach (Controller c in FindAllChildren<Controller>(false))
            {
                string sn = c.DrarerexParams.GetParam("serial_number");
                if (string.IsNullOrWhiteSpace(sn))
                    continue;
                if (sync.ContainsKey(sn))
                {
                    SendMessage("SYS_MSG", Resources.ROOT_SEARCH_HAS_DUPL);
                    return;
                }
                sync[sn] = Tuple.Create(c.DrarerexParams.GetParam("mac"), c.DrarerexParams.GetParam("firmware_version"), c);
            }
            SendMessage("SYS_MSG", Resources.ROOT_SEARCH_BEGUN);
            this._searchCts = new CancellationTokenSource();
            // The token handed to DeviceFinder's Search is cancelled after 2000 ms.
            this._searchCts.CancelAfter(2000);
            int existedCount = 0, createdCount = 0;
            foreach (DeviceSettings found in await DeviceFinder.Get().Search(this._searchCts.Token))
            {
                string drarerexType;
                // Maps the finder's device type to the core object type. A device of any other
                // type is traced and skipped, counted neither as existing nor as created.
                switch (found.DeviceType)
                {
                    case DeviceSettings.DeviceTypes.C3:
                        drarerexType = "ZK_CONTROLLER";
                        break;
                    case DeviceSettings.DeviceTypes.C5S1:
                        drarerexType = "ZK_CONTROLLER_C5";
                        break;
                    case DeviceSettings.DeviceTypes.INBIO:
                        drarerexType = "ZK_CONTROLLER_INBIO";
                        break;
                    case DeviceSettings.DeviceTypes.EC10:
                        drarerexType = "ZK_EC10";
                        break;
                    default:
                        Trace.WriteLine(string.Format("obmevan device finder: uknown (or empty) device type on '{0}'", found.IP));
                        continue;
                }
                // Device-specific options become one text block, one "key = value" per line,
                // joined with CRLF.
                string spData = string.Join("\r\n", found.DevSpecificOptions.Select(p => string.Format("{0} = {1}", p.Key, p.Value)));
                Dictionary<string, object> sets = new Dictionary<string, object> { { "dev_type", found.Device }, { "serial_number", found.Serial }, { "mac", found.MAC }, { "firmware_version", found.Version }, { "spec_data", spData } };
                Tuple<string, string, Controller> existed;
                if (sync.TryGetValue(found.Serial, out existed))
                {
                    // A found serial held by a controller of another core type is reported and
                    // left untouched.
                    if (existed.Item3.CoreType != drarerexType)
                    {
                        SendMessage("SYS_MSG", "Device type error");
                        continue;
                    }
                    // Counted as existing even when nothing differs. An update is sent only if at
                    // least one of the five values differs from the controller's current
                    // parameter, compared as strings.
                    existedCount++;
                    if (!sets.Any(pair => existed.Item3.DrarerexParams.GetParam(pair.Key) != pair.Value as string))
                        continue; // no updates needed
                    TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage(existed.Item3.CoreType, existed.Item3.CoreId, sets));
                }
                else
                {
                    createdCount++;
                    sets["ip"] = found.IP.ToString(); sets["local_ip"] = "0.0.0.0"; sets["password"] = string.Empty;
                    TreeBase.SendMessage(CoreMessageHelper.GetCreateObjectMessage(drarerexType, CoreId, sets));
                }
            }
            SendMessage("SYS_MSG", string.Format(Resources.ROOT_SEARCH_RESULT_FMT, existedCount, createdCount));
            // Cleared only after the summary is sent, so SEARCH is refused until this point.
            this._searchCts = null;
        }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "INITS_PASSED":
                    InitsPassed = true;
                    break;
                case "PERSON_FP":
                    const string PersonIdParamKey = "person_id", FpDataParamKey = "zk_fingerprints";
                    User user;
                    // Fingerprint data goes into the user's extended parameters under
                    // zk_fingerprints; a person_id not among the parsed users is ignored.
                    if (SprParser.Get().IntellectUsers.TryGetValue(message.GetParam(PersonIdParamKey), out user))
                        user.ExtendedParams[FpDataParamKey] = message.GetParam(FpDataParamKey);
                    break;
                case "PERSON_FPS_SENT":
                    SendMessage("SYS_MSG", Resources.SPR_FINGERPRINTS_LOAD);
                    break;
                case "SEARCH":
                    search();
                    break;
                case "WRITE_SPR":
                    FindAllChildren<Controller>(false).ForEach(c => c.WriteSpr());
                    break;
                default:
                    // Every other action, unknown ones included, is handed to SprParser along with
                    // this object's sender.
                    SprParser.Get().OnDynamic(message, this.MessageSender);
                    break;
            }
        }
    }
}
