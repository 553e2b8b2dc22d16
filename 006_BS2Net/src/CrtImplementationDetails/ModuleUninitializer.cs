/*
 * Runs a list of cleanup handlers when the application domain unloads or the process exits. A
 * single instance, created by the static constructor, subscribes SingletonDomainUnload to both
 * AppDomain events. AddHandler pushes handlers onto the inherited Stack under a shared lock, and
 * SingletonDomainUnload takes the same lock and calls every handler with the event's source and
 * arguments. Because Stack enumerates from the top, the handler added last runs first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Security;

namespace CrtImplementationDetails
{
    class ModuleUninitializer : Stack
    {
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            // lockTaken lets the finally block release the monitor only if Enter actually acquired
            // it, even when an exception interrupts Enter.
            bool lockTaken = false;
            
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // PrepareDelegate prepares the handler ahead of time so that it can run inside the
                // constrained region at unload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }


        // Fields
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        // Methods
        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler handler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
           
        }

      

        [SecurityCritical, PrePrepareMethod]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
             bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                IEnumerator enumerator = GetEnumerator();
                try
                {
                    // If a handler throws, the handlers below it are skipped, and the exception
                    // propagates after the enumerator is disposed and the lock is released.
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current)((object)source, arguments);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
}
