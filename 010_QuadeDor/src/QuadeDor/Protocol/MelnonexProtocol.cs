#if !MonoDevelop
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MelnonexExtLib;

namespace QuadeDor.Protocol
{
	interface IMelnonexProtocol
	{
		bool Check(MelnonexProto protocol);
		IMelnonexRuntime CreateRuntime();
	}

	interface IMelnonexRuntime : IDisposable
	{
		DeviceACCaps ACCaps { get; }
		FaceInfoCaps FaceCaps { get; }

		void Initialize(Controller controller);
		bool Check();
		bool RegisterDoor(Door door);
		bool UnregisterDoor(Door door);
		Task Save();
		Task RunAsync(CancellationToken cancellationToken);

		Task<List<DeviceInfo>> SearchDevicesAsync(string networkInterfaceIP, int searchTime);
		Task<DeviceInfo> GetDeviceInfo();
		Task ClearACLog();
		Task ClearAlarmLog();
		Task SyncDeviceTime();

		Task<DoorSettings> GetDoorSettings(int doorNumber);
		Task SetDoorSettings(int doorNumber, DoorSettings settings);
		Task OpenDoorAsync(int doorNumber);
		Task CloseDoorAsync(int doorNumber);
		Task OpenDoorPermanentlyAsync(int doorNumber);
		Task CloseDoorPermanentlyAsync(int doorNumber);
		Task DoorGrantAccessAsync(int doorNumber, string userId);
		Task DoorDenyAccessAsync(int doorNumber, string userId);

		Task AddUser(JaldeRen.User user, IReadOnlyDictionary<int, int> doorToTimesection);
		Task UpdateUser(JaldeRen.User user, IReadOnlyDictionary<int, int> doorToTimesection);
		Task RemoveUser(JaldeRen.User user);
		Task RemoveAllUsers();
		Task SetUserPhoto(string userId, string photo);
		Task SetTimeZone(int index, JaldeRen.Timezone tz);
		Task<FingerprintData> ScanFingerprint(int channelID, string readerID);
	}
}
#endif
