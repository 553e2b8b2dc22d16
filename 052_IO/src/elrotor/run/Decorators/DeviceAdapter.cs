/*
 * Reads doors, outputs and controllers from the generated DeviceAPI client on port 17203, and
 * sends control commands that return a CommandResultApiResponse. Initilaize must come first: it
 * builds the client over the shared HttpClient, so the calls carry the bearer token set by
 * IdentityAdapter. List methods copy the service's collection into a new list with ToList, while
 * single-item and command methods return the client's result as it is. GetCommandStatus reads a
 * result by transaction ID, so a caller can look up a command again after receiving its result.
 */
using elrotor.run.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace elrotor.run.Decorators
{
    class DeviceAdapter : IAdapter
    {
        private HttpClient _httpClient;
        /// <summary>
        /// Null until Initilaize runs; every method below dereferences it, so calling one first
        /// throws NullReferenceException.
        /// </summary>
        private DeviceAPI.DeviceClient _deviceClient;

        public void Initilaize(HttpClient httpClient, string baseURL)
        {
            _httpClient = httpClient;
            // Uses port 17203, unlike the card adapters on 17207 and identity on 17201, because
            // each service sits at its own port on the same host.
            _deviceClient = new DeviceAPI.DeviceClient(string.Format("http://{0}:17203", baseURL), _httpClient);
        }

        /// <summary>
        /// ToList copies the returned items into a List, so the caller gets a collection that it
        /// can change freely.
        /// </summary>
        internal async Task<ICollection<DeviceAPI.Door>> GetAllDoors(CancellationToken _cancellationToken)
        {
            return (await _deviceClient.DoorsAllAsync(_cancellationToken)).ToList();
        }
        
        internal async Task<DeviceAPI.Door> GetCertainDoor(string id, CancellationToken _cancellationToken)
        {
            return await _deviceClient.DoorsAsync(id, _cancellationToken);
        }

        internal async Task<ICollection<DeviceAPI.OutputPoint>> GetAllOutputs(CancellationToken _cancellationToken)
        {
            return (await _deviceClient.OutputsAllAsync(_cancellationToken)).ToList();
        }

        internal async Task<DeviceAPI.OutputPoint> GetCertainOutput(string id, CancellationToken _cancellationToken)
        {
            return await _deviceClient.OutputsAsync(id, _cancellationToken);
        }

        internal async Task<ICollection<DeviceAPI.Controller>> GetAllControllers(CancellationToken _cancellationToken)
        {
            return (await _deviceClient.ControllersAllAsync(_cancellationToken)).ToList();
        }

        internal async Task<DeviceAPI.Controller> GetCertainController(string id, CancellationToken _cancellationToken)
        {
            return await _deviceClient.ControllersAsync(id, _cancellationToken);
        }

        /// <summary>
        /// Takes a transaction ID from an earlier command result, not a device id.
        /// </summary>
        internal async Task<DeviceAPI.CommandResultApiResponse> GetCommandStatus(string transactionid, CancellationToken _cancellationToken)
        {
            return await _deviceClient.GetCommandAsync(transactionid, _cancellationToken);
        }

        internal async Task<DeviceAPI.CommandResultApiResponse> SecurityOff(string id, CancellationToken _cancellationToken)
        {
            return await _deviceClient.SecurityOffAsync(id, _cancellationToken);
        }

        internal async Task<DeviceAPI.CommandResultApiResponse> SecurityOn(string id, CancellationToken _cancellationToken)
        {
            return await _deviceClient.SecurityOnAsync(id, _cancellationToken);
        }

        /// <summary>
        /// Maps the arguments onto an OutputCommandRequest: triggerPeriod becomes
        /// TriggerPulsePeriod and triggerSignal becomes TriggerPulseSignal for the output named by
        /// outputID.
        /// </summary>
        internal async Task<DeviceAPI.CommandResultApiResponse> SendCommand(DeviceAPI.OutputCommand command, string outputID, bool triggerSignal, int triggerPeriod, CancellationToken _cancellationToken)
        {
            var res = await _deviceClient.SendCommandAsync(
                new DeviceAPI.OutputCommandRequest
                {
                    Command = command,
                    OutputId = outputID,
                    TriggerPulsePeriod = triggerPeriod,
                    TriggerPulseSignal = triggerSignal
                });
            return res;
        }

        internal async Task<DeviceAPI.CommandResultApiResponse> InhibitOff(string id, CancellationToken _cancellationToken)
        {
            return await _deviceClient.InhibitOffAsync(id, _cancellationToken);
        }

        internal async Task<DeviceAPI.CommandResultApiResponse> InhibitOn(string id, CancellationToken _cancellationToken)
        {
            return await _deviceClient.InhibitOnAsync(id, _cancellationToken);
        }

        /// <summary>
        /// Takes a door id, like the security and inhibit methods, and returns the command result
        /// the service sends back.
        /// </summary>
        internal async Task<DeviceAPI.CommandResultApiResponse> PulseOpen(string id, CancellationToken _cancellationToken)
        {
            return await _deviceClient.PulseOpenAsync(id);
        }
    }
}
