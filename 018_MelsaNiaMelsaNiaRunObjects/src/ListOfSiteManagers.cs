/*
 * Keeps one SiteManager per site id and routes react messages to them. Site messages create,
 * reconfigure, delete or reset a manager. Controller messages attach or detach a controller from
 * the manager named by the controller's "cyrovex_parent_id" parameter. Init must run before any
 * INIT message, since new managers take the stored message sender and controller INIT looks the
 * controller up in the dictionary passed there.
 */
using System.Collections.Concurrent;

namespace MelsaNia.MelsaNiaRun.Objects
{
    class ListOfSiteManagers
    {
        static ListOfSiteManagers _inst;
        readonly ConcurrentDictionary<string, SiteManager> _managers = new ConcurrentDictionary<string, SiteManager>();
        MessageSenderWrapper _messageSender;
        ConcurrentDictionary<string,MelsaNiaController> _controllers;
        internal ListOfSiteManagers() { }
        internal static ListOfSiteManagers Instance => _inst ?? (_inst = new ListOfSiteManagers());

        internal void Init(ConcurrentDictionary<string, MelsaNiaController> controllers, MessageSenderWrapper messageSender)
        {
            _controllers = controllers;
            _messageSender = messageSender;
        }

        internal void OnReact(DRAREREX.Misc.Msg msg)
        {
            // Other source types are ignored, as are actions not listed in the handlers.
            switch (msg.SourceType)
            {
                case "CYROVEX_SITE":
                    handleSiteReact(msg);
                    break;
                case "MELSANIA":
                    handleControllerReact(msg);
                    break;
            }
        }

        private void handleSiteReact(DRAREREX.Misc.Msg msg)
        {
            switch (msg.Action)
            {
                case "INIT":
                    // A repeated INIT replaces the existing manager with a fresh one, dropping
                    // controllers already added to it.
                    _managers[msg.SourceId] = new SiteManager(_messageSender);
                    _managers[msg.SourceId].SetParams(msg);
                    break;
                case "SET_PARAMS":
                    // The indexer throws KeyNotFoundException if no INIT was received for this
                    // site; RESET_PERSONS_LOCATION has the same requirement.
                    _managers[msg.SourceId].SetParams(msg);
                    break;
                case "DELETE":
                    if (!_managers.TryRemove(msg.SourceId, out _)) 
                    {
                        Program.Log.Info("Failed to remove site!");
                        return;
                    }
                    break;
                case "RESET_PERSONS_LOCATION": // Обновление правил доступа после (для) всех микроконтроллеров.
                    _managers[msg.SourceId].ResetPersonsLocation();
                    // After the reset, a CMD_DONE event goes back to the same site, with param0
                    // holding the action name followed by the text from MsgUtils.AddInfoFromReact.
                    DRAREREX.Misc.Msg commandDoneMsg = new DRAREREX.Misc.Msg(msg.SourceType, msg.SourceId, "CMD_DONE");
                    commandDoneMsg.SetParam("param0", $"{msg.Action} {MsgUtils.AddInfoFromReact(msg)}");
                    _messageSender.SendEvent(commandDoneMsg);
                    break;
            }
        }

        private void handleControllerReact(DRAREREX.Misc.Msg msg)
        {
            string managerId = msg.GetParam("cyrovex_parent_id");
            switch (msg.Action)
            {
                case "INIT":
                    // Both the site manager and the controller entry must already exist, or the
                    // indexer throws.
                    _managers[managerId].AddController(msg.SourceId, _controllers[msg.SourceId]);
                    break;
                case "DELETE":
                    _managers[managerId].RemoveController(msg.SourceId);
                    break;
            }
        }

        internal SiteManager FindByControllerId(DRAREREX.Misc.Msg controllerSettings)
        {
            string siteId = controllerSettings.GetParam("cyrovex_parent_id");
            // Yields null when the controller's parent site has no manager.
            if(_managers.TryGetValue(siteId, out SiteManager manager))
            {
                return manager;
            }
            else
            {
                return null;
            }
        }
        internal void OnUserAreaIDChanged(string personId, string areaId)
        {
            // Every site manager is told, not only the one that holds the person.
            foreach (var siteManager in _managers.Values)
            {
                siteManager.OnPersonAreaChanged(personId, areaId);
            }
        }
    }
}
