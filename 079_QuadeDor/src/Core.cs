using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    /// <summary>
    /// The driver's view of the core: creates, updates and deletes its objects and directory records
    /// by messages, and indexes the devices and doors of the tree by their service token. A creation
    /// completes when the core has set the new object up (its INIT reached the tree).
    /// </summary>
    internal class Core
    {
        /// <summary>How long a creation waits for the core to send the new object back.</summary>
        internal static TimeSpan ReplyTimeout = TimeSpan.FromSeconds(30);

        static readonly Dictionary<Type, string> s_coreTypes = new Dictionary<Type, string>
        {
            { typeof(Device), Device.TYPE },
            { typeof(Door), Door.TYPE },
        };

        internal static Core Instance { get; } = new Core();

        internal TokenIndex TokenIndex { get; } = new TokenIndex();

        Core()
        {
        }

        /// <summary>Asks the core for an object of type T under parentId; parms carry its "token".</summary>
        internal async Task<T> CreateAsync<T>(string parentId, Dictionary<string, object> parms, CancellationToken token) where T : CommonTreeBase
        {
            var objectToken = Convert.ToInt32(parms["token"]);
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                cts.CancelAfter(ReplyTimeout);
                var created = TokenIndex.WaitFor<T>(objectToken, cts.Token);
                TreeBase.SendMessage(CoreMessageHelper.GetCreateObjectMessage(s_coreTypes[typeof(T)], parentId, parms));
                try
                {
                    return await created;
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    throw new TimeoutException(string.Format("The core did not create {0} {1}", s_coreTypes[typeof(T)], objectToken));
                }
            }
        }

        /// <summary>Completes when the core has sent the object's new parameters back (SET_PARAMS).</summary>
        internal Task UpdateAsync(TreeBase obj, Dictionary<string, object> parms, CancellationToken token)
            => update(obj.CoreType, obj.CoreId, parms, () => obj.DrarerexParams.GetParam, token);

        /// <summary>
        /// The directory records complete when the core has sent the record back (SETUP_TIMEZONE,
        /// SETUP_LEVEL, SETUP_DEPARTMENT, SETUP_PERSON) with the new values: a later write reads
        /// them (an access group the token of its schedules).
        /// </summary>
        internal Task UpdateAsync(Timezone timezone, Dictionary<string, object> parms, CancellationToken token)
            => update("TIME_ZONE", timezone.Number.ToString(), parms,
                () => recordParams(SprParser.Get().IntellectTimeZones, timezone.Number, t => t.ExtendedParams), token);

        internal Task UpdateAsync(Level level, Dictionary<string, object> parms, CancellationToken token)
            => update("LEVEL", level.Number.ToString(), parms,
                () => recordParams(SprParser.Get().IntellectLevels, level.Number, l => l.ExtendedParams), token);

        internal Task UpdateAsync(Department department, Dictionary<string, object> parms, CancellationToken token)
            => update("DEPARTMENT", department.Id, parms,
                () => recordParams(SprParser.Get().IntellectDepartments, department.Id, d => d.ExtendedParams), token);

        internal Task UpdateAsync(User user, Dictionary<string, object> parms, CancellationToken token)
            => update("PERSON", user.Id, parms,
                () => recordParams(SprParser.Get().IntellectUsers, user.Id, u => u.ExtendedParams), token);

        /// <summary>The core removes the object and sends its DELETE back to the tree.</summary>
        internal Task DeleteAsync(TreeBase obj, CancellationToken token)
        {
            TreeBase.SendMessage(CoreMessageHelper.GetDeleteObjectMessage(obj.CoreType, obj.CoreId));
            return Task.FromResult(0);
        }

        /// <summary>Something the core sent has reached the tree or the directory: waiting updates look again.</summary>
        internal void Notify()
        {
            Action[] waiters;
            lock (_waiters) waiters = _waiters.ToArray();
            foreach (var w in waiters) w();
        }

        readonly List<Action> _waiters = new List<Action>();

        static Func<string, string> recordParams<K, V>(System.Collections.Concurrent.ConcurrentDictionary<K, V> records, K key,
            Func<V, IReadOnlyDictionary<string, string>> extendedParams)
        {
            V record;
            if (!records.TryGetValue(key, out record)) return null;
            var parms = extendedParams(record);
            return name => { string value; return parms != null && parms.TryGetValue(name, out value) ? value : null; };
        }

        async Task update(string type, string id, Dictionary<string, object> parms, Func<Func<string, string>> current, CancellationToken token)
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Action check = () =>
            {
                var read = current();
                if (read != null && parms.All(p => read(p.Key) == Convert.ToString(p.Value))) tcs.TrySetResult(true);
            };
            lock (_waiters) _waiters.Add(check);
            try
            {
                TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage(type, id, parms));
                check();
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
                using (cts.Token.Register(() => tcs.TrySetCanceled()))
                {
                    cts.CancelAfter(ReplyTimeout);
                    try { await tcs.Task; }
                    catch (OperationCanceledException) when (!token.IsCancellationRequested)
                    {
                        throw new TimeoutException(string.Format("The core did not update {0} {1}", type, id));
                    }
                }
            }
            finally
            {
                lock (_waiters) _waiters.Remove(check);
            }
        }
    }

    /// <summary>The devices and doors of the tree, found by type and service token.</summary>
    internal class TokenIndex
    {
        readonly object _sync = new object();
        readonly List<CommonTreeBase> _objects = new List<CommonTreeBase>();
        readonly List<Action> _waiters = new List<Action>();

        internal void Add(CommonTreeBase obj)
        {
            Action[] waiters;
            lock (_sync)
            {
                if (!_objects.Contains(obj)) _objects.Add(obj);
                waiters = _waiters.ToArray();
            }
            foreach (var w in waiters) w();
        }

        internal void Remove(CommonTreeBase obj)
        {
            lock (_sync) _objects.Remove(obj);
        }

        internal T Find<T>(int token) where T : CommonTreeBase
        {
            lock (_sync)
                return _objects.OfType<T>().FirstOrDefault(o => o.ObjectToken == token);
        }

        internal bool Contains<T>(int token) where T : CommonTreeBase => Find<T>(token) != null;

        /// <summary>Completes with the T of this token once it is in the index.</summary>
        internal async Task<T> WaitFor<T>(int token, CancellationToken cancellationToken) where T : CommonTreeBase
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Action check = () =>
            {
                var found = Find<T>(token);
                if (found != null) tcs.TrySetResult(found);
            };
            lock (_sync) _waiters.Add(check);
            try
            {
                check();
                using (cancellationToken.Register(() => tcs.TrySetCanceled()))
                    return await tcs.Task;
            }
            finally
            {
                lock (_sync) _waiters.Remove(check);
            }
        }
    }
}
