/*
 * Finds controllers, access points, entrances and entrance groups and pairs each found item with
 * the Controller it belongs to, as a dictionary of parameters. Controller and service lists come
 * from text requests over the socket connection, and the rest come from web-service searches. Each
 * later search matches against devices built from an earlier one: GetPoints writes the "door_id"
 * and "entrance_id" keys that Door reads, and GetEntrances matches on those Door objects.
 * GetEntranceGroups then matches on Entrance objects, which read "e_id". Every method catches its
 * own exceptions, logs them and returns whatever it has collected so far, never throwing.
 */
using JalmeMex.run.Devices;
using JalmeMex.run.Transport;
using JalmeMex.run.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalmeMex.run.DeviceFinder
{
    class Finder
    {
        /// <summary>
        /// Only controllers whose six characters after the first ':' equal one of these codes are
        /// returned by GetControllers.
        /// </summary>
        private List<string> mostCommonlyUsedDevices = new List<string>() { "AP7803", "AP7003", "AP7031" }; 

        public Finder()
        {

        }

        /// <summary>
        /// Each parsed line is expected to look like "key:name". For "12:AP7803-x", plusIndex is 2,
        /// so Substring(3, 6) gives "AP7803", which is on the list. The result holds ctrl_name
        /// "AP7803-x" and ctrl_key "12".
        /// </summary>
        internal async Task<List<Dictionary<string, Object>>> GetControllers(SocketConnection socketConnection)
        {
            List<Dictionary<string, Object>> result = new List<Dictionary<string, Object>>();
            try
            {
                string socketResponse = await socketConnection.SendRequest("getDevices();\n", "Get controllers", 3000);
                IEnumerable<string> controllersList = SocketResponseParser.Parse(socketResponse);
                // A null parse result is logged and yields an empty list instead of an exception.
                if (controllersList == null)
                {
                    Logging.Error("getDevices() failed");
                    return result;
                }
                foreach (string item in controllersList)
                {
                    Logging.Error("-------------------------------------- CTRL --------------------------------------------------");
                    Logging.Error(item);
                    // Without a ':', IndexOf returns -1, so the code checks the first six
                    // characters and ctrl_key becomes empty.
                    int plusIndex = item.IndexOf(':');
                    try
                    {
                        // A line too short for six characters after the colon makes Substring
                        // throw. The inner catch logs it and skips only that line.
                        if (!mostCommonlyUsedDevices.Contains(item.Substring(plusIndex + 1, 6)))
                        {
                            continue;
                        }
                    } 
                    catch (Exception ex)
                    {
                        Logging.Error(ex.Message);
                        continue;
                    }
                    var device = new Dictionary<string, Object>()
                    {
                        { "ctrl_name", item.Substring(plusIndex+1) },
                        { "ctrl_key", plusIndex >= 0 ? item.Substring(0, plusIndex) : String.Empty }
                    };
                    result.Add(device);
                }
            } 
            catch(Exception ex)
            {
                Logging.Error(String.Format("Controllers search error: {0}", ex.Message));
            }
            return result;
        }

        /// <summary>
        /// Searches only online entrance groups. A group is paired with the parent Controller of
        /// the first entrance, in list order, whose id equals one of the group's entrance ids.
        /// </summary>
        internal async Task<List<Tuple<Controller, Dictionary<string, Object>>>> GetEntranceGroups(AeosWebServiceTypeClient client, List<Entrance> entrances)
        {
            List<Tuple<Controller, Dictionary<string, Object>>> result = new List<Tuple<Controller, Dictionary<string, Object>>>();
            try
            {
                EntranceGroupSearchInfo searchInfo = new EntranceGroupSearchInfo();
                EntranceGroupInfo entranceGroupInfo = new EntranceGroupInfo();
                entranceGroupInfo.UnitOfAuthType = UnitOfAuthType.OnLine.ToString();
                searchInfo.EntranceGroupInfo = entranceGroupInfo;
                findEntranceGroupResponse response = await client.findEntranceGroupAsync(searchInfo);
                // A null or empty answer returns an empty list without logging.
                if (response == null || response.EntranceGroupList == null || response.EntranceGroupList.Count() == 0)
                {
                    return result;
                }
                foreach (var item in response.EntranceGroupList)
                {
                    Controller target = null;
                    foreach(var entrance in entrances)
                    {
                        foreach(var entranceId in item.EntranceIdList)
                        {
                            Logging.Error(String.Format("Entrance groups search. Etrance ID from list: {0}", entranceId.ToString()));
                            Logging.Error(String.Format("Entrance groups search. Intellect entrance ID: {0}", entrance.GetId()));
                            // The target == null test keeps the first match; the loops keep
                            // running only for logging.
                            if (target == null && entranceId.ToString() == entrance.GetId())
                            {
                                target = entrance.GetParent<Controller>();
                            }
                        }
                    }
                    // Groups with no matching entrance are logged and left out of the result.
                    if (target != null)
                    {
                        var point = new Dictionary<string, Object>() {
                            { "eg_id", item.Id.ToString() },
                            { "eg_name", item.Name },
                            { "eg_type", item.Description }
                        };
                        result.Add(new Tuple<Controller, Dictionary<string, Object>>(target, point));
                    }
                    else
                    {
                        Logging.Error(JalmeMex.run.Properties.Resources.NoController);
                    }         
                }
            } 
            catch(Exception ex)
            {
                Logging.Error(String.Format("Entrance groups search error: {0}", ex.Message));
            }
            
            return result;
        }

        /// <summary>
        /// Searches all entrances with an empty filter. It pairs each one with the parent
        /// Controller of the first door whose stored entrance id equals the entrance id as text.
        /// </summary>
        internal async Task<List<Tuple<Controller, Dictionary<string, Object>>>> GetEntrances(AeosWebServiceTypeClient client, List<Door> doors)
        {
            List<Tuple<Controller, Dictionary<string, Object>>> result = new List<Tuple<Controller, Dictionary<string, Object>>>();
            try
            {
                EntranceSearchInfo searchInfo = new EntranceSearchInfo();
                searchInfo.EntranceInfo = new EntranceInfo();
                findEntranceResponse response = await client.findEntranceAsync(searchInfo);
                if (response == null || response.EntranceList == null || response.EntranceList.Count() == 0)
                {
                    return result;
                }
                foreach (var item in response.EntranceList)
                {
                    Controller target = null;
                    foreach (var door in doors)
                    {
                        if (target == null)
                        {
                            if (door.GetEntrance() == item.Id.ToString())
                            {
                                target = door.GetParent<Controller>();
                            }
                        }
                    }
                    if (target != null)
                    {
                        var point = new Dictionary<string, Object>() {
                            { "e_id", item.Id.ToString() },
                            { "e_name", item.Name },
                            { "e_type", item.Description }
                        };
                        result.Add(new Tuple<Controller, Dictionary<string, Object>>(target, point));
                    }
                    else
                    {
                        Logging.Error(JalmeMex.run.Properties.Resources.NoController);
                    }                    
                }
            }
            catch (Exception ex)
            {
                Logging.Error(String.Format("Entrances search error: {0}", ex.Message));
            }
            return result;
        }

        /// <summary>
        /// Pairs each web-service access point with a socket service whose name matches the access
        /// point name. Service lines are expected as "ctrl:name=...". For "12:Door1=3", the colon
        /// is at 2 and '=' at 8, so the name is Substring(3, 5) = "Door1". The controller part is
        /// "12" and the service key is "12:Door1".
        /// </summary>
        internal async Task<List<Tuple<Controller, Dictionary<string, Object>>>> GetPoints(SocketConnection socketConnection, AeosWebServiceTypeClient client, List<Controller> controllers)
        {
            List<Tuple<Controller, Dictionary<string, Object>>> result = new List<Tuple<Controller, Dictionary<string, Object>>>();
            try
            {
                string monitorPoints = await socketConnection.SendRequest("getServices();\n", "Get config started", 3000);
                IEnumerable<string> servicesList = SocketResponseParser.Parse(monitorPoints);
                AccessPointSearchInfo searchInfo = new AccessPointSearchInfo();
                searchInfo.AccessPointInfo = new AccessPointSearchInfoAccessPointInfo();
                findAccessPointResponse response = await client.findAccessPointAsync(searchInfo);
                if(response == null || response.AccessPointList == null || response.AccessPointList.Count() == 0)
                {
                    return result;
                }
                foreach (var item in response.AccessPointList)
                {
                    Controller target = null;
                    string serviceKey = String.Empty;
                    // If the service parse returned null, or a line lacks ':' or '=', an exception
                    // here ends the whole search through the outer catch.
                    foreach (var service in servicesList)
                    {
                        char separator = '=';
                        int monitorIndex = service.IndexOf(separator);
                        int cotrollerStarterIndex = service.IndexOf(':');
                        string ctrlPart = service.Substring(0, cotrollerStarterIndex);
                        if (target == null && item.Name == service.Substring(cotrollerStarterIndex + 1, monitorIndex - (cotrollerStarterIndex + 1)))
                        {
                            // If no controller has this device key, target stays null and a later
                            // matching service can still set both target and serviceKey.
                            target = controllers.FirstOrDefault(c => c.GetDeviceKey() == ctrlPart);
                            serviceKey = service.Substring(0, monitorIndex);
                        }
                    }
                    // An access point needs both a controller and a service key, or it is logged
                    // and dropped.
                    if (target != null && !string.IsNullOrEmpty(serviceKey))
                    {
                        var point = new Dictionary<string, Object>() {
                            { "door_id", item.Id.ToString() },
                            { "door_name", item.Name },
                            { "door_type", item.Type },
                            { "service_key", serviceKey },
                            { "entrance_id", item.EntranceId }

                        };
                        result.Add(new Tuple<Controller, Dictionary<string, Object>>(target, point));
                    }
                    else
                    {
                        Logging.Error(JalmeMex.run.Properties.Resources.NoController);
                    }
                }
            }
            catch(Exception ex)
            {
                Logging.Error(String.Format("Points search error: {0}", ex.Message));
            }
            return result;
        }
    }
}
