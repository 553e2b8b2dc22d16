// The interfaces of namespaces safekey.run.Contracts.* that no part holds, written from their
// callers (Root, XmlSerializer) and from what the cabinet provider, ConfigBuilder and SprBuilder need.
using System.Collections.Generic;
using System.Threading.Tasks;
using safekey.run.Protocol;
using safekey.run.Protocol.Impl;

namespace safekey.run.Contracts.Protocol
{
    public interface ISerializer
    {
        string Serialize<T>(T data);
        Result<T> Deserialize<T>(string data);
    }
}

namespace safekey.run.Contracts.Transport
{
    /// <summary>The cabinet as the driver reads and writes it.</summary>
    internal interface IServiceDataProvider
    {
        string Password { get; set; }
        /// <summary>"ip:port" of the cabinet's web service; false when it is no address.</summary>
        bool SetAddress(string address);
        /// <summary>Opens a session; a CommunicationException when the service can't be reached.</summary>
        Task<bool> CheckConnection();
        Task<IEnumerable<KeyPlace>> GetPlacesStatusAsync();
        Task<IEnumerable<KeyState>> GetKeysStatusAsync();
        /// <summary>The log entries not read yet.</summary>
        Task<IEnumerable<Log>> GetLogListAsync();
        Task<IEnumerable<OwnerInfo>> GetOwnersAsync();
        /// <summary>The owner's full record, null when the cabinet has none.</summary>
        Task<Owner> GetOwnerAsync(string id);
        Task AddOwnerAsync(Owner owner);
        Task DelOwnerAsync(string id);
    }

    internal interface IAsyncCommand<T>
    {
        Task<T> ExecuteAsync();
    }
}
