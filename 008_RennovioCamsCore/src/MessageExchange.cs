using System;
using System.Collections.Generic;
using System.Threading;

namespace Rennovio.Cams.Core
{

    public class MessageExchange : IMessageExchange
    {
        private Dictionary<uint, List<IMessageExchangeUser>> usersByMessage;
        private Queue<Cams3Message> msgQueue;

        /// <summary>
        /// Not used by the constructor, which starts the timer after 50 ms.
        /// </summary>
        public const int TimerDueTime = 100;//ms from start to timer callback


        public const int TimerPeriod = 100;//ms from timer callback to next tiomer callback

        private Timer queueTimer;
        private bool closing;

        public ManualResetEvent ShutdownEvent
        {
            get { return shutdownEvent; }
        }

        private ManualResetEvent shutdownEvent = new ManualResetEvent(false);

 
        public MessageExchange()
        {
            usersByMessage = new Dictionary<uint, List<IMessageExchangeUser>>();
            msgQueue = new Queue<Cams3Message>();

            // The timer begins working immediately and runs until Close lets a tick dispose it.
            queueTimer = new Timer(QueueTimerTick, null, 50, TimerPeriod);
        }




        /// <summary>
        /// The acces function for the rest of the program
        /// </summary>
        /// <param name="message">a message is posted to the queue to be sent to subscribers soon</param>
        /// <returns></returns>
        public void PostMessage(Cams3Message message)
        {
            lock (msgQueue)
            {
                // Messages posted after Close are dropped silently.
                if (!closing)
                {
                    msgQueue.Enqueue(message);
                }
            }
        }

        /// <summary>
        /// Not locked, so subscribing while a tick dispatches can race with the reads of the user
        /// lists.
        /// </summary>
        public void SubscribeToMessage(IMessageExchangeUser user, uint messageType)
        {

            List<IMessageExchangeUser> users;
            if (usersByMessage.ContainsKey(messageType))
                users = usersByMessage[messageType];
            else
            {
                users = new List<IMessageExchangeUser>();
                usersByMessage.Add(messageType, users);
            }

            //avoid putting the same user to the same list  multiple times
            if (users.IndexOf(user) == -1)
                users.Add(user);
        }


        /// <summary>
        /// Shutdown completes on the next tick; wait on ShutdownEvent to know when the queue is
        /// drained.
        /// </summary>
        public void Close()
        {
            lock (msgQueue)
            {
                closing = true;
            }
        }

        private void QueueTimerTick(object status)
        {
            lock (msgQueue)
            {

                if (msgQueue.Count > 0)
                {
                    // Stops the timer while draining so no further ticks are raised during the
                    // dispatch.
                    queueTimer.Change(Timeout.Infinite, Timeout.Infinite);

                    while (msgQueue.Count > 0)
                    {
                        Cams3Message msg = msgQueue.Dequeue();

                        if (usersByMessage.ContainsKey(msg.MessageType))
                        {
                            List<IMessageExchangeUser> users = usersByMessage[msg.MessageType];
                            for (int i = 0; i < users.Count; i++)
                            {
                                // Each handler runs on the thread pool, so handlers may run
                                // concurrently and out of posting order.
                                ThreadPool.QueueUserWorkItem(users[i].MessageReceiveHandler, msg);
                            }
                        }
                    }
                    // Restarted before the closing check; Dispose below then stops it for good.
                    queueTimer.Change(TimerPeriod, TimerPeriod);
                    if (closing)
                    {
                        // Will throw an exception if the timer has already been disposed.
                        try
                        {
                            queueTimer.Dispose();
                        }
                        catch (Exception)
                        {
                        }
                        shutdownEvent.Set();
                        return;
                    }
                }
                else if (closing)
                {
                    // Will throw an exception if the timer has already been disposed.
                    try
                    {
                        queueTimer.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                    shutdownEvent.Set();
                    return;
                }
            }
        }

    }

}
