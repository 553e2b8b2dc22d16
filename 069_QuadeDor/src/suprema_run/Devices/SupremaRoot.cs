using DRAREREX.Log;
using DRAREREX.Module.ModulesManager;
using DRAREREX.Misc;
using Newtonsoft.Json.Linq;
using JaldeRen;
using JaldeRen.Extensions;
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using DRAREREX.Module.DataBaseManager;
using QuadeDor.suprema_run.SDK.Base.Data;
using QuadeDor.suprema_run.UsersExtractor;
using QuadeDor.suprema_run.UserExtractor;

namespace QuadeDor.suprema_run.Devices
{
    /// <summary>
    /// Root of the device tree: relays configuration changes and commands from the monitoring
    /// platform to every SupremaSlave below it, and holds the shared initialization flag.
    /// </summary>
    class SupremaRoot : TreeBase
    {
        #region Constructors

        /// <summary>
        /// Subscribes to the shared SprParser singleton, so every path that tears this node down
        /// must unsubscribe again in release() or the parser keeps calling into a dead tree.
        /// </summary>
        public SupremaRoot(string id, CreateChildDelegate creator) : base(id, creator, true, false)
        {
            SprParser.Get().OnTimeZoneDynamic += onTimeZoneDynamic;
            SprParser.Get().OnLevelDynamic += onLevelDynamic;
            SprParser.Get().OnUserDynamic += onUserDynamic;

            // Inited is static, so a new root starts gated even if a previous instance had already
            // passed its checks.
            Inited = false;
        }

        #endregion

        #region Protected Methods

        protected override void onInit(Msg message)
        {
            // The configuration must be parsed before CHECK_INITS goes out, because hosts will
            // push time zones, levels and users to terminals as soon as INITS_PASSED arrives.
            SprParser.Get().ParseSPRConfig(message, "time_zones", "access_levels", "accounts",
                "departments", "holidays");

            SendMessage("CHECK_INITS");
        }

        protected override void onMessage(Msg message)
        {
            // Until INITS_PASSED arrives every other command is dropped, not queued, so a command
            // sent earlier has to be sent again.
            if (Inited == false)
            {
                if (message.Action == "INITS_PASSED")
                {
                    Inited = true;

                    // Hosts deliberately skip their own onInit and connect only here, after the
                    // root confirms initialization.
                    FindAllChildren<SupremaHost>(false).ForEach(h => { h.PostInit(); });
                }
                return;
            }

            switch (message.Action)
            {
                case "WRITE_USERS":
                    writeUsers(message);
                    break;

                case "WRITE_USERS_DEVICE":
                    writeUsersDevice(message);
                    break;

                case "GET_EVENTS":
                    getEvents(message);
                    break;

                case "GET_EVENTS_DEVICE":
                    getEventsDevice(message);
                    break;

                case "IMPORT_USERS_FROM_DB":
                    readUsersFromDB(message);
                    break;

                default:
                    // Anything not handled above is treated as a configuration change and handed
                    // to the parser, which raises the typed dynamic events below.
                    SprParser.Get().OnDynamic(message, MessageSender);
                    break;
            }
        }

        protected override void onDelete()
        {
            release();
        }

        protected override void onDisable()
        {
            release();
        }
        #endregion

        /// <summary>
        /// Unsubscribing twice is harmless because removing an unattached handler from an event is
        /// a no-op; delete, disable and Release may all reach this.
        /// </summary>
        private void release()
        {
            SprParser.Get().OnTimeZoneDynamic -= onTimeZoneDynamic;
            SprParser.Get().OnLevelDynamic -= onLevelDynamic;
            SprParser.Get().OnUserDynamic -= onUserDynamic;
        }

        #region Public Methods

        public override void Release()
        {
            base.Release();
            release();
        }

        #endregion

        #region External Events

        internal static bool Inited { get; private set; }

        #endregion

        public void UpdateUserTemplate(User user)
        {
            FindAllChildren<SupremaSlave>(true).ForEach(x => { x.UpdateUser(user); });
        }

        #region Private Methods

        #region SPR Dynamics

        private void onTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
        {
            onDynamic(e,
                (x, y) => { x.AddTimeZone(y); },
                (x, y) => { x.DeleteTimeZone(y); },
                (x, y, u) => { x.UpdateTimeZone(u); },
                (x, y) => x.Number == y.Number);
        }

        private void onLevelDynamic(object sender, DynamicArgs<Level> e)
        {
            onDynamic(e,
                (x, y) => { x.AddAccessLevel(y); },
                (x, y) => { x.DeleteAccessLevel(y); },
                (x, y, u) => { x.UpdateAccessLevel(u); },
                (x, y) => x.Number == y.Number);
        }

        private void onUserDynamic(object sender, DynamicArgs<User> e)
        {
            onDynamic(e,
                (x, y) => { x.AddUser(y); },
                (x, y) => { x.DeleteUser(y); },
                (x, y, u) => { x.UpdateUser(u); },
                (x, y) => x.Id == y.Id);
        }

