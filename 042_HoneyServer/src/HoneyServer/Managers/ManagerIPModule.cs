/*
 * Defines the two manager contracts. IManagerTransport receives device connect, disconnect and CID
 * callbacks keyed by MAC text. IManagerServer is what ServerController calls for configuration,
 * event polling, zone lists, arm, disarm, bypass and port changes. Both extend IDisposable, so
 * whoever owns the implementation must dispose it.
 */
using HoneyServer.Transport;

using IPModuleLib;

using Microsoft.Extensions.Options;

using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Channels;

namespace HoneyServer.Managers;

public interface IManagerTransport : IDisposable
{
    void ModuleDeviceDisConnected(string strMac);
    void ModuleDeviceConnected(string strMac);
    void ModuleDeviceCID(string strMac, int lPlayback, string Acct, int IsNewEvent, string CID, string SubSystemID, int IsZone, string strCode);
}

public interface IManagerServer : IDisposable
{
    Task ClearChannelBuffer();
    Task<HoneywellConfiguration?> ReadConfigurationPanels();
    Task<HoneywellProtocol> ReadEvent(HoneywelCount hc);
    /// <summary>
    /// ReadStates streams states asynchronously, and callers can cancel the enumeration through the
    /// token.
    /// </summary>
    IAsyncEnumerable<HoneywellMACStates> ReadStates(HoneywelCount hc, [EnumeratorCancellation] CancellationToken token);
    Task<List<HoneywellZone>> GetZonesAsync(string mac, int partitionNumber);
    Task<HoneywellArmDisarmPartitionResult> Arm(string mac, int partition, ArmType armType, string code);
    Task<HoneywellArmDisarmPartitionResult> Disarm(string mac, int partition, string code);
    Task<HoneywellArmDisarmPartitionResult> Bypass(string mac, string zones, string code);

    Task<bool> SetPort(int port);
}
