/*
 * Brings the RalroFen object tree in line with the object model the API returns. Authorizations
 * tied to MACs missing from the model are detached first. Then, if asked, objects the model no
 * longer lists are deleted. Objects are then created or updated top-down: person classes, then
 * under each DMS the MACs, their authorizations, AMCs, IO devices, groups, and each group's doors
 * and readers. Parents are awaited before their children, since each child call takes the parent
 * object, while siblings at one level run concurrently.
 */
namespace RalroFen
{
  using RalroFen.ACE;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading;
  using System.Threading.Tasks;

  internal class TreeImportManager
  {
    private readonly AceAPI _api;
    private readonly Core _core;
    private readonly Root _root;

    internal TreeImportManager(AceAPI api, Core core, Root root)
    {
      // All three dependencies are required.
      if (api == null) throw new ArgumentNullException(nameof(api));
      if (core == null) throw new ArgumentNullException(nameof(core));
      if (root == null) throw new ArgumentNullException(nameof(root));

      _api = api;
      _core = core;
      _root = root;
    }

    internal async Task ImportTreeAsync(bool deleteNonExisting, CancellationToken cancellationToken)
    {
      var model = await _api.GetObjectModelAsync(true, cancellationToken);

      // Runs whether or not deleteNonExisting is set.
      foreach (var mac in _core.GetObjects<MAC>(m => !model.MACs.ContainsKey(m.Id)))
      {
        // Each authorization linked to a vanished MAC is rewritten under the root with an empty
        // mac_id, which keeps the authorization but drops the link.
        await Task.WhenAll(_core.GetObjects<Authorization>()
          .Where(a => a.MacId == mac.CoreId)
          .Select(async a => await Core.Get().CreateOrUpdateTreeAsync<Authorization>(_root, new Dictionary<string, object> { { "bis_id", a.BisId }, { "mac_id", string.Empty } })));
      }

      if (deleteNonExisting)
      {
        // Each type is checked against its own model dictionary; doors and readers are both
        // checked against GroupSubDevices.
        _core.GetObjects<Authorization>(auth => !model.Authorizations.ContainsKey(auth.BisId)).ForEach(auth => auth.DeleteObject());
        _core.GetObjects<PersonClass>(pc => !model.PersonClasses.ContainsKey(pc.Id)).ForEach(pc => pc.DeleteObject());
        _core.GetObjects<DMS>(dms => !model.DMSs.ContainsKey(dms.Id)).ForEach(dms => dms.DeleteObject());
        _core.GetObjects<MAC>(mac => !model.MACs.ContainsKey(mac.Id)).ForEach(mac => mac.DeleteObject());
        _core.GetObjects<AMC>(amc => !model.AMCs.ContainsKey(amc.Id)).ForEach(amc => amc.DeleteObject());
        _core.GetObjects<AMCIO>(d => !model.AMCIODevices.ContainsKey(d.Id)).ForEach(d => d.DeleteObject());
        _core.GetObjects<Group>(g => !model.DeviceGroups.ContainsKey(g.Id)).ForEach(g => g.DeleteObject());
        _core.GetObjects<Door>(d => !model.GroupSubDevices.ContainsKey(d.Id)).ForEach(d => d.DeleteObject());
        _core.GetObjects<Reader>(d => !model.GroupSubDevices.ContainsKey(d.Id)).ForEach(d => d.DeleteObject());
      }

      await Task.WhenAll(model.PersonClasses.Values.Select(async pc => await _core.CreateOrUpdateTreeAsync<PersonClass>(_root, pc.GetTreeParams())));

      foreach (var dmsDev in model.DMSs.Values)
      {
        var dms = await _core.CreateOrUpdateTreeAsync<DMS>(_root, dmsDev.GetTreeParams());
        // Every MAC in the model is created or updated under each DMS in turn.
        foreach (var macDev in model.MACs.Values)
        {
          var mac = await _core.CreateOrUpdateTreeAsync<MAC>(dms, macDev.GetTreeParams());

          // Authorizations go under the root, with the MAC object passed into their parameters.
          await Task.WhenAll(macDev.Authorizations.Values.Select(async a => await _core.CreateOrUpdateTreeAsync<Authorization>(_root, a.GetTreeParams(mac))));

          foreach (var amcDev in macDev.AMCs.Values)
          {
            var amc = await _core.CreateOrUpdateTreeAsync<AMC>(mac, amcDev.GetTreeParams());

            await Task.WhenAll(amcDev.IODevices.Values.Select(async d => await _core.CreateOrUpdateTreeAsync<AMCIO>(amc, d.GetTreeParams())));

            foreach (var devGroup in amcDev.Groups.Values)
            {
              var group = await _core.CreateOrUpdateTreeAsync<Group>(amc, devGroup.GetTreeParams());

              // Sub-devices are split by device family; families other than DOOR and READER are
              // skipped.
              foreach (var subDevGrp in devGroup.SubDevices.Values.GroupBy(d => d.DeviceType.Family))
              {
                switch (subDevGrp.Key)
                {
                  case "DOOR":
                    await Task.WhenAll(subDevGrp.Select(async d => await _core.CreateOrUpdateTreeAsync<Door>(group, d.GetTreeParams())));
                    break;
                  case "READER":
                    await Task.WhenAll(subDevGrp.Select(async d => await _core.CreateOrUpdateTreeAsync<Reader>(group, d.GetTreeParams())));
                    break;
                }
              }
            }
          }
        }
      }
    }
  }
}
