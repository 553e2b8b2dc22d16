/*
 * Queues distributed commands per controller id through one shared instance, which only this class
 * can construct. AddCommand files a command under every id in its RelatedControllersIds, so one
 * command object can sit in several queues. GetCommands hands a controller its pending commands
 * and empties its queue. Both methods take the same lock.
 */
using DRAREREX.Misc;
using System.Collections.Generic;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.DistributedCommands
{
    class Server
    {
        readonly object _lockObj = new object();
        Dictionary<string, List<BaseDistributedCommand>> _controllerToCommands = new Dictionary<string, List<BaseDistributedCommand>>();
        Server()
        {
        }

        internal static Server Intstance = new Server();

        internal void AddCommand(BaseDistributedCommand command)
        {
            lock (_lockObj)
            {
                foreach (string controllerId in command.RelatedControllersIds)
                {
                    if (!_controllerToCommands.ContainsKey(controllerId))
                    {
                        _controllerToCommands[controllerId] = new List<BaseDistributedCommand>();
                    }
                    _controllerToCommands[controllerId].Add(command);
                }
            }
        }

        internal List<BaseDistributedCommand> GetCommands(string controllerId)
        {
            lock (_lockObj)
            {
                if (_controllerToCommands.ContainsKey(controllerId))
                {
                    // The list is copied before clearing, so the caller owns the returned list and
                    // later AddCommand calls do not change it. An unknown id yields a new empty
                    // list.
                    List<BaseDistributedCommand> lst = _controllerToCommands[controllerId].ToList();
                    _controllerToCommands[controllerId].Clear();
                    return lst;
                }
            }
            return new List<BaseDistributedCommand>();
        }
    }
}
