using DRAREREX.Misc;
using JaldeRen;
using SharpHandlers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace RalroFen
{
    /// <summary>
    /// The driver's view of the core: its directory (users, levels, departments through SprParser,
    /// filled from the root's INIT and the SPR dynamic messages), the tree objects of this driver,
    /// and the creation or update of tree objects, levels and users in the core, each awaited until
    /// the core sends the object back.
    /// </summary>
    internal class Core
    {
        /// <summary>How long a creation waits for the core to send the new object back.</summary>
        internal static TimeSpan ReplyTimeout = TimeSpan.FromSeconds(30);

        static readonly Core s_instance = new Core();

        readonly object _sync = new object();
        readonly List<AceTreeBase> _objects = new List<AceTreeBase>();
        readonly List<Action> _waiters = new List<Action>();
        IMessageSender _sender;

        internal Guid RootGuid { get; private set; }

        internal static Core Get() => s_instance;

        private Core()
        {
        }

        internal void Initialize(IMessageSender sender, Guid rootGuid)
        {
            _sender = sender;
            RootGuid = rootGuid;
        }

        /// <summary>The root's configuration message: the full directory.</summary>
        internal void Update(Msg message)
        {
            SprParser.Get().ParseSPRConfig(message);
            notify();
        }

        /// <summary>A directory change from the core (SETUP_PERSON, SETUP_LEVEL, ...).</summary>
        internal void ProcessSprDynamic(Msg message)
        {
            if (SprParser.Get().OnDynamic(message, _sender))
                notify();
        }

        #region Tree objects

        internal void TreeObjectInitialized(AceTreeBase obj)
        {
            lock (_sync)
                if (!_objects.Contains(obj)) _objects.Add(obj);
            notify();
        }

        internal void TreeObjectChanged(AceTreeBase obj, Msg oldParams) => notify();

        internal void TreeObjectDeleted(AceTreeBase obj)
        {
            lock (_sync) _objects.Remove(obj);
            notify();
        }

        /// <summary>The objects of exactly this type (a Reader derives from AMCIO but is not one of the I/O devices).</summary>
        internal List<T> GetObjects<T>(Func<T, bool> match = null) where T : AceTreeBase
        {
            lock (_sync)
                return _objects.Where(o => o.GetType() == typeof(T)).Cast<T>().Where(o => match == null || match(o)).ToList();
        }

        internal T GetBisObject<T>(string bisId) where T : AceTreeBase
            => GetObjects<T>(o => o.DrarerexParams.GetParam("bis_id") == bisId).FirstOrDefault();

        internal IEnumerable<Authorization> GetAuthorizations() => GetObjects<Authorization>();

        /// <summary>Ids of the core departments that person classes place their persons in.</summary>
        internal IEnumerable<string> GetAssignedDepartments()
            => GetObjects<PersonClass>(pc => !string.IsNullOrWhiteSpace(pc.DepartmentId)).Select(pc => pc.DepartmentId).Distinct();

        /// <summary>
        /// Updates the object of type T with this bis_id, or asks the core to create it under the
        /// parent, and returns it once the core has set it up.
        /// </summary>
        internal async Task<T> CreateOrUpdateTreeAsync<T>(AceTreeBase parent, Dictionary<string, object> parms) where T : AceTreeBase
        {
            var bisId = parms.GetBisId();
            var existing = GetBisObject<T>(bisId);
            if (existing != null)
            {
                if (parms.Any(p => existing.DrarerexParams.GetParam(p.Key) != Convert.ToString(p.Value)))
                    existing.UpdateObject(parms);
                return existing;
            }
            // The classes carry either this part's attribute or the SDK's (MAC, PersonClass).
            var coreType = typeof(T).GetCustomAttribute<IntellectObjectAttribute>()?.CoreType
                ?? typeof(T).GetCustomAttribute<DRAREREX.Runtime.IntellectObjectAttribute>().Type;
            var parentId = parent.CoreId;
            TreeBase.SendMessage(CoreMessageHelper.GetCreateObjectMessage(coreType, parentId, parms));
            return await waitFor(() => GetBisObject<T>(bisId), CancellationToken.None);
        }

        #endregion

        #region Directory

        internal User GetUser(Guid guid)
        {
            if (guid == Guid.Empty) return null;
            var parser = SprParser.Get();
            return parser?.IntellectUsers.Values.FirstOrDefault(u => !u.IsOld && hasGuid(u, guid));
        }

        static bool hasGuid(User user, Guid guid)
        {
            string text;
            return user.ExtendedParams != null && user.ExtendedParams.TryGetValue("guid", out text) && Guid.TryParse(text, out var g) && g == guid;
        }

        internal IEnumerable<User> GetUsers() => SprParser.Get().IntellectUsers.Values.Where(u => !u.IsOld).ToList();

        internal Level GetLevel(string bisId, string bisType)
            => SprParser.Get().IntellectLevels.Values.FirstOrDefault(l => l.ExtendedParams != null
                && l.ExtendedParams.ContainsKey("bis_id") && l.GetBisId() == bisId && l.GetLevelType() == bisType);

        /// <summary>Updates the core level with this bis_id and bis_type, or creates it, and returns it as the core sends it back.</summary>
        internal async Task<Level> CreateOrUpdateLevelAsync(Dictionary<string, object> parms, CancellationToken cancellationToken)
        {
            var bisId = parms.GetBisId();
            var bisType = parms.GetLevelType();
            var level = GetLevel(bisId, bisType);
            if (level != null)
            {
                TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage("ACCESS_LEVEL", level.Number.ToString(), parms));
                return level;
            }
            TreeBase.SendMessage(CoreMessageHelper.GetCreateObjectMessage("ACCESS_LEVEL", string.Empty, parms));
            return await waitFor(() => GetLevel(bisId, bisType), cancellationToken);
        }

        /// <summary>
        /// Updates the core user with the person's guid, or creates it in the department, writing
        /// this root's person class into its bis_parms; returns the user as the core sends it back.
        /// </summary>
        internal async Task<User> CreateOrUpdateUserAsync(Dictionary<string, object> parms, string departmentId, Infrastructure.BISParms classParam, CancellationToken cancellationToken)
        {
            var guid = parms.GetGuid();
            var user = GetUser(guid);
            var p = new Dictionary<string, object>(parms);
            p["guid"] = guid.ToString();
            p.SetClassParam(RootGuid, classParam, user);
            if (user != null)
            {
                TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage("PERSON", user.Id, p));
                return user;
            }
            TreeBase.SendMessage(CoreMessageHelper.GetCreateObjectMessage("PERSON", departmentId, p));
            return await waitFor(() => GetUser(guid), cancellationToken);
        }

        #endregion

        void notify()
        {
            Action[] waiters;
            lock (_sync) waiters = _waiters.ToArray();
            foreach (var w in waiters) w();
        }

        /// <summary>Completes once find returns an object (checked on every change the core sends), or fails after ReplyTimeout.</summary>
        async Task<T> waitFor<T>(Func<T> find, CancellationToken cancellationToken) where T : class
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Action check = () =>
            {
                var found = find();
                if (found != null) tcs.TrySetResult(found);
            };
            lock (_sync) _waiters.Add(check);
            try
            {
                check();
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                using (cts.Token.Register(() => tcs.TrySetCanceled()))
                {
                    cts.CancelAfter(ReplyTimeout);
                    try { return await tcs.Task; }
                    catch (TaskCanceledException) when (!cancellationToken.IsCancellationRequested)
                    {
                        throw new TimeoutException("The core did not send the object back");
                    }
                }
            }
            finally
            {
                lock (_sync) _waiters.Remove(check);
            }
        }
    }
}
