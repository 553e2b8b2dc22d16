using JaldeRen;
using RalroFen.ACE;
using RalroFen.Infrastructure;
using RalroFen.run.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RalroFen
{
    /// <summary>
    /// Writes the core's directory to the access engine: persons (or visitors) with their cards and
    /// authorizations, matched by the guid kept in the engine's sync field; the whole directory on
    /// WRITE_CFG, single users on the core's dynamic changes when dynamic_sync is set; PIN and card
    /// unblocking for the extension.
    /// </summary>
    internal class SyncManager
    {
        private static readonly Diagnostics Diagnostics = Diagnostics.Get(typeof(SyncManager).Name);

        private readonly AceAPI _api;
        private readonly Core _core;
        private readonly Root _root;
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

        internal event NoticeEventHandler Notice;

        internal SyncManager(AceAPI api, Core core, Root root)
        {
            if (api == null) throw new ArgumentNullException(nameof(api));
            if (core == null) throw new ArgumentNullException(nameof(core));
            if (root == null) throw new ArgumentNullException(nameof(root));
            _api = api;
            _core = core;
            _root = root;
            var parser = SprParser.Get();
            if (parser != null) parser.OnUserDynamic += onUserDynamic;
        }

        internal async Task SyncFullSprAsync(CancellationToken cancellationToken)
        {
            await _lock.WaitAsync(cancellationToken);
            try
            {
                var model = await _api.GetObjectModelAsync(true, cancellationToken);
                var users = _core.GetUsers().ToList();
                var total = users.Count;
                int done = 0, created = 0, updated = 0;
                var time = DateTime.Now;
                var guids = new HashSet<Guid>();
                foreach (var user in users)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    Guid guid;
                    try { guid = user.GetGuid(); }
                    catch (ArgumentException) { done++; continue; }
                    guids.Add(guid);
                    var result = await syncUserAsync(model, user, cancellationToken);
                    if (result.HasFlag(SyncResult.Created)) created++;
                    if (result.HasFlag(SyncResult.Updated)) updated++;
                    done++;
                    if (DateTime.Now - time > TimeSpan.FromSeconds(30))
                    {
                        time = DateTime.Now;
                        Notice.Raise(this, Resources.SyncSprProgressFmt, done, done * 100 / Math.Max(total, 1));
                    }
                }
                // persons the driver wrote earlier (they carry a guid) whose user left the core
                foreach (var person in model.Persons.Values.Where(p => p.Guid != Guid.Empty && !guids.Contains(p.Guid)).ToList())
                {
                    await person.DeleteAsync(cancellationToken);
                }
                Notice.Raise(this, Resources.SyncSprResultFmt, created + updated, guids.Count, total);
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>The person class a user belongs to: this root's class in its bis_parms, else its department's class.</summary>
        private BISParms getClass(User user)
        {
            var classParam = user.GetBISParms(_core.RootGuid);
            if (classParam != null && !string.IsNullOrWhiteSpace(classParam.ClassId)) return classParam;
            return _core.GetObjects<PersonClass>(pc => pc.DepartmentId == user.DepId).FirstOrDefault()?.GetClassParam();
        }

        private async Task<SyncResult> syncUserAsync(AceObjectModel model, User user, CancellationToken token)
        {
            var classParam = getClass(user);
            if (classParam == null || !model.PersonClasses.TryGetValue(classParam.ClassId, out var personClass))
            {
                Notice.Raise(this, Resources.SyncSprUsersWithNoClassFmt, user.GetInfoString(), user.DepId);
                return SyncResult.NoClass;
            }
            var result = SyncResult.Unchanged;
            var person = model.GetPerson(user.GetGuid());
            var isVisitor = personClass.PersClassType == "V";
            if (person != null && (person is AceVisitor) != isVisitor)
            {
                Notice.Raise(this, Resources.SyncSprInvalidClassChangeFmt, user.GetInfoString(), classParam.ClassName, person.PersClassId);
                return SyncResult.ErrorClass;
            }
            SprParser.Get().IntellectDepartments.TryGetValue(user.DepId ?? string.Empty, out var department);
            if (person == null)
            {
                person = model.CreatePerson(isVisitor ? "V" : personClass.PersClassType);
                person.SetUserParams(user, personClass.PersClassId, department?.Name);
                await person.CreateAsync(token);
                result = SyncResult.Created;
            }
            else
            {
                person.SetUserParams(user, personClass.PersClassId, department?.Name);
                await person.UpdateAsync(token);
                result = SyncResult.Updated;
            }

            // cards: the user's codes, found in the engine or created there
            var cards = new List<AceCard>();
            foreach (var card in user.Cards)
            {
                var code = card.GetBisCode();
                if (code == null) continue;
                if (!model.CardsByCode.TryGetValue(code, out var aceCard))
                {
                    aceCard = model.CreateCard();
                    aceCard.CodeData = code;
                    aceCard.CardNo = card.Code;
                    await aceCard.CreateAsync(token);
                }
                cards.Add(aceCard);
            }
            await person.UpdateCardsAsync(cards, token);

            // authorizations: those of the user's levels made from engine authorizations or profiles
            var auths = new List<AceAuthorization>();
            foreach (var level in SprParser.Get().GetLevels(user).Where(l => l.ExtendedParams != null && l.ExtendedParams.ContainsKey("bis_id") && l.HasLevelType()))
            {
                if (level.GetLevelType() == "authorization" && model.Authorizations.TryGetValue(level.GetBisId(), out var auth))
                    auths.Add(auth);
                else if (level.GetLevelType() == "profile" && model.Profiles.TryGetValue(level.GetBisId(), out var profile))
                    auths.AddRange(profile.Authorizations.Values);
            }
            await person.UpdateAuthorizationsAsync(auths.Distinct().ToList(), token);
            return result;
        }

        /// <summary>A user changed in the core: written to the engine at once when dynamic_sync is set.</summary>
        private async void onUserDynamic(object sender, DynamicArgs<User> e)
        {
            if (!_root.DynamicSync || !_api.IsConnected) return;
            try
            {
                await _lock.WaitAsync(_root.Token);
                try
                {
                    var model = await _api.GetObjectModelAsync(false, _root.Token);
                    if (e.ObjNew != null)
                    {
                        var result = await syncUserAsync(model, e.ObjNew, _root.Token);
                        if (result.HasFlag(SyncResult.Created)) Notice.Raise(this, Resources.DynamicCreatedFmt, 1);
                        else if (result.HasFlag(SyncResult.Updated)) Notice.Raise(this, Resources.DynamicUpdatedFmt, 1);
                    }
                    else if (e.ObjOld != null)
                    {
                        var person = model.GetPerson(e.ObjOld.GetGuid());
                        if (person != null)
                        {
                            await person.DeleteAsync(_root.Token);
                            Notice.Raise(this, Resources.DynamicDeletedFmt, 1);
                        }
                    }
                }
                finally
                {
                    _lock.Release();
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Error(ex.Message);
                Notice.Raise(this, Resources.DynamicErrorFmt, (e.ObjNew ?? e.ObjOld)?.GetInfoString(), ex.Message);
            }
        }

        private async Task<IAcePerson> getPersonAsync(Guid personGuid, CancellationToken token)
        {
            var model = await _api.GetObjectModelAsync(false, token);
            var person = model.GetPerson(personGuid);
            if (person == null)
                throw new Exception(string.Format(Resources.NoticeUserIsUnknownBIS, personGuid));
            return person;
        }

        /// <summary>Sets (an empty pin clears) the person's PIN; returns the person's number.</summary>
        internal async Task<string> SetPersonPIN(Guid personGuid, string pin, DateTime? validUntil, CancellationToken token)
        {
            var person = await getPersonAsync(personGuid, token) as AceAcPerson;
            if (person == null)
                throw new Exception(string.Format(Resources.ErrorSetPINFmt, personGuid));
            if (string.IsNullOrEmpty(pin))
                await person.ClearPinAsync();
            else
                await person.SetPinAsync(pin, validUntil);
            Notice.Raise(this, string.IsNullOrEmpty(pin) ? Resources.ClearPINSuccess : Resources.SetPINSuccess);
            return person.PersNo;
        }

        /// <summary>Unlocks the PIN of every card of the person; returns the person's number.</summary>
        internal async Task<string> UnblockPersonCard(Guid personGuid, CancellationToken token)
        {
            var person = await getPersonAsync(personGuid, token);
            foreach (var card in person.Cards.Values)
            {
                try { await card.UnblockAsync(token); }
                catch (Exception ex) { throw new Exception(string.Format(Resources.ErrorUnblockCardFmt, card.CodeData, ex.Message), ex); }
            }
            Notice.Raise(this, Resources.UnblockCardSuccess);
            return person.PersNo;
        }
    }
}