        /// <summary>
        /// Classifies a change by which side is null: only new means added, only old means deleted,
        /// both means updated. The update branch runs only when compare says both sides are the
        /// same object, by Number or Id; otherwise nothing is sent to the terminals.
        /// </summary>
        private void onDynamic<T>(DynamicArgs<T> e, Action<SupremaSlave, T> addFunc,
            Action<SupremaSlave, T> deleteFunc, Action<SupremaSlave, T, T> updateFunc, Func<T, T, bool> compare)
        {
            // A change with neither side carries nothing to apply.
            if (e.ObjNew == null && e.ObjOld == null)
                return;

            if (e.ObjOld == null && e.ObjNew != null)
            {
                FindAllChildren<SupremaSlave>(true).ForEach(x => { addFunc(x, e.ObjNew); });
            }
            else if (e.ObjOld != null && e.ObjNew == null)
            {
                FindAllChildren<SupremaSlave>(true).ForEach(x => { deleteFunc(x, e.ObjOld); });
            }
            else if (compare(e.ObjOld, e.ObjNew) == true)
            {
                // The update callback receives both versions, but the handlers above use only the
                // new one.
                FindAllChildren<SupremaSlave>(true).ForEach(x => { updateFunc(x, e.ObjOld, e.ObjNew); });
            }
        }

        #endregion SPR Dynamics

        #region Device operation

        private void writeUsers(Msg msg)
        {
            // The configuration is re-parsed from this message so terminals get the data it
            // carries rather than what was parsed earlier.
            SprParser.Get().ParseSPRConfig(msg, "time_zones", "access_levels", "accounts", "departments", "holidays");
            FindAllChildren<SupremaSlave>(true).ForEach(x => x.WriteAllUsers());
        }

        private void writeUsersDevice(Msg msg)
        {
            SprParser.Get().ParseSPRConfig(msg, "time_zones", "access_levels", "accounts", "departments", "holidays");

            var objectType = msg.GetParam("write_users_type");
            var objectId = msg.GetParam("write_users_id");

            // If no slave matches the type and id the command does nothing and nothing is reported
            // back.
            var child = FindFirstChild<SupremaSlave>(x => x.CoreType == objectType && x.CoreId == objectId, true);
            child.NotNull(x => x.WriteAllUsers());
        }

        private void getEvents(Msg msg)
        {
            DateTime begin, end;
            if (parseDateTime(msg, "date_time_begin", "date_time_end", out begin, out end) == false)
                return;

            FindAllChildren<SupremaSlave>(true).ForEach(x => { x.GetCustomEvents(begin, end); });
        }

        private void getEventsDevice(Msg msg)
        {
            DateTime begin, end;
            if (parseDateTime(msg, "date_time_begin", "date_time_end", out begin, out end) == false)
                return;

            var objectType = msg.GetParam("get_events_type");
            var objectId = msg.GetParam("get_events_id");

            var child = FindFirstChild<SupremaSlave>(x => x.CoreType == objectType && x.CoreId == objectId, true);
            child.NotNull(x => x.GetCustomEvents(begin, end));
        }

        #endregion

        #region DB Operation

        private void readUsersFromDB(Msg msg)
        {
            SendMessage("SYSTEM_MESSAGE", "Users import started");

            // The messages name db_index_field while the parameter checked is index_field; the
            // text is kept as it stands.
            if (!msg.ContainsParam("index_field"))
            {
                SendMessage("SYSTEM_MESSAGE", "Users import failed: not found \"db_index_field\"");
                return;
            }

            if (!msg.ContainsParam("department_id"))
            {
                SendMessage("SYSTEM_MESSAGE", "Users import failed: not found \"department_id\"");
                return;
            }

            var serverAddress = msg.GetParam("server_address").Default("(local)");
            var databaseName = msg.GetParam("database_name").Default("BioStar");
            var login = msg.GetParam("login").Default("sa");
            var password = msg.GetParam("password").Default("");
            // The platform index is shifted by 4 before it reaches the extractor, so an
            // index_field of 6 becomes 2.
            var indexField = msg.GetParamAsInt32("index_field") - 4;
            var departmentId = msg.GetParam("department_id");

            Dictionary<string, UserData> users;
            if (!DBUserExtractor.Extract(serverAddress, databaseName, login, password, indexField, out users))
            {
                SendMessage("SYSTEM_MESSAGE", "Users import failed");
                return;
            }

            var messages = SAUserToIntellect.Convert(this, departmentId, users);
            // Sending happens on a pool thread so the message handler returns at once; the 100 ms
            // pause between messages spaces them out, so 500 imported users take at least 50
            // seconds before success is reported.
            ThreadPool.QueueUserWorkItem(o =>
            {
                ((IEnumerable<Msg>)o).ForEach(x =>
                {
                    SendMessage(x);
                    Thread.Sleep(100);
                });

                SendMessage("SYSTEM_MESSAGE", "Users import succeeded");
            }, messages);
        }

        #endregion

        #region Common

        /// <summary>
        /// Both dates go through DateTime.TryParse with the current culture. The failure text
        /// always names GET_EVENTS, also for the per-device command, and no check is made that
        /// begin precedes end.
        /// </summary>
        private bool parseDateTime(Msg msg, string paramBegin, string paramEnd, out DateTime resultBegin, out DateTime resultEnd)
        {
            resultBegin = DateTime.MinValue;
            resultEnd = DateTime.MinValue;

            if (!DateTime.TryParse(msg.GetParam(paramBegin), out resultBegin))
            {
                SendMessage("SYSTEM_MESSAGE", $"Command GET_EVENTS failed. " +
                                              $"Invalid param \"{paramBegin}\"");
                return false;
            }

            if (!DateTime.TryParse(msg.GetParam(paramEnd), out resultEnd))
            {
                SendMessage("SYSTEM_MESSAGE", $"Command GET_EVENTS failed. " +
                                              $"Invalid param \"{paramEnd}\"");
                return false;
            }

            return true;
        }

        #endregion Common

        #endregion Private Methods
    }
}
