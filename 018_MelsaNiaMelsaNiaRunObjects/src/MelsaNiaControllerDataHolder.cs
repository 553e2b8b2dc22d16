/*
 * Keeps the shared working state of one controller connection: concurrent queues of pending
 * messages and directory commands, a time-ordered set of delayed reactions, the link state, and
 * settings read from the protected parameter objects of the base class. Other code fills the
 * queues and the delayed set, and a thread field with a volatile stop flag lets a processing loop
 * be told to end. UpdateState publishes link changes as events and queues setup messages whenever
 * the link reaches LINK_SET. The database helpers build a MySQL connection string from the
 * parameters and upload a file over FTP or SSH. They then write a command code to a table field
 * and poll that field until it holds the matching end code.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Properties;
using SharpHandlers;

namespace MelsaNia.MelsaNiaRun.Objects
{
    internal class MelsaNiaControllerDataHolder : BaseObject
    {
        internal const string PARAM_DISABLE_USER_SYNC = ControllerParams.DISABLE_USER_SYNC;
        internal const string PARAM_DISABLE_LEVEL_SYNC = ControllerParams.DISABLE_LEVEL_SYNC;
        internal byte _seq;
        /// <summary>
        /// Accessed from several threads, hence ConcurrentQueue; UpdateState both appends to it and
        /// rotates it.
        /// </summary>
        protected readonly ConcurrentQueue<Msg> _reacts = new ConcurrentQueue<Msg>();
        protected readonly ConcurrentQueue<BaseSprCommand> _sprCommands = new ConcurrentQueue<BaseSprCommand>();
        /// <summary>
        /// Ordered by DelayedReactComparer, so First() is the entry the comparer sorts lowest;
        /// SortedSet is not thread-safe, so every access below locks the set itself, and an entry
        /// the comparer treats as equal to an existing one is not added.
        /// </summary>
        private readonly SortedSet<DelayedReact> _delayedReacts = new SortedSet<DelayedReact>(new DelayedReactComparer());
        protected readonly ProtectedObject<Msg> _systemSettings;

        protected IVersionSpecific _versionSpecific;
        protected Thread _thread;
        /// <summary>
        /// volatile so a write from one thread is seen by the loop thread without taking a lock.
        /// </summary>
        protected volatile bool _stopThread;

        /// <summary>
        /// Guards only _linkState through the State property; _updating and _addInfo are written
        /// without it.
        /// </summary>
        protected object _privateDataGuard = new object();
        private LinkState _linkState = LinkState.LINK_WAITING;
        private bool _updating;
        private string _addInfo;
        /// <summary>
        /// Settings messages that UpdateState replays as INIT when the link returns from LINK_LOST.
        /// </summary>
        protected List<Msg> _objectSettings = new List<Msg>();

        internal MelsaNiaControllerDataHolder(IntellectMessageHandler messageHandler, ProtectedObject<Msg> systemSettings)
            : base(messageHandler)
        {
            _systemSettings = systemSettings;
        }

        internal bool StopThread
        {
            get { return _stopThread; }
            set { _stopThread = value; }
        }

        internal ProtectedObject<Msg> SystemSettings
        {
            get { return _systemSettings; }
        }

        internal ConcurrentQueue<Msg> Reacts
        {
            get { return _reacts; }
        }

        internal ConcurrentQueue<BaseSprCommand> SprCommands
        {
            get { return _sprCommands; }
        }

        internal void AddDelayedReact(DelayedReact dr)
        {
            lock (_delayedReacts)
            {
                _delayedReacts.Add(dr);
            }
        }

        /// <summary>
        /// Returns how many entries were discarded; e.g. 3 pending reactions give 3 and leave the
        /// set empty.
        /// </summary>
        internal int ClearDelayedReact()
        {
            lock (_delayedReacts)
            {
                int result = _delayedReacts.Count;
                _delayedReacts.Clear();
                return result;
            }
        }

        /// <summary>
        /// Only the earliest entry is examined: if its BeginAfter is already past it is removed and
        /// true is returned. Otherwise false is returned with delayedReact still set to that entry,
        /// which stays in the set. E.g. first entry due at 10:00:05 with the clock at 10:00:03
        /// gives false, so callers must ignore the out value on false.
        /// </summary>
        internal bool TryGetDelayedReact(out DelayedReact delayedReact)
        {
            lock (_delayedReacts)
            {
                if (_delayedReacts.Count == 0)
                {
                    delayedReact = null;
                    return false;
                }

                delayedReact = _delayedReacts.First();
                if (delayedReact.BeginAfter < DateTime.Now)
                {
                    _delayedReacts.Remove(delayedReact);
                    return true;
                }

                return false;
            }
        }

        internal MessageSenderWrapper EventSender
        {
            get { return _messageSender; }
        }

        internal ProtectedObject<Msg> Params
        {
            get { return _params; }
        }

        internal ProtectedObject<Msg> OldParams
        {
            get { return _oldParams; }
        }

        internal LinkState State
        {
            get { lock (_privateDataGuard) return _linkState; }
            set { lock (_privateDataGuard) _linkState = value; }
        }

        internal bool Updating
        {
            get { return _updating; }
        }

        internal string AddInfo
        {
            get { return _addInfo; }
        }

        internal bool IsAllLogLevel
        {
            // With no parameters loaded the logger's debug setting decides; otherwise the system
            // setting _log_level must be exactly the string "6".
            get
            {
                if (_params.Value == null) return Program.Log.IsDebugEnabled;
                return SystemSettings.Value.GetParam("_log_level") == "6";
            }
        }

        /// <summary>
        /// Gives defaultValue when no parameters are loaded, when the value is zero or negative, or
        /// when reading it throws (the error is logged). E.g. _db_conn_timeout of 0 gives 15 in
        /// BuildConnectionString.
        /// </summary>
        internal int TryGetPositiveIntegerParam(string paramName, int defaultValue)
        {
            if (_params.Value == null) { return defaultValue; }
            try
            {
                int result = _params.Value.GetParamAsInt32(paramName);
                return result > 0 ? result : defaultValue;
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to get param: {0} Exception: {1}", paramName, e.ToString());
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns early when the state and the updating flag are unchanged and either addInfo is
        /// unchanged or the link is LINK_SET. So while linked, a new addInfo alone is not
        /// published.
        /// </summary>
        internal void UpdateState(LinkState newState, bool updating, string addInfo = null)
        {
            if ((State == newState && Updating == updating) && (AddInfo == addInfo || State == LinkState.LINK_SET))
            {
                return;
            }

            // oldState and the versionSpecific copy are taken before any change, so the LINK_LOST
            // to LINK_SET test and the final SendStateToIntellect still see the values from before
            // _versionSpecific may be cleared.
            LinkState oldState = State;
            IVersionSpecific versionSpecific = _versionSpecific;
            if (State != newState || AddInfo != addInfo)
            {
                State = newState;
                _addInfo = addInfo;
                // _params.Value is dereferenced without a check, so parameters must be loaded
                // before any state change.
                SendEvent(_params.Value.SourceType, _params.Value.SourceId, State.ToString(), addInfo);
                if (_versionSpecific != null) { _versionSpecific.OnLinkStateChanged(); }
                // Any state other than LINK_SET drops the version-specific handler, after it has
                // been notified above.
                if (State != LinkState.LINK_SET)
                {
                    _versionSpecific = null;
                }

                // Reconnect after a loss: each stored settings message is relabelled INIT in place
                // and appended, then the queue is rotated until the first of them is at the head.
                // E.g. [A, B] plus [S1, S2] becomes [A, B, S1, S2], then [S1, S2, A, B]. The
                // replayed settings thus come out before what was waiting. counter limits the
                // rotation to the queue length taken before it starts, so the loop ends even if
                // firstMessage is never seen.
                if (oldState == LinkState.LINK_LOST && State == LinkState.LINK_SET && _objectSettings.Count > 0)
                {
                    Msg firstMessage = _objectSettings[0];
                    _objectSettings.ForEach((os) => { os.Action = "INIT"; });
                    _objectSettings.ForEach((os) => _reacts.Enqueue(os));
                    Msg tmp;
                    var counter = _reacts.Count;
                    while (_reacts.TryPeek(out tmp) && counter-- > 0)
                    {
                        if (tmp == firstMessage) break;
                        if (_reacts.TryDequeue(out tmp)) _reacts.Enqueue(tmp);
                    }
                }

                // Each entry into LINK_SET queues a firmware-info request and an id sync behind
                // everything already queued, including replayed settings.
                if (newState == LinkState.LINK_SET)
                {
                    _reacts.Enqueue(new Msg(_params.Value.SourceType, _params.Value.SourceId, "GET_READER_FIRMWARE_INFO"));
                    _reacts.Enqueue(new Msg(_params.Value.SourceType, _params.Value.SourceId, "SYNC_IDS"));
                }
            }

            // The updating flag is stored even when it was the only thing that changed.
            _updating = updating;
            if (versionSpecific != null) { versionSpecific.SendStateToIntellect(); }
        }

        /// <summary>
        /// Host and port come from _ip and _db_port, while the database name and login are fixed
        /// here; the timeouts fall back to 15 and 30 seconds when unset or non-positive.
        /// </summary>
        internal string BuildConnectionString()
        {
            var ip = Params.Value.GetParam("_ip");
            var port = Params.Value.GetParam("_db_port");
            var dbName = "dbNAS";
            var login = "dbUser";
            var pwd = "<db-password>";
            var connTimeout = TryGetPositiveIntegerParam("_db_conn_timeout", 15);
            var cmdTimeout = TryGetPositiveIntegerParam("_db_command_timeout", 30);
            return string.Format("SERVER={0};PORT={1};DATABASE={2};UID={3};PASSWORD={4};" +
                "Connection Timeout={5};default command timeout={6};SslMode=None;",
                ip, port, dbName, login, pwd, connTimeout, cmdTimeout);
        }

        /// <summary>
        /// Three-valued result: null when the local file does not exist, false when the upload, the
        /// field write or the wait fails, and true once WaitUntilFwBeInstalled accepts the end
        /// code.
        /// </summary>
        internal bool? CopyFileAndWaitUntilInstalled(MySqlConnection dbConnection, string sourceDirectory, string fileName, int commandValue)
        {
            if (!System.IO.File.Exists(System.IO.Path.Combine(sourceDirectory, fileName))) return null;

            var ip = Params.Value.GetParam("_ip");
            var useSsh = Params.Value.GetParamAsInt32("_use_ssh");
            var sshPrivateKey = Params.Value.GetParam("_ssh_private_key");
            // The key may be stored Base64-encoded; it is decoded only when it passes the Base64
            // check.
            if (Base64.IsBase64(sshPrivateKey)) sshPrivateKey = Base64.DecodeFrom64(sshPrivateKey);
            // Passes true for the SSH variant only when _use_ssh is exactly 1.
            var ftpUtils = BaseFtpUtils.Create(ip, useSsh == 1, "NDRintll", sshPrivateKey);
            if (!ftpUtils.CopyFileToFtp(fileName, sourceDirectory)) return false;

            string fileFullPath = System.IO.Path.Combine(sourceDirectory, fileName);
            SendInfoMessage(string.Format(Resources.FileUploadedSuccessfully, fileFullPath));

            // The command code goes into extOpt of kdUpdateConf; WaitUntilFwBeInstalled reads the
            // same field back.
            if (!DbUtils.UpdateField(dbConnection, "kdUpdateConf", "extOpt", commandValue)) return false;
            return WaitUntilFwBeInstalled(dbConnection, commandValue);
        }

        /// <summary>
        /// Polls kdUpdateConf.extOpt once a second for at most 15 minutes. E.g. commandValue 3:
        /// reads of 3 or 103 mean still in progress, the first other value ends the loop, and only
        /// 203 gives true. A null or non-numeric read, or the time limit, gives false. The skip
        /// flag makes it return true at once.
        /// </summary>
        internal bool WaitUntilFwBeInstalled(MySqlConnection dbConnection, int commandValue)
        {
            if (SkipWaitingForUpdate()) return true;

            int commandValueStart = commandValue + 100;
            int commandValueEnd = commandValue + 200;
            DateTime tsStart = DateTime.Now;
            string newReadValue = null;
            int newReadIntValue = 0;
            while (true)
            {
                if ((DateTime.Now - tsStart).TotalMinutes > 15) return false;
                Thread.Sleep(1000);
                newReadValue = DbUtils.ReadField(dbConnection, "kdUpdateConf", "extOpt");
                if (newReadValue == null) return false;
                if (!int.TryParse(newReadValue, out newReadIntValue)) return false;
                if (newReadIntValue == commandValueStart || newReadIntValue == commandValue)
                {
                    Program.Log.InfoFormat("Still {0}...", newReadIntValue);
                    continue;
                }
                else break;
            }

            if (newReadIntValue == commandValueEnd) return true;
            Program.Log.ErrorFormat("Wrong extOpt value was received: {0}", newReadIntValue);
            return false;
        }

        /// <summary>
        /// Each key is written with SetParam on the current parameters message; keys not listed are
        /// left as they are.
        /// </summary>
        internal void UpdateParams(Dictionary<string, object> newParams)
        {
            foreach (var kvp in newParams)
            {
                _params.Value.SetParam(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// With the skip flag set the pause is a fixed 10 seconds whatever delayMs is; otherwise it
        /// sleeps delayMs.
        /// </summary>
        internal void WaitingForUpdate(int delayMs)
        {
            if (SkipWaitingForUpdate())
            {
                Thread.Sleep(10000);
                return;
            }

            Thread.Sleep(delayMs);
        }

        /// <summary>
        /// Reads the module registration value skip_waiting_for_update with default "0"; only the
        /// exact string "1" counts.
        /// </summary>
        internal bool SkipWaitingForUpdate()
        {
            return JaldeRen.ModuleRegInfo.GetValue("skip_waiting_for_update", "0") == "1";
        }
    }

    /// <summary>
    /// Value of five flags compared field by field. Equals(MelsaNiaState) boxes and goes through
    /// Equals(object), which also rejects null and other types.
    /// </summary>
    internal struct MelsaNiaState
    {
        internal bool Tmp;
        internal bool Ac;
        internal bool Bat;
        internal bool Dr;
        internal bool Dec;

        public bool Equals(MelsaNiaState other)
        {
            return Equals((object)other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (GetType() != obj.GetType()) return false;
            var s = (MelsaNiaState)obj;
            return (s.Tmp == Tmp && s.Ac == Ac && s.Bat == Bat && s.Dr == Dr && s.Dec == Dec);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(MelsaNiaState c1, MelsaNiaState c2)
        {
            return c1.Equals(c2);
        }

        public static bool operator !=(MelsaNiaState c1, MelsaNiaState c2)
        {
            return !c1.Equals(c2);
        }
    }
}
