/*
 * Wraps IElrevexSession calls for the config classes. Each generic method takes the remote type
 * name from the LNLTypeName attribute on T, throwing when it is missing. It then calls the session
 * and turns the returned property maps into T with JObject.ToObject. List reads first ask for a
 * count, then page through GetInstancesAsync until the server's page number reaches its page
 * total. ReadElementByID, DebugElements, ReadElements and AddInstanceAsync rethrow
 * ElrevexOnGuard<Error> as InvalidProgramException carrying the server message, and
 * ConnectionParameters builds server, port and credentials from a Msg.
 */
using CfgObjects;
using DRAREREX.Misc;
using Elrevex;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace QuadeDor
{
    internal static class APIUtils
    {
        internal static readonly string API_VERSION = "1.0";
        internal static readonly string APPLICATION_ID = "YOUR_APPLICATION_ID";
        /// <summary>
        /// Matches a source-file prefix such as "panel.cpp(42): " ahead of the text and captures
        /// everything after it as descr.
        /// </summary>
        private static readonly Regex _apiInfoRegex = new Regex(@"^.+\.cpp\(\d+\): (?<descr>.+)$");

        /// <summary>
        /// Strips that prefix from a server message, so "io.cpp(17): Door not found" gives "Door
        /// not found". Null, blank or non-matching input comes back unchanged.
        /// </summary>
        internal static string PrepareElrevexMessage(string source)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                return source;
            }

            var match_result = _apiInfoRegex.Match(source);
            if (!match_result.Success)
            {
                return source;
            }

            return match_result.Groups["descr"].Value;
        }

        /// <summary>
        /// Looks up the remote type named by T's LNLTypeName attribute and pairs that name with the
        /// session's type info; null when the session returns none. Session exceptions are not
        /// caught here.
        /// </summary>
        internal static async Task<Tuple<string, Elrevex.Type>> ReadTypeInfo<T>(IElrevexSession session) where T : LNLBaseCfg
        {
            var typeNameAttr = typeof(T).GetCustomAttribute<LNLTypeNameAttribute>();
            if (typeNameAttr == null)
            {
                throw new InvalidOperationException("Cfg objects without Elrevex Type Name!");
            }

            var typeInfoResult = await session.GetTypeInfoAsync(typeNameAttr.ElrevexTypeName);
            if (typeInfoResult == null)
            {
                return null;
            }

            return Tuple.Create(typeNameAttr.ElrevexTypeName, typeInfoResult);
        }

        /// <summary>
        /// Fetches the one instance of T whose key property equals id, filtering on the single
        /// public instance property marked LNLKey. Returns null when the session returns null or
        /// nothing matches.
        /// </summary>
        internal static async Task<T> ReadElementByID<T>(IElrevexSession session, int id) where T : LNLBaseCfg
        {
            var typeNameAttr = typeof(T).GetCustomAttribute<LNLTypeNameAttribute>();
            if (typeNameAttr == null)
            {
                throw new InvalidOperationException("Cfg object without Elrevex Type Name!");
            }

            var primaryKeys = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetCustomAttribute<LNLKeyAttribute>() != null).ToList();
            if (primaryKeys.Count != 1)
            {
                throw new InvalidOperationException("Delete object without (or multiple) primary key");
            }

            try
            {
                // The filter is the key property name, " = " and the id, so a key property
                // ReaderID and id 12 give "ReaderID = 12".
                var instancesResult = await session.GetInstancesAsync(typeNameAttr.ElrevexTypeName, $"{primaryKeys.First().Name} = {id}");
                if (instancesResult == null)
                {
                    return null;
                }

                if (instancesResult.Item_list.Count > 1)
                {
                    // This exception is not an ElrevexOnGuard, so it leaves the method as is
                    // rather than being rewrapped by the catch below.
                    throw new InvalidOperationException($"ReadElementByID: of {typeNameAttr.ElrevexTypeName} has more than 1 instances with ID {id}");
                }

                if (instancesResult.Item_list.Count == 0)
                {
                    return null;
                }

                return (instancesResult.Item_list.First().Property_value_map as JObject).ToObject(typeof(T)) as T;
            }
            catch (ElrevexOnGuard<Error> led)
            {
                // Session errors are rethrown as InvalidProgramException carrying only the type
                // name and the server's message text.
                throw new InvalidProgramException($"{typeNameAttr.ElrevexTypeName} reading error: {led.Result.Error1.Message}");
            }
        }

        /// <summary>
        /// Null when the session returns no count response; otherwise Total_items, which may itself
        /// be null.
        /// </summary>
        internal static async Task<int?> ReadElementsCount(IElrevexSession session, string typeName) => (await session.GetInstancesCountAsync(typeName))?.Total_items;

        /// <summary>
        /// Reads every instance of a type given by name as raw JObjects, paging like ReadElements
        /// but with no filter, progress output or conversion to a config class.
        /// </summary>
        internal static async Task<List<JObject>> DebugElements(IElrevexSession session, string typeName)
        {
            var countResponce = await session.GetInstancesCountAsync(typeName);
            if (countResponce == null || !countResponce.Total_items.HasValue)
            {
                return null;
            }

            try
            {
                var sw = new Stopwatch();
                var result = new List<JObject>();
                // No page number is passed on the first request; later requests pass the page
                // after the last one the server reported.
                int? page_number = null;
                while (true)
                {
                    sw.Start();
                    var instanceResult = await session.GetInstancesAsync(typeName, null, page_number);
                    if (instanceResult == null)
                    {
                        return null;
                    }

                    result.AddRange(instanceResult.Item_list.Select(l => l.Property_value_map).Cast<JObject>());

                    var totalPages = instanceResult.Total_pages;
                    int? pageNumber = instanceResult.Page_number.Value;
                    // Stops when the server reports no page total, a single page, or a page at or
                    // past the total. With 3 pages, pages 1 and 2 each lead to a request for the
                    // next page, and page 3 returns the list.
                    if (totalPages == null || totalPages == 1 || pageNumber >= totalPages)
                    {
                        return result;
                    }

                    page_number = pageNumber == null ? (int?)null : pageNumber.Value + 1;
                }
            }
            catch (ElrevexOnGuard<Error> led)
            {
                throw new InvalidProgramException($"{typeName} reading error: {led.Result.Error1.Message}");
            }
        }

        /// <summary>
        /// Reads all instances of T, optionally narrowed by a filter string, and converts each
        /// property map into T. The count is fetched first, and if it is missing the method returns
        /// null without reading any pages. Progress messages go to echo, which may be null.
        /// </summary>
        internal static async Task<List<T>> ReadElements<T>(IElrevexSession session, Action<string> echo, string filter = null) where T : LNLBaseCfg
        {
            var typeNameAttr = typeof(T).GetCustomAttribute<LNLTypeNameAttribute>();
            if (typeNameAttr == null)
            {
                throw new InvalidOperationException("Cfg objects without Elrevex Type Name!");
            }

            var countResponce = await session.GetInstancesCountAsync(typeNameAttr.ElrevexTypeName);
            if (countResponce == null || !countResponce.Total_items.HasValue)
            {
                return null;
            }

            echo?.Invoke($"Reading of '{typeNameAttr.ElrevexTypeName}'. Total: {countResponce.Total_items.Value}");
            try
            {
                var sw = new Stopwatch();
                int? page_number = null;
                var instances = new List<T>();
                while (true)
                {
                    // Start has no effect on a stopwatch that is already running, so time keeps
                    // adding up across pages until a progress message restarts it.
                    sw.Start();
                    var instanceResult = await session.GetInstancesAsync(typeNameAttr.ElrevexTypeName, filter, page_number);
                    if (instanceResult == null)
                    {
                        return null;
                    }

                    // Prints at most one progress line per five seconds. Items left is computed
                    // before this page is added, so with 1000 total and 300 already read it
                    // reports 700.
                    if (echo != null && sw.ElapsedMilliseconds >= 5000)
                    {
                        echo($"Reading of '{typeNameAttr.ElrevexTypeName}'. Items left: {countResponce.Total_items.Value - instances.Count}");
                        sw.Restart();
                    }

                    instances.AddRange(instanceResult.Item_list.Select(l => l.Property_value_map).Cast<JObject>().Select(jo => jo.ToObject(typeof(T)) as T));

                    var totalPages = instanceResult.Total_pages;
                    int? pageNumber = instanceResult.Page_number.Value;
                    if (totalPages == null || totalPages == 1 || pageNumber >= totalPages)
                    {
                        // Once all pages are in, each converted item is traced with its type name,
                        // Elrevex name, ID and parent ID.
                        foreach (var ins in instances)
                        {
                            Trace.WriteLine($"lnl config: {typeNameAttr.ElrevexTypeName}: {ins.ElrevexName}[{ins.ElrevexID}/{ins.ElrevexParentID}]");
                        }
                        return instances;
                    }

                    // Asks for the page after the one the server just reported, so a reported page
                    // 2 leads to a request for page 3.
                    page_number = pageNumber == null ? (int?)null : pageNumber.Value + 1;
                }
            }
            catch (ElrevexOnGuard<Error> led)
            {
                throw new InvalidProgramException($"{typeNameAttr.ElrevexTypeName} reading error: {led.Result.Error1.Message}");
            }
        }

        /// <summary>
        /// Creates an instance of T's remote type from the given property map and returns the
        /// stored result converted to T, or null if the session returns null.
        /// </summary>
        internal static async Task<T> AddInstanceAsync<T>(IElrevexSession session, JObject propValueMap) where T : LNLBaseCfg
        {
            var typeNameAttr = typeof(T).GetCustomAttribute<LNLTypeNameAttribute>();
            if (typeNameAttr == null)
            {
                throw new InvalidOperationException("Add object without Elrevex Type Name!");
            }

            try
            {
                var instanceResult = await session.AddInstanceAsync(typeNameAttr.ElrevexTypeName, propValueMap);
                if (instanceResult == null)
                {
                    return null;
                }

                return (instanceResult.Property_value_map as JObject).ToObject(typeof(T)) as T;
            }
            catch (ElrevexOnGuard<Error> led)
            {
                throw new InvalidProgramException($"{typeNameAttr.ElrevexTypeName} adding error: {led.Result.Error1.Message}");
            }
        }

        /// <summary>
        /// Sends the property map as a change to T's remote type and returns the result as T, or
        /// null. Unlike AddInstanceAsync, session exceptions pass through without being wrapped.
        /// </summary>
        internal static async Task<T> ModifyInstanceAsync<T>(IElrevexSession session, JObject propValueMap) where T : LNLBaseCfg
        {
            var typeNameAttr = typeof(T).GetCustomAttribute<LNLTypeNameAttribute>();
            if (typeNameAttr == null)
            {
                throw new InvalidOperationException("Add object without Elrevex Type Name!");
            }

            var instanceResult = await session.ModifyInstanceAsync(typeNameAttr.ElrevexTypeName, propValueMap);
            if (instanceResult == null)
            {
                return null;
            }

            return (instanceResult.Property_value_map as JObject).ToObject(typeof(T)) as T;
        }

        /// <summary>
        /// Deletes the instance whose single LNLKey property equals id by passing that property's
        /// name and the id to the session. Returns true when the session returns any result and
        /// false when it returns null.
        /// </summary>
        internal static async Task<bool> DeleteInstanceAsync<T>(IElrevexSession session, int id) where T : LNLBaseCfg
        {
            var typeNameAttr = typeof(T).GetCustomAttribute<LNLTypeNameAttribute>();
            if (typeNameAttr == null)
            {
                throw new InvalidOperationException("Delete object without Elrevex Type Name!");
            }

            var primaryKeys = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetCustomAttribute<LNLKeyAttribute>() != null).ToList();
            if (primaryKeys.Count != 1)
            {
                throw new InvalidOperationException("Delete object without (or multiple) primary key");
            }

            var attributeResult = await session.DeleteInstanceAsync(typeNameAttr.ElrevexTypeName, primaryKeys.First().Name, id);
            return attributeResult != null;
        }
    }

    /// <summary>
    /// Connection settings read from a Msg. Equality compares server, port and credentials but not
    /// RootId, so two sets that differ only in RootId are equal.
    /// </summary>
    internal struct ConnectionParameters
    {
        internal readonly string Server;
        internal readonly ushort Port;
        internal readonly string RootId;
        internal readonly Credentials Credentials;

        /// <summary>
        /// Reads the server, port and login from the message, decrypts the stored password using
        /// the parsed "guid" parameter, and takes RootId from the message's source ID.
        /// </summary>
        internal ConnectionParameters(Msg parameters)
        {
            Server = parameters.GetParam("server");
            Port = parameters.GetParamAs<ushort>("server_port", ushort.Parse);
            RootId = parameters.SourceId;
            if (!Guid.TryParse(parameters.GetParam("guid"), out var tmpGuid))
            {
                tmpGuid = Guid.Empty;
            }

            Credentials = new Credentials
            {
                User_name = parameters.GetParam("login"),
                Password = CryptoUtils.DecryptAES256(parameters.GetParam("password"), tmpGuid),
                Directory_id = "id-1"
            };
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ConnectionParameters))
            {
                return false;
            }

            ConnectionParameters cp = (ConnectionParameters)obj;
            return cp.Port == Port && cp.Server == Server && cp.Credentials.Equals(Credentials);
        }

        public override int GetHashCode() => base.GetHashCode() * 65535 * Port * Server.CompareTo(Credentials.Password);
    }
}
