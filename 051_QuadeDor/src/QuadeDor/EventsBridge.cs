using DebugForm;
using Elrevex;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Newtonsoft.Json;

namespace QuadeDor
{
    /// <summary>
    /// Keeps one event-bridge subscription alive in a retry loop and raises its hub callbacks as
    /// channel events.
    /// </summary>
    class EventsBridge
    {
        private static readonly string HUB_NAME = "Outbound";
        /// <summary>
        /// Matched against exception messages in poll, where it clears the stored subscription ID
        /// so the next pass creates a new one.
        /// </summary>
        private static readonly string HUB_NOT_EXISTS_ERROR = "The event subscription does not exist.";

        /// <summary>
        /// The trust foundation session token and application ID are 
        /// sent as messages to the bus to validate the SignalR connection between the
        /// client and the event bridge.
        /// </summary>
        private class SecurityInfo
        {
            /// <summary>
            /// Personal Information Service (PIS) session token that has been granted to
            /// the module application. SessionToken must not be null, and must be the
            /// same for the connection and each subscription.
            /// </summary>
            public string SessionToken { get; set; }
            /// <summary>
            /// ID assigned to the application that is associated with trust foundation
            /// session token. ApplicationId must not be null, and must be the same for
            /// the connection and each subscription.
            /// </summary>
            public string ApplicationId { get; set; }
        }

        internal event EventHandler<ChannelArgs<string>>                                    OnChannelFailed,
                                                                                            OnChannelOpened, 
                                                                                            OnChannelClosed,
                                                                                            OnChannelException;
        internal event EventHandler<ChannelArgs<IDictionary<string, object>>>               OnChannelEvent;

        private CancellationTokenSource _cts;

        /// <summary>
        /// No loop is running until Start creates the token source.
        /// </summary>
        internal EventsBridge()
        {
            _cts = null;
        }

        /// <summary>
        /// Returns the hub proxy with its started connection, or null when the start faults.
        /// Handlers are registered before Start so that no callback arrives unhandled.
        /// </summary>
        private async Task<Tuple<IHubProxy, HubConnection>> getWebEventBridgeProxy(string webEventBridgeUri)
        {
            HubConnection connection    = new HubConnection(webEventBridgeUri);
            IHubProxy webEventBridgeProxy = connection.CreateHubProxy(HUB_NAME);
            /* Invoked when a new business event is published by the event bridge.
            * Method argument is of type BusinessEvent
            * */
            webEventBridgeProxy.On<IDictionary<string, object>>("OnBusinessEventReceived", d => OnChannelEvent.Raise(this, new ChannelArgs<IDictionary<string, object>>(d)));

            /* Invoked if an exception occurs on the event bridge, such as the message bus
             * subscription being disabled. Also invoked if the event bridge cannot start
             * due to other non-fatal unused circumstances.
             * Method argument is of type string
             * */
            webEventBridgeProxy.On<string>("OnExceptionRaised", s => OnChannelException.Raise(this, new ChannelArgs<string>(s)));

            /* Invoked when the event bridge loses its connection to the message bus.
             * Attempts will be made to re-connect to the message bus repeatedly.
             * Method argument is not used.
             * */
            webEventBridgeProxy.On("OnConnectionFromMessageBusLost",    () => OnChannelClosed.Raise(this, new ChannelArgs<string>("Connection to message bus lost")));

            /* Invoked when the event bridge establishes a connection to the message bus.
             * Method argument is not used.
             * */
            webEventBridgeProxy.On("OnConnectionToMessageBusEstablished", () => OnChannelOpened.Raise(this, new ChannelArgs<string>("Connection to message bus established")));

            /* Invoked when a heartbeat event is published by the event bridge.
             * Method argument is of type ManagementEvent
             * */
            webEventBridgeProxy.On<IDictionary<string, object>>("OnManagementEvent", d => OnChannelEvent.Raise(this, new ChannelArgs<IDictionary<string, object>>(d)));

            /*  Start the HubConnection, which will allow you to begin receiving events.
            **  Note that this is done PRIOR to configuring the UDS subscription.
            **  This is because we want to be sure that we are listening to events from
            **  the event bridge PRIOR to configuring our subscription with the UDS.
            *   Otherwise, we could miss events if they were to get published in the time
            *   that has elapsed between configuration and listening.  Even though the
            *   event bridge is the first line of defense against event loss and will
            *   automatically resend unacknowledged events once a subscription is
            *   configured, we want to reduce the likeliness further even more by
            *   avoiding situations where events get published before the WebEventBridge is
            *   ready to receive them.
            */
            var connectionTask = connection.Start();
            try
            {
                await connectionTask;
            }
            catch
            {
                connection.Dispose();
                throw;
            }

            // Await rethrows a faulted start, so these checks cover only states that reach this
            // point without an exception.
            if (connectionTask.IsFaulted)
            {
                OnChannelFailed(this, new ChannelArgs<String>("Unable connect to event HUB"));
                return null;
            }
            if (connectionTask.Exception != null)
            {
                OnChannelFailed(this, new ChannelArgs<String>(connectionTask.Exception.Message));
                return null;
            }

            return Tuple.Create(webEventBridgeProxy, connection);
        }

