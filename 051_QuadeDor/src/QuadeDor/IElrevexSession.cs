// The server session as the driver's objects and the badge editor (024) use it (declared nowhere;
// written from its callers and from 024's SimpleSessionWrapper, which implements it).
using System.Collections.Generic;
using System.Threading.Tasks;
using CfgObjects;
using Elrevex;
using Newtonsoft.Json.Linq;

namespace QuadeDor
{
    public interface IElrevexSession
    {
        Task<PagedInstances> GetInstancesAsync(string typeName, string filter = null, int? pageNumber = null);
        Task<Response9> GetInstancesCountAsync(string typeName);
        Task<ExecuteMethodResults> ExecuteMethodAsync(string typeName, string methodName, object props, object prms = null);
        Task<Type> GetTypeInfoAsync(string typeName);
        Task<SharedResponseDefinition> ModifyLevelAsync(int levelId, AccessLevel levelData);
        Task<Instance> AddInstanceAsync(string typeName, JObject propValueMap);
        Task<Instance> ModifyInstanceAsync(string typeName, JObject propValueMap);
        Task<SharedResponseDefinition> DeleteInstanceAsync(string typeName, string keyName, object keyValue);
        Task<CardholderOptions> GetCardholderSettingsAsync();
    }

    static class ElrevexSessionExtentions
    {
        /// <summary>Every instance of T, without progress messages.</summary>
        internal static Task<List<T>> ReadElements<T>(this IElrevexSession session) where T : LNLBaseCfg
        {
            return APIUtils.ReadElements<T>(session, null);
        }
    }

    /// <summary>The arguments of a server method that takes one value.</summary>
    class MethodArgs<T>
    {
        public T Value { get; set; }
        internal MethodArgs(T value) { Value = value; }
    }

    /// <summary>The key of a reader: its panel and its own id.</summary>
    class Pair<T1, T2>
    {
        public T1 PanelID { get; set; }
        public T2 ReaderID { get; set; }
        internal Pair(T1 panelId, T2 readerId) { PanelID = panelId; ReaderID = readerId; }
    }
}
