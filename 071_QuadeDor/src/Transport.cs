/*
 * Wraps the WCF service client with one session at a time. Every call failure becomes an
 * ErrorEvent plus a trace line instead of an exception. Connect replaces any previous client, and
 * channel open, close and fault notifications are relayed as Transport events. Query methods
 * return null or 0 on failure, and fetched alarms reach callers through AlarmsEvent rather than a
 * return value.
 */
using QuadeDor.G4T;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Security;

namespace QuadeDor
{
    internal class Transport
    {
        /// <summary>
        /// Current client. It is replaced on each Connect and left assigned after Close.
        /// </summary>
        private SMSXMLWebServiceClient G4TAPI;
        private string _login;
        private string _password;

        internal event EventHandler Opened;

        internal event EventHandler Closed;

        internal event EventHandler Faulted;

        internal event EventHandler<ErrorEventArgs> ErrorEvent;

        internal event EventHandler<AlarmsArgs> AlarmsEvent;

        /// <summary>
        /// Synchronized locks on this instance, so reconnects from error handlers, initialization
        /// and params changes run one at a time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        internal void Connect(string login, string password)
        {
            this._login = login;
            this._password = password;
            try
            {
                // The old client is closed first; its channel handlers are removed there, so its
                // closing raises no Closed for the new session.
                if (this.G4TAPI != null)
                    this.Close();
                this.G4TAPI = new SMSXMLWebServiceClient();
                this.G4TAPI.ClientCredentials.UserName.UserName = this._login;
                this.G4TAPI.ClientCredentials.UserName.Password = this._password;
                // The service certificate is accepted if it is in the trusted-people store or
                // chains to a trusted root.
                this.G4TAPI.ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.PeerOrChainTrust;
                this.G4TAPI.InnerChannel.Closed += new EventHandler(this.closed);
                this.G4TAPI.InnerChannel.Faulted += new EventHandler(this.faulted);
                this.G4TAPI.InnerChannel.Opened += new EventHandler(this.opened);
                // Handlers are attached before Open, so the Opened notification is not missed.
                this.G4TAPI.InnerChannel.Open();
            }
            catch (Exception ex)
            {
                // SymmetryServer answers ErrorEvent by reconnecting after a second.
                this.ErrorEvent?.Invoke(this, new ErrorEventArgs(string.Format("Connect: {0}", ex.Message)));
                Trace.WriteLine(string.Format("symmetry: Connect: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Detaches the channel handlers before closing, so a deliberate close does not report
        /// Closed to subscribers.
        /// </summary>
        internal void Close()
        {
            if (this.G4TAPI == null)
                return;
            this.G4TAPI.InnerChannel.Closed -= new EventHandler(this.closed);
            this.G4TAPI.InnerChannel.Faulted -= new EventHandler(this.faulted);
            this.G4TAPI.InnerChannel.Opened -= new EventHandler(this.opened);
            // A faulted or failing channel cannot be closed gracefully and is aborted instead.
            try
            {
                this.G4TAPI.Close();
            }
            catch (CommunicationException)
            {
                this.G4TAPI.Abort();
            }
            catch (TimeoutException)
            {
                this.G4TAPI.Abort();
            }
        }

        /// <summary>
        /// Relays channel notifications with this Transport as the sender.
        /// </summary>
        private void opened(object sender, EventArgs e) => this.Opened?.Invoke(this, new EventArgs());

        private void faulted(object sender, EventArgs e) => this.Faulted?.Invoke(this, new EventArgs());

        private void closed(object sender, EventArgs e) => this.Closed?.Invoke(this, new EventArgs());

        /// <summary>
        /// Lists the server's devices of one type; null on failure, which makes configuration
        /// reading stop.
        /// </summary>
        internal XML_Device[] ReadConfiguration(enDeviceTypes type)
        {
            try
            {
                return this.G4TAPI.G4TGetDevices(new XML_DeviceRequest()
                {
                    DeviceType = type
                });
            }
            catch (Exception ex)
            {
                this.ErrorEvent?.Invoke(this, new ErrorEventArgs(string.Format("ReadConfiguration: {0}", ex.Message)));
                Trace.WriteLine(string.Format("symmetry: ReadConfiguration: {0}", ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Asks statuses for a batch of devices in one call; null on failure, which SymmetryServer
        /// treats as nothing to update.
        /// </summary>
        internal XML_DeviceStatus[] GetStatus(XML_DeviceRequest[] request)
        {
            try
            {
                return this.G4TAPI.G4TGetDeviceStatus(request);
            }
            catch (Exception ex)
            {
                this.ErrorEvent?.Invoke(this, new ErrorEventArgs(string.Format("GetStatus: {0}", ex.Message)));
                Trace.WriteLine(string.Format("symmetry: GetStatus: {0}", ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Returns the commands of the first response entry for the given device; null on failure.
        /// </summary>
        internal XML_Command[] GetCommands(
          enDeviceTypes deviceType,
          int deviceId,
          enCommandType commandType = enCommandType.MANUAL_COMMAND)
        {
            try
            {
                XML_GetDeviceCommandRequest e = new XML_GetDeviceCommandRequest()
                {
                    DeviceType = deviceType,
                    DeviceID = deviceId,
                    CommandType = commandType
                };
                return this.G4TAPI.G4TGetCommands(e)[0].Commands;
            }
            catch (Exception ex)
            {
                this.ErrorEvent?.Invoke(this, new ErrorEventArgs(string.Format("GetCommands: {0}", ex.Message)));
                Trace.WriteLine(string.Format("symmetry: GetCommands: {0}", ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Sends a batch of device commands. Errors surface only through ErrorEvent and the trace.
        /// </summary>
        internal void SendCommand(XML_SendDeviceCommandRequest[] command)
        {
            try
            {
                this.G4TAPI.G4TSendDeviceCommand(command);
            }
            catch (Exception ex)
            {
                this.ErrorEvent?.Invoke(this, new ErrorEventArgs(string.Format("SendCommand: {0}", ex.Message)));
                Trace.WriteLine(string.Format("symmetry: SendCommand: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Fetches all outstanding alarms and hands them to AlarmsEvent subscribers; nothing is
        /// returned.
        /// </summary>
        internal void GetAlarms()
        {
            try
            {
                XML_Alarm[] xmlAlarmArray = this.G4TAPI.G4TGetOutstandingAlarms(new XML_AlarmRequest()
                {
                    AlarmSearchMethod = enAlarmSearchMethod.IncludeAll
                });
                // Subscribers run before this returns, so SymmetryServer routes and acknowledges
                // alarms within its poll.
                this.AlarmsEvent?.Invoke(this, new AlarmsArgs(xmlAlarmArray));
            }
            catch (Exception ex)
            {
                this.ErrorEvent?.Invoke(this, new ErrorEventArgs(string.Format("GetAlarms: {0}", ex.Message)));
                Trace.WriteLine(string.Format("symmetry: GetAlarms: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Used when a session opens. The outstanding alarms are offered to subscribers first, then
        /// every one of them is acknowledged and then cleared.
        /// </summary>
        internal void GetOldAlarm()
        {
            try
            {
                XML_Alarm[] xmlAlarmArray = this.G4TAPI.G4TGetOutstandingAlarms(new XML_AlarmRequest()
                {
                    AlarmSearchMethod = enAlarmSearchMethod.IncludeAll
                });
                this.AlarmsEvent?.Invoke(this, new AlarmsArgs(xmlAlarmArray));
                this.ProcessAlerts(xmlAlarmArray, enAlarmAction.Acknowledge);
                this.ProcessAlerts(xmlAlarmArray, enAlarmAction.Clear);
            }
            catch (Exception ex)
            {
                this.ErrorEvent?.Invoke(this, new ErrorEventArgs(string.Format("getOldAlarm: {0}", ex.Message)));
                Trace.WriteLine(string.Format("symmetry: getOldAlarm: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Sends clear requests exactly as the caller built them.
        /// </summary>
        internal void ProcessAlerts(XML_AlarmClearRequest[] alarms)
        {
            try
            {
                this.G4TAPI.G4TClearOutstandingAlarm(alarms);
            }
            catch (Exception ex)
            {
                this.ErrorEvent?.Invoke(this, new ErrorEventArgs(string.Format("ProcessAlerts: {0}", ex.Message)));
                Trace.WriteLine(string.Format("symmetry: ProcessAlerts: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Builds one request per alarm with the same action and the ProcessedInt resource text as
        /// the message.
        /// </summary>
        internal void ProcessAlerts(XML_Alarm[] alarms, enAlarmAction action)
        {
            try
            {
                XML_AlarmClearRequest[] clearRequests = alarms.Select<XML_Alarm, XML_AlarmClearRequest>(x => new XML_AlarmClearRequest()
                {
                    AlarmID = x.AlarmID,
                    Message = Symmetry_run.Properties.Resources.ProcessedInt,
                    AlarmAction = action
                }).ToArray<XML_AlarmClearRequest>();
                this.G4TAPI.G4TClearOutstandingAlarm(clearRequests);
            }
            catch (Exception ex)
            {
                this.ErrorEvent?.Invoke(this, new ErrorEventArgs(string.Format("ProcessAlerts: {0}", ex.Message)));
                Trace.WriteLine(string.Format("symmetry: ProcessAlerts: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Takes the AlarmID of the last activity since local midnight today, without pagination; 0
        /// when there is none or the call fails.
        /// </summary>
        internal int GetLastEventIndex()
        {
            try
            {
                XML_ActivityDocument activityDocument = this.G4TAPI.G4TGetActivityDocument(new XML_ActivityRequest()
                {
                    ActivitySearchMethod = enActivitySearchMethod.SearchfromDate,
                    SearchActivityFromDateTime = DateTime.Today,
                    UsePagination = false,
                    PageSize = 1000,
                    Bookmark = string.Empty
                });
                // For example, activities listed with AlarmIDs 40, 41 and 45 give 45; the last in
                // list order is used, not the largest.
                return activityDocument.Activities.Length != 0 ? activityDocument.Activities.Last<XML_Activity>().AlarmID : 0;
            }
            catch (Exception ex)
            {
                this.ErrorEvent?.Invoke(this, new ErrorEventArgs(string.Format("GetLastEventIndex: {0}", ex.Message)));
                Trace.WriteLine(string.Format("symmetry: GetLastEventIndex: {0}", ex.Message));
                return 0;
            }
        }

        /// <summary>
        /// Fetches activities starting from the given alarm id, paginated at 1000 per page with an
        /// empty bookmark. Only the Activities array is returned, or null on failure.
        /// </summary>
        internal XML_Activity[] GetEvents(int id)
        {
            try
            {
                return this.G4TAPI.G4TGetActivityDocument(new XML_ActivityRequest()
                {
                    ActivitySearchMethod = enActivitySearchMethod.SearchfromAlarmID,
                    SearchActivityFromTxnID = id,
                    UsePagination = true,
                    PageSize = 1000,
                    Bookmark = string.Empty
                }).Activities;
            }
            catch (Exception ex)
            {
                this.ErrorEvent?.Invoke(this, new ErrorEventArgs(string.Format("GetEvents: {0}", ex.Message)));
                Trace.WriteLine(string.Format("symmetry: GetEvents: {0}", ex.Message));
                return null;
            }
        }
    }
}
