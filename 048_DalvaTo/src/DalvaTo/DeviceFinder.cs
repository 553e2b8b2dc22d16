/*
 * Runs a network discovery through the SADP wrapper on a background thread and reports the devices
 * found through an event. BeginFind reads the library version, replaces the result list and starts
 * searchProc. searchProc starts discovery with searchCallback as the native callback, waits ten
 * seconds, stops discovery and raises OnSearchCompleted. searchCallback keeps only added entries
 * whose category falls in an accepted range. One shared instance, obtained through Get, owns the
 * list and the thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace DalvaTo
{
    /// <summary>
    /// Event data with the SADP error code and a read-only view of the devices collected in one
    /// search.
    /// </summary>
    class SearchCompletedArgs: EventArgs
    {
        internal ErrorsEnum ErrorCode { get; private set; }
        internal ReadOnlyCollection<SADP_DEVICE_INFO> Devices { get; private set; }

        internal SearchCompletedArgs(ErrorsEnum errorCode, List<SADP_DEVICE_INFO> devices)
        {
            this.ErrorCode = errorCode;
            // AsReadOnly wraps the list without copying it, and BeginFind assigns a new list for
            // each search, so a later search does not touch this view.
            this.Devices = devices.AsReadOnly();
        }
    }
    
    internal class DeviceFinder
    {
        internal event EventHandler<SearchCompletedArgs> OnSearchCompleted;
        
        private static DeviceFinder _instance;
        private List<SADP_DEVICE_INFO> _devices;
        private Thread _searchThread;

        private DeviceFinder()
        {
            _searchThread = null;
            _devices = new List<SADP_DEVICE_INFO>();
        }

        internal static DeviceFinder Get()
        {
            if (_instance == null)
            {
                _instance = new DeviceFinder();
            }
            return _instance; 
        }

        void searchCallback(IntPtr lpDeviceInfo, IntPtr pUserData)
        {
            var deviceInfo = MarshalUtils.GetStructure<SADP_DEVICE_INFO>(lpDeviceInfo);
            Trace.WriteLine(
                $"hik: devFindResult {deviceInfo.iResult}... serial: {QuadeDor.Utils.ByteArrayToString(deviceInfo.szSerialNO)}, descr: {QuadeDor.Utils.ByteArrayToString(deviceInfo.szDevDesc)}, digits: {deviceInfo.dwDeviceType}");
            if (deviceInfo.iResult == InfoResultEnum.ADD)
            {
                // The mask keeps the low 20 bits as the category; for example 0x123D0002 masked
                // gives 0xD0002, which lies in the first accepted range.
                uint categoryId = deviceInfo.dwDeviceType & 0x000fffff;
                // In effect the kept categories are 0xD0001 to 0xD0004 and 0xD000E to 0xDFFFF;
                // 0xD004F and 0xD003D both lie inside the second range.
                if (((categoryId >= 0xD0001 &&
                        categoryId <= 0xD0004) ||
                        categoryId == 0xD004F ||
                        categoryId == 0xD003D ||
                        categoryId >= 0xD000E &&
                        categoryId <= 0xD0010) || 
                        categoryId > 0xD0010 && 
                        categoryId <= 0xDFFFF)
                {
                    _devices.Add(deviceInfo);
                }

            }
        }

        void searchProc()
        {
            var nativeCallback = new SADPWrapper.DEVICE_FIND_CALLBACK(searchCallback);
            var callbackResult = SADPWrapper.SADP_Start_V30(nativeCallback, 0, IntPtr.Zero);
            // A zero return means discovery did not start, so the event is raised at once with the
            // SDK error and whatever list is currently held.
            if (callbackResult == 0)
            {
                OnSearchCompleted.Raise(this, new SearchCompletedArgs(SADPWrapper.SADP_GetLastError(), _devices));
                return;
            }
            Thread.Sleep(10 * 1000);
            SADPWrapper.SADP_Stop();
            // Keeps the callback delegate reachable until after SADP_Stop, so the garbage
            // collector cannot reclaim it while native code may still call it.
            GC.KeepAlive(nativeCallback);
            OnSearchCompleted.Raise(this, new SearchCompletedArgs(SADPWrapper.SADP_GetLastError(), _devices));
        }

        internal BeginSearchResults BeginFind(out string sadpVersion)
        {
            sadpVersion = String.Empty;
            // A call made while a search thread is still running starts nothing new.
            if (_searchThread != null && _searchThread.IsAlive) return BeginSearchResults.InProgress;
            try
            {
                var verData = BitConverter.GetBytes(SADPWrapper.SADP_GetSadpVersion()).Reverse().ToArray();
                sadpVersion = string.Join(".", verData);
            }
            catch
            {
                return BeginSearchResults.InitFailed;
            }
            _devices = new List<SADP_DEVICE_INFO>();
            _searchThread = new Thread(searchProc);
            _searchThread.Start();
            return BeginSearchResults.SearchBegun;
        }
    }
}
