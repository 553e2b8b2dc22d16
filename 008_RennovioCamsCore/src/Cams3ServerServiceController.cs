/*
 * Controls one Windows service through a single ServiceController and turns its exceptions into
 * boolean results. The constructor names the service, stores a timeout and probes the service
 * once, so IsServiceInstalled and Status are set before first use. Start and Stop only send the
 * request. The WaitFor methods then block on the same controller until the target state is reached
 * or the timeout passes. WaitForStopWithForceKill adds a process kill when the stop wait fails.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;

namespace Rennovio.Cams.Core
{
    public class Cams3ServerServiceController
    {
        /// <summary>
        /// Created without a name; the constructor assigns ServiceName before any other use, so
        /// every member acts on that one service.
        /// </summary>
        private ServiceController sc = new ServiceController();
        public ServiceControllerStatus Status { get; set; }
        public bool IsServiceInstalled { get; set; }

        public int shutdownTimeoutInSeconds { get; set; }

        /// <summary>
        /// Constructs a valid ServiceController class.
        /// </summary>
        public Cams3ServerServiceController(string serviceName, int shutdownTimeout)
        {
            sc.ServiceName = serviceName;
            this.shutdownTimeoutInSeconds = shutdownTimeout;
            GetServiceStatus();
        }

        /// <summary>
        /// Status throws when no service of that name exists, which lands in the catch; Status then
        /// keeps its previous value and only IsServiceInstalled changes.
        /// </summary>
        public void GetServiceStatus()
        {
            try
            {
                sc.Refresh();
                this.Status = sc.Status;
                IsServiceInstalled = true;

            }
            catch (Exception)
            {
                // Most likely the service has not been installed 
                IsServiceInstalled = false;
                return;
            }
        }

        public bool IsRunning()
        {
            // Refreshes the controller on each call but leaves the Status property untouched;
            // there is no try, so an exception from a missing service reaches the caller.
            sc.Refresh();
            if (sc.Status == ServiceControllerStatus.Running)
                return true;
            else
                return false;
        }

        public bool IsStartPending()
        {
            sc.Refresh();
            if (sc.Status == ServiceControllerStatus.StartPending)
                return true;
            else
                return false;
        }

        /// <summary>
        /// True means only that the start request was accepted, not that the service is running;
        /// WaitForStart confirms the state.
        /// </summary>
        public bool Start()
        {
            try
            {
                sc.Start();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Start(string[] args)
        {
            try
            {
                sc.Start(args);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Stop()
        {
            try
            {
                sc.Stop();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool WaitForStart()
        {
            try
            {
                // The TimeSpan arguments are days, hours, minutes and seconds, so 30 waits 30
                // seconds; the stored timeout serves starting as well as stopping, and a timeout
                // throws and is reported as false.
                sc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 0, shutdownTimeoutInSeconds));
                if (sc.Status == ServiceControllerStatus.Running)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                // Race condition
                return false;
            }
        }

        public bool WaitForStart(int seconds)
        {
            try
            {
                sc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 0, seconds));
                if (sc.Status == ServiceControllerStatus.Running)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                // Race condition
                return false;
            }
        }

        public bool WaitForStop()
        {
            bool returnValue = false;

            try
            {
                sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 0, shutdownTimeoutInSeconds));

                returnValue = sc.Status == ServiceControllerStatus.Stopped;
                return returnValue;
            }
            catch (Exception)
            {
                // Race condition
                return false;
            }
        }

        /// <summary>
        /// After a failed stop wait, kills the first process returned for processName (a name
        /// without its extension). True then means only that Kill was called; no matching process
        /// throws inside the try and yields false.
        /// </summary>
        public bool WaitForStopWithForceKill(string processName)
        {
            if (WaitForStop())
            {
                return true;
            }
            else
            {
                // Try to force kill
                try
                {
                    Process[] processCollection = System.Diagnostics.Process.GetProcessesByName(processName);
                    processCollection[0].Kill();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