        /// <summary>
        /// async void means Start cannot await this loop. Every failure must be caught in the loop,
        /// or it is lost, and the loop ends only when the token is cancelled.
        /// </summary>
        private async void poll(string sessionToken, ConnectionParameters parameters, CancellationToken token)
        {
            // Durable, so the server keeps the subscription across client restarts. Its ID is
            // stored per RootId and reused on the next run.
            NewEventSubscription sub    = new NewEventSubscription()
            {
                Description = "NorviVio Event Subscription", //  description for subscription
                Is_durable = true,                          //  durable subscription is visible in client list and will be available after client restarting, other non durable
            };

            var eventBridgeUriString    = string.Format(@"https://{0}:{1}/api/access/onguard/openaccess/", parameters.Server, parameters.Port);
            var webEventBridgeUri       = string.Format(@"{0}/{1}", eventBridgeUriString, "eventbridge");

            // isAttempFailed adds a 2 second pause before the next attempt. isSubConnectionLost is
            // true only while a subscription was running, so OnChannelFailed fires once per lost
            // subscription and not on every failed retry.
            var isAttempFailed          = false;
            var isSubConnectionLost     = true;

            while (!token.IsCancellationRequested)
            {
                HubConnection hubConnection = null;
                try
                {
                    if (isAttempFailed)
                    {
                        // Cancelling here throws TaskCanceledException. The general catch handles
                        // it, and the while condition then ends the loop.
                        await Task.Delay(2000, token);
                        isAttempFailed  = false;
                    }

                    var webEventBridgeProxy = await getWebEventBridgeProxy(webEventBridgeUri);
                    hubConnection = webEventBridgeProxy?.Item2;

                    if (webEventBridgeProxy == null) {
                        // A failed connection start is not a lost subscription, so no channel
                        // failure is raised for it.
                        isSubConnectionLost = false;
                        isAttempFailed      = true;
                        continue;
                    }

                    var securityInfo    = new { ApplicationId = APIUtils.APPLICATION_ID, SessionToken = sessionToken };
                    // A null ID means no subscription is stored, so one is created. Otherwise the
                    // stored one is reused through ModifySubscription.
                    var registeredSubId = ElrevexRegistry.GetLastSubscriptionId(parameters.RootId);

                    Trace.WriteLine(string.Format("lenelog: Events bridge. Loop with subId '{0}'", registeredSubId));

                    EventSubscription eventSubscription;
                            
                    if (registeredSubId == null) {
                        Trace.WriteLine("lenelog: Events bridge. Begin create subscription...");
                        eventSubscription   = await webEventBridgeProxy.Item1.Invoke<EventSubscription>("CreateSubscription", securityInfo, sub);
                        Trace.WriteLine(string.Format("lenelog: Events bridge. Subscription '{0}' created.", eventSubscription?.Id.ToString() ?? "null"));
                        // Stored before any heartbeat, so a restart modifies this subscription
                        // instead of creating a duplicate.
                        ElrevexRegistry.SetLastSubscriptionId(parameters.RootId, eventSubscription.Id.Value);
                    } else {
                        Trace.WriteLine(string.Format("lenelog: Events bridge. Try modify subscription '{0}'...", registeredSubId));
                        eventSubscription   = await webEventBridgeProxy.Item1.Invoke<EventSubscription>("ModifySubscription", securityInfo, new { Id = registeredSubId.Value, Description = "NorviVio Event Subscription" });

                        if (eventSubscription != null) {
                            Trace.WriteLine(string.Format("lenelog: Events bridge. Subscription '{0}' ({1}) modified. Created: {2}", registeredSubId, eventSubscription.Id, eventSubscription.Created_date));
                        } else {
                            Trace.WriteLine(string.Format("lenelog: Events bridge. Subscription '{0}' modification failed!", registeredSubId));
                        }
                    }

                    // A null result is treated as a failed attempt, and the next pass retries
                    // after the delay.
                    if (eventSubscription == null)
                    {
                        isSubConnectionLost = false;
                        isAttempFailed      = true;
                        continue;
                    }

                    // From here on, any exception counts as losing an established subscription.
                    isSubConnectionLost     = true;

                    // The heartbeat is sent every 2 seconds for as long as the loop runs. A
                    // heartbeat failure leaves through the catch blocks and starts a new
                    // connection.
                    while (!token.IsCancellationRequested)
                    {
                        await webEventBridgeProxy.Item1.Invoke("ConnectionHeartbeat", securityInfo, eventSubscription);
                        await Task.WhenAny(Task.Delay(2000, token));
                    }

                    // Reached only after cancellation, when the inner loop exits without an
                    // exception.
                    await webEventBridgeProxy.Item1.Invoke("StopSubscription");
                    webEventBridgeProxy = null;
                    eventSubscription   = null;
                    registeredSubId     = null;
                }
                catch (Microsoft.AspNet.SignalR.Client.HubException axf)
                {
                    if (axf.ErrorData != null && axf.ErrorData is JObject) {
                        foreach ( var p in (axf.ErrorData as JObject).Properties()) {
                            Trace.WriteLine(string.Format("lenelog: Events bridge failed. Jo data prop: {0} : {1}", p.Name, p.Value));
                        }

                        var errProp     = (axf.ErrorData as JObject)?.Property("code");

                        // The server reports a deleted or unknown subscription with the code
                        // "system.not_found". Clearing the stored ID makes the next pass create a
                        // fresh subscription.
                        if (errProp != null && errProp.Value.Type == JTokenType.String && errProp.Value.Value<string>() == "system.not_found")
                        {
                            ElrevexRegistry.SetLastSubscriptionId(parameters.RootId, null);
                        } else {
                            Trace.WriteLine("lenelog: Events bridge exception (code prop not found): " + axf.Message + ".");
                        }
                    } else {
                        Trace.WriteLine("lenelog: Events bridge exception 2: " + axf.Message + ".");
                    }

                    // Hub errors never raise OnChannelFailed. They only schedule a delayed retry.
                    isAttempFailed      = true;
                    isSubConnectionLost = false;
                }
                catch (Exception axe)
                {
                    // This check runs before the flag is reset below, so only the first failure
                    // after a working subscription is reported.
                    if (isSubConnectionLost) {
                        OnChannelFailed.Invoke(this, new ChannelArgs<string>("Events bridge connection failed!"));
                    }

                    // This is the same missing-subscription case, detected from a plain exception
                    // message instead of hub error data.
                    if (axe.Message == HUB_NOT_EXISTS_ERROR) {
                        ElrevexRegistry.SetLastSubscriptionId(parameters.RootId, null);
                        Trace.WriteLine("lenelog: Events bridge clean (by native ex) subscription as not existed.");
                    }

                    Trace.WriteLine("lenelog: Events bridge failed: " + axe.Message);
                    isAttempFailed      = true;
                    isSubConnectionLost = false;
                }
                finally
                {
                    // Stopped without waiting for the server's answer, so a lost server does not
                    // hold the next attempt back.
                    hubConnection?.Stop(TimeSpan.Zero);
                    hubConnection?.Dispose();
                }
            }
        }

        /// <summary>
        /// Cancelling the token ends the running loop, and clearing the field makes a second Stop
        /// call do nothing.
        /// </summary>
        internal void Stop()
        {
            if (_cts != null)
            {
                _cts.Cancel();
                _cts = null;
            }
        }

        internal void Start(string sessionToken, ConnectionParameters connectionParameters)
        {
            // Stop runs first so that a repeated Start never leaves two loops heartbeating at
            // once.
            Stop();
            _cts                = new CancellationTokenSource();
            poll(sessionToken, connectionParameters, _cts.Token);
        }
    }
}
