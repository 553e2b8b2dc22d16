/*
 * Implements the subscriber contract with no behaviour: Subscribe and Unsubscribe do nothing, and
 * neither event is ever raised.
 */
using System;

namespace QuadeDor.bacnetwrapper_run.Utils.Subscribe
{
    internal class NoneSubscriber : ISubscriber
    {
        public event EventHandler<ReceivePropertiesEventArgs> ReceiveProperties;

        public event EventHandler<SubscribeStatusEventArgs> Status;

        public void Subscribe() { }

        public void Unsubscribe() { }
    }
}
