/*
 * Imports persons from the ACE object model into the core as users. ACE authorizations and
 * profiles are first turned into core levels. Persons that have no core user yet are then grouped
 * by their person class, and users are created or updated one class at a time with at most 30 user
 * calls in flight. Start and progress messages for each class go out through the Notice event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JaldeRen;
using RalroFen.ACE;
namespace RalroFen {
  internal class ImportManager {
    private readonly AceAPI         _api;
    private readonly Core          _core;

    internal event NoticeEventHandler Notice;
    internal ImportManager(AceAPI api, Core core) {
      if(api  == null) throw new ArgumentNullException("api");
      if(core == null) throw new ArgumentNullException("core");
      this._api = api;
      this._core = core;
    }

    internal async Task ImportSprAsync(CancellationToken cancellationToken) {
      // Fails before any ACE call when the core reports no assigned departments.
      if(!_core.GetAssignedDepartments().Any())
        throw new Exception(run.Properties.Resources.WarnNoPersonClassHasDepartmetnsAssigned);
      var model = await _api.GetObjectModelAsync(true, cancellationToken);
      // Keyed by BisId, which is matched against the ACE AuthId; ToDictionary throws if two core
      // authorizations share a BisId.
      var auths = _core.GetAuthorizations().ToDictionary(a => a.BisId);
      var authLevels    = new Dictionary<AceAuthorization,     Level>();
      var profileLevels = new Dictionary<AceAuthProfile, int>();
      // Only ACE authorizations with a core counterpart get a level, and it is built with that
      // counterpart's CoreId.
      foreach(var auth in model.Authorizations.Values.Where(a => auths.ContainsKey(a.AuthId))) {
        var bisid  = auths[auth.AuthId].CoreId;
        authLevels[auth] = await _core.CreateOrUpdateLevelAsync(auth.GetLevelParams(bisid), cancellationToken);
      }
      foreach(var profile in model.Profiles.Values) {
        var bisIds = profile.Authorizations.Values.Where(a => auths.ContainsKey(a.AuthId))
                                                  .Select(a => auths[a.AuthId].CoreId);
        // A profile with no mapped authorization gets -2, which later reaches the user as its
        // level string "-2".
        if(bisIds.Any())
          profileLevels[profile] = (await _core.CreateOrUpdateLevelAsync(profile.GetLevelParams(bisIds)
                                              , cancellationToken)).Number;
        else
          profileLevels[profile] = -2;
      }

      // Keeps persons without a GUID or without a core user for their GUID, groups them by
      // resolved person class, and drops persons whose class resolves to null.
      var persons = from p in model.Persons.Values
                    let user = _core.GetUser(p.Guid)
                    where Object.Equals(p.Guid, Guid.Empty) || user == null
                    let pc = _core.GetBisObject<PersonClass>(p.PersClassId)
                    group p by pc into g
                    where g.Key != null
                    select g;

      foreach(var personGroup in persons) {
        var personClass = personGroup.Key;
        var gpersons = personGroup.ToList();
        var classDepId  = personClass.DepartmentId;
        var classParam = personClass.GetClassParam();
        var valid = ! string.IsNullOrWhiteSpace(classDepId)
                 && gpersons.Count > 0
                 && ! string.IsNullOrWhiteSpace(classParam.ClassId);
        if(!valid) continue;
        Notice.Raise(this, run.Properties.Resources.AceImportPersonClassFmt, personClass.ObjectName);
        int imported = 0;
        var time = DateTime.Now;
        var coreTasks = new List<Task<User>>();
        foreach(var np in gpersons) {
          // Caps in-flight user calls at 30: when full, waits for one to finish, then counts and
          // drops every successfully completed task; faulted or canceled tasks stay in the list.
          if(coreTasks.Count >= 30)
            await Task.WhenAny(coreTasks);
          imported += coreTasks.RemoveAll(t => t.Status == TaskStatus.RanToCompletion);
          // Progress is reported at most once per 30 seconds while queuing.
          if(DateTime.Now - time > TimeSpan.FromSeconds(30)) {
            time = DateTime.Now;
            Notice.Raise(this, run.Properties.Resources.AceImportProgressFmt, imported, gpersons.Count);
          }
          // After any failure no more persons are queued; the WhenAll below then rethrows that
          // failure.
          if(coreTasks.Any(t => t.IsFaulted || t.IsCanceled)) break;
          // A person without a GUID gets a new one, saved to ACE before its user is created.
          if(Object.Equals(np.Guid, Guid.Empty)) {
            np.Guid = Guid.NewGuid();
            await np.UpdateAsync(cancellationToken);
          }
          IEnumerable<string> levels;
          int profileLevel;
          // Profile level wins; otherwise every mapped authorization level number is used, or "-"
          // when none map, e.g. authorizations at levels 4 and 7 give {"4","7"}.
          if(np.Profile != null && profileLevels.TryGetValue(np.Profile, out profileLevel))
            levels = new[] { profileLevel.ToString() };
          else {
            var authLevelNumbers = np.Authorizations.Values.Where(authLevels.ContainsKey)
                                                 .Select(a => authLevels[a].Number);
            levels = authLevelNumbers.Any()? authLevelNumbers.Select(l => l.ToString()) : new [] {"-"};
          }
          // An existing user keeps its department; otherwise the class department is used.
          var existingUser = _core.GetUser(np.Guid);
          var orgId = existingUser?.DepId;
          coreTasks.Add(_core.CreateOrUpdateUserAsync(np.GetUserParams(levels), orgId ?? classDepId, classParam, cancellationToken));
        }
        // The finally block still reports final progress when a task failed, before the exception
        // leaves the method and the remaining classes are skipped.
        try { await Task.WhenAll(coreTasks); }
        finally {
          imported += coreTasks.RemoveAll(t => t.Status == TaskStatus.RanToCompletion);
          Notice.Raise(this, run.Properties.Resources.AceImportProgressFmt, imported, gpersons.Count);
        }

      }
    }
  }
}
