/*
 * Adapts the COM connection-point model to .NET event accessors. Each add_ method subscribes one
 * handler: it creates a sink helper, advises it on a single connection point and keeps it in a
 * list. Each remove_ method finds the helper holding an equal delegate, unadvises it by its cookie
 * and drops it. The connection point is looked up lazily through Init on the first add, using the
 * container given to the constructor. When a removal empties the list, the connection point is
 * released and both fields are nulled, so a later add repeats Init. Every accessor runs under
 * lock(this), which orders all changes to this shared state.
 */
namespace IPModuleLib {
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Wrapper class for handling events coming from a connection point.
    /// </summary>
    internal sealed partial class _ICooMonitorEvents_EventProvider : _ICooMonitorEvents_Event, IDisposable {
        /// <summary>
        /// Set once by the constructor and never cleared. Init queries it each time the connection
        /// point has to be looked up again, including after a full removal.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per successful add, in the order the adds happened, across all
        /// events. It is null before the first add and again after the last helper is removed, and
        /// the remove_ methods test exactly that to return early.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null until the first add and again after a removal empties the list. The add_ methods
        /// test this field, not the list, to decide whether Init must run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Only stores the container; no COM call is made until an add_ method needs the connection
        /// point. An object that does not implement IConnectionPointContainer fails the cast with
        /// InvalidCastException here, before any handler can be added.
        /// </summary>
        public _ICooMonitorEvents_EventProvider(Object container) {
            m_ConnectionPointContainer = (IConnectionPointContainer)container;
            return;
        }

        /// <summary>
        /// Looks up the connection point for the event interface and starts a new, empty helper
        /// list. It replaces both fields, so every caller here calls it only while
        /// m_ConnectionPoint is null and inside the caller's lock. That covers both a fresh
        /// provider and the state left by a full removal.
        /// </summary>
        private void Init() {
            IConnectionPoint ConnectionPoint = null;
            // The sixteen bytes are the interface ID of the outgoing event interface. Guid(byte[])
            // requires exactly sixteen bytes and throws ArgumentException for any other length.
            Guid g = new Guid(new Byte[] {
                                         229,
                                         61,
                                         54,
                                         37,
                                         164,
                                         158,
                                         20,
                                         64,
                                         181,
                                         191,
                                         133,
                                         142,
                                         170,
                                         228,
                                         66,
                                         247
                                     });
            // The interop declaration of FindConnectionPoint has no return value, so a failing
            // HRESULT surfaces as an exception. In that case m_ConnectionPoint stays null and the
            // list is not reset, so the next add simply tries Init again.
            m_ConnectionPointContainer.FindConnectionPoint(ref g, out ConnectionPoint);
            m_ConnectionPoint = (IConnectionPoint)ConnectionPoint;
            // The list is created after the connection point is stored. The add_ methods rely on
            // the list existing whenever m_ConnectionPoint is non-null, because they call Add on
            // it without a check.
            m_aEventSinkHelpers = new ArrayList();

            return;
        }

    #region _ICooMonitorEvents_Event Members

        /// <summary>
        /// The wrapper methods implementing the provided event interface.
        /// </summary>
        public void add_VistaCIDReport
                       (_ICooMonitorEvents_VistaCIDReportEventHandler handler) {
            // Subscribes a handler for the VistaCIDReport event. The lock covers the lazy Init,
            // the Advise call and the list update together. Two concurrent first adds therefore
            // cannot both see a null connection point and overwrite each other's Init results.
            lock (this) {
                // Null both before the first subscription and after the last one was removed.
                // Either way, Init fetches the connection point again and starts a fresh list.
                if (m_ConnectionPoint == null) {
                    Init();
                }
                // Each subscription gets its own helper and its own Advise, even when other events
                // already have helpers. Subscribing the same delegate twice yields two helpers and
                // two cookies.
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                // If Advise throws, nothing below runs, so the helper never enters the list and no
                // cookie is stored. When Init ran just before, the connection point stays set with
                // an empty list.
                m_ConnectionPoint.Advise(helper, out cookie);
                // The cookie is the only handle Unadvise accepts. It is kept on the helper so the
                // matching remove_ call can read it back.
                helper.m_dwCookie = cookie;
                // Only the VistaCIDReport field is assigned here, and remove_VistaCIDReport
                // searches the list by this field alone.
                helper.m_VistaCIDReportDelegate = handler;
                // Appending after Advise keeps the list limited to helpers that were advised
                // successfully.
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Unsubscribes one VistaCIDReport handler. It searches the helpers in insertion order,
        /// removes the first whose VistaCIDReport delegate equals the argument, and unadvises its
        /// cookie. If that helper was the only one in the list, it also releases the connection
        /// point.
        /// </summary>
        public void remove_VistaCIDReport
                       (_ICooMonitorEvents_VistaCIDReportEventHandler handler) {
            // Shares the monitor used by every add_ method, so the search, removal and possible
            // release cannot interleave with an add that is running Init or appending.
            lock (this) {
                // Null means no add has succeeded since construction or since the last full
                // removal, so there is nothing to unadvise.
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                // len is the count before any removal. The later len > 1 test uses it to tell
                // whether other helpers remain once this one is gone.
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                // RemoveAt shifts later items down, but the loop breaks right after any removal.
                // The stale len bound is therefore never used to read past the new end.
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    // A helper whose VistaCIDReport field is null is skipped, and a null handler
                    // never matches, because the null check comes first. Delegate Equals compares
                    // target and method, so a newly created delegate wrapping the same method on
                    // the same object also matches.
                    if ((helper.m_VistaCIDReportDelegate != null) && 
                        helper.m_VistaCIDReportDelegate.Equals(handler)) {
                        // The helper leaves the list before Unadvise is called, so if Unadvise
                        // throws, the list no longer holds it.
                        m_aEventSinkHelpers.RemoveAt(index);
                        // Uses the cookie saved by the add_ method; the connection point
                        // identifies the sink to detach by that value.
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        // Example: with three helpers, len is 3, so after the match the method
                        // stops here. The connection point stays advised for the other two.
                        if (len > 1) break;
                        // Reached when len was 1, meaning the list is now empty. Releasing the
                        // runtime callable wrapper drops this provider's reference to the
                        // connection point.
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        // Setting both fields to null returns the provider to its initial state.
                        // The next add_ call runs Init again, and the next remove_ call returns at
                        // the null check.
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Follows the same steps as add_VistaCIDReport but stores the handler in the
        /// VistaProgramReport field. Example: after one VistaCIDReport add and this add, the list
        /// holds two helpers with two distinct cookies, both advised on one connection point.
        /// </summary>
        public void add_VistaProgramReport
                       (_ICooMonitorEvents_VistaProgramReportEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaProgramReportDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// If no helper carries an equal VistaProgramReport delegate, the loop runs to len and the
        /// method returns with nothing changed. The list, the connection point and every other
        /// subscription stay as they were, and no exception signals the miss.
        /// </summary>
        public void remove_VistaProgramReport
                       (_ICooMonitorEvents_VistaProgramReportEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaProgramReportDelegate != null) && 
                        helper.m_VistaProgramReportDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Adding the same delegate twice produces two helpers, each advised separately with its
        /// own cookie. The list keeps both, in the order they were added.
        /// </summary>
        public void add_VistaPanelStatusEx
                       (_ICooMonitorEvents_VistaPanelStatusExEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaPanelStatusExDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Removes at most one helper per call. With a delegate added twice, the first call takes
        /// the earlier helper and unadvises its cookie, and a second call is needed for the later
        /// one.
        /// </summary>
        public void remove_VistaPanelStatusEx
                       (_ICooMonitorEvents_VistaPanelStatusExEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaPanelStatusExDelegate != null) && 
                        helper.m_VistaPanelStatusExDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// When this is the first subscription of any event, m_ConnectionPoint is null and Init
        /// runs first. Later adds for any event reuse that connection point and just append a
        /// helper.
        /// </summary>
        public void add_VistaPartitionStatus
                       (_ICooMonitorEvents_VistaPartitionStatusEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaPartitionStatusDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Trace with two helpers, one for VistaPartitionStatus at index 1. len is 2; index 0 does
        /// not match; index 1 matches and is removed and unadvised. Because len &gt; 1, the
        /// connection point stays in place.
        /// </summary>
        public void remove_VistaPartitionStatus
                       (_ICooMonitorEvents_VistaPartitionStatusEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaPartitionStatusDelegate != null) && 
                        helper.m_VistaPartitionStatusDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// If Advise throws here, the exception leaves the lock block and the method, and the new
        /// helper is discarded. m_aEventSinkHelpers is unchanged, so the caller can retry the add.
        /// </summary>
        public void add_VistaPartitionDesc
                       (_ICooMonitorEvents_VistaPartitionDescEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaPartitionDescDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Trace with a single helper holding this handler. len is 1; it matches at index 0 and is
        /// removed and unadvised. The len &gt; 1 test fails, so the connection point is released
        /// and both fields are set to null.
        /// </summary>
        public void remove_VistaPartitionDesc
                       (_ICooMonitorEvents_VistaPartitionDescEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaPartitionDescDelegate != null) && 
                        helper.m_VistaPartitionDescDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Passing a null handler still advises a helper and appends it to the list. Because the
        /// remove_ methods skip helpers whose field is null, no remove_VistaArmPartitionResult call
        /// ever matches that helper.
        /// </summary>
        public void add_VistaArmPartitionResult
                       (_ICooMonitorEvents_VistaArmPartitionResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaArmPartitionResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// The null check on m_aEventSinkHelpers also covers a remove made before any add.
        /// Unsubscribing a handler that was never added therefore returns without effect, whatever
        /// the provider's state.
        /// </summary>
        public void remove_VistaArmPartitionResult
                       (_ICooMonitorEvents_VistaArmPartitionResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaArmPartitionResultDelegate != null) && 
                        helper.m_VistaArmPartitionResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// The stored cookie ties this helper to its advise. remove_VistaDisarmPartitionResult
        /// later passes it back to Unadvise unchanged.
        /// </summary>
        public void add_VistaDisarmPartitionResult
                       (_ICooMonitorEvents_VistaDisarmPartitionResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaDisarmPartitionResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Delegate equality decides the match. A separately created delegate pointing at the same
        /// method and target removes the subscription just as the original instance would.
        /// </summary>
        public void remove_VistaDisarmPartitionResult
                       (_ICooMonitorEvents_VistaDisarmPartitionResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaDisarmPartitionResultDelegate != null) && 
                        helper.m_VistaDisarmPartitionResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Runs entirely under lock(this), the same monitor every remove_ method takes. An add and
        /// a remove, for any events, therefore never interleave their list updates.
        /// </summary>
        public void add_VistaBypassZoneResult
                       (_ICooMonitorEvents_VistaBypassZoneResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaBypassZoneResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Unadvise is called with the removed helper's cookie before any release. The connection
        /// point is told to drop this sink even when it is the last one.
        /// </summary>
        public void remove_VistaBypassZoneResult
                       (_ICooMonitorEvents_VistaBypassZoneResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaBypassZoneResultDelegate != null) && 
                        helper.m_VistaBypassZoneResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// After a full removal has nulled both fields, this add calls Init again. Init runs
        /// FindConnectionPoint on the stored container and starts a new list, with this helper as
        /// its first item.
        /// </summary>
        public void add_VistaUnbypassZoneResult
                       (_ICooMonitorEvents_VistaUnbypassZoneResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaUnbypassZoneResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Only the VistaUnbypassZoneResult field is compared. A helper added through
        /// add_VistaBypassZoneResult is never removed here, since that method fills a different
        /// field.
        /// </summary>
        public void remove_VistaUnbypassZoneResult
                       (_ICooMonitorEvents_VistaUnbypassZoneResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaUnbypassZoneResultDelegate != null) && 
                        helper.m_VistaUnbypassZoneResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// The list grows by one per successful add and shrinks by one per matched remove. Example:
        /// three adds followed by one matched remove leave two helpers and an active connection
        /// point.
        /// </summary>
        public void add_VistaZoneListByStateResult
                       (_ICooMonitorEvents_VistaZoneListByStateResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaZoneListByStateResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Search order is the order of the adds across all events. A VistaZoneListByStateResult
        /// helper placed after many others is reached only after each earlier helper has been
        /// checked.
        /// </summary>
        public void remove_VistaZoneListByStateResult
                       (_ICooMonitorEvents_VistaZoneListByStateResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaZoneListByStateResultDelegate != null) && 
                        helper.m_VistaZoneListByStateResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Every helper appended here shares the one connection point found by Init; there is no
        /// separate connection point per event. While the list stays non-empty, subscribing to
        /// further events never repeats FindConnectionPoint.
        /// </summary>
        public void add_VistaZoneInfoResult
                       (_ICooMonitorEvents_VistaZoneInfoResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaZoneInfoResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Returning early when the list is null also avoids touching m_ConnectionPoint, which is
        /// null in the same state. No Unadvise is attempted on a connection point that was already
        /// released.
        /// </summary>
        public void remove_VistaZoneInfoResult
                       (_ICooMonitorEvents_VistaZoneInfoResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaZoneInfoResultDelegate != null) && 
                        helper.m_VistaZoneInfoResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// The helper is advised, gets its cookie and delegate, and joins the list all under the
        /// lock. No remove_ call can observe the helper halfway through these steps.
        /// </summary>
        public void add_VistaUserLevelResult
                       (_ICooMonitorEvents_VistaUserLevelResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaUserLevelResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Example: helpers A, B and C, where B holds this handler. len is 3; B matches at index 1
        /// and is removed, leaving A and C at indexes 0 and 1. The break prevents reading index 2.
        /// </summary>
        public void remove_VistaUserLevelResult
                       (_ICooMonitorEvents_VistaUserLevelResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaUserLevelResultDelegate != null) && 
                        helper.m_VistaUserLevelResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Nothing checks the list for an existing equal handler before advising again. The same
        /// delegate is advised and tracked once more each time this add is called.
        /// </summary>
        public void add_VistaPartitionNumResult
                       (_ICooMonitorEvents_VistaPartitionNumResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaPartitionNumResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// A failed search leaves all len helpers in place. A successful one always unadvises
        /// first, then decides from len whether the connection point is still needed.
        /// </summary>
        public void remove_VistaPartitionNumResult
                       (_ICooMonitorEvents_VistaPartitionNumResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaPartitionNumResultDelegate != null) && 
                        helper.m_VistaPartitionNumResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// The cookie is held only by the helper and is not returned to the caller. The sole way to
        /// undo this subscription is a remove_VistaZoneNumResult call with an equal delegate.
        /// </summary>
        public void add_VistaZoneNumResult
                       (_ICooMonitorEvents_VistaZoneNumResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaZoneNumResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// When the removed helper was the last one, ReleaseComObject runs after Unadvise. The sink
        /// is detached while the connection point reference is still usable.
        /// </summary>
        public void remove_VistaZoneNumResult
                       (_ICooMonitorEvents_VistaZoneNumResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaZoneNumResultDelegate != null) && 
                        helper.m_VistaZoneNumResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Init is skipped whenever m_ConnectionPoint is already set, and the list is expected to
        /// exist in that state. That holds because Init sets both fields and a full removal clears
        /// both together.
        /// </summary>
        public void add_FullControlPanelStatus
                       (_ICooMonitorEvents_FullControlPanelStatusEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_FullControlPanelStatusDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// The cast expects every list item to be a sink helper, which is what each add_ method
        /// here appends.
        /// </summary>
        public void remove_FullControlPanelStatus
                       (_ICooMonitorEvents_FullControlPanelStatusEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_FullControlPanelStatusDelegate != null) && 
                        helper.m_FullControlPanelStatusDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Example: on a fresh provider, this call runs Init, advises one helper and leaves the
        /// list with count 1. A second add for any event skips Init and raises the count to 2.
        /// </summary>
        public void add_FullControlPanelCIDReport
                       (_ICooMonitorEvents_FullControlPanelCIDReportEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_FullControlPanelCIDReportDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// With count 2 and this handler in the list, the removal leaves one helper and keeps the
        /// connection point. Removing that last helper through its own remove_ method then releases
        /// the connection point.
        /// </summary>
        public void remove_FullControlPanelCIDReport
                       (_ICooMonitorEvents_FullControlPanelCIDReportEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_FullControlPanelCIDReportDelegate != null) && 
                        helper.m_FullControlPanelCIDReportDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribing here does not disturb existing helpers. Their cookies and delegates stay as
        /// they are, and the new helper is appended at the end of the list.
        /// </summary>
        public void add_FullControlPhoneLineBreak
                       (_ICooMonitorEvents_FullControlPhoneLineBreakEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_FullControlPhoneLineBreakDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// A second call for an already removed handler either finds no match or, if the list was
        /// emptied, returns at the null check. Neither path calls Unadvise.
        /// </summary>
        public void remove_FullControlPhoneLineBreak
                       (_ICooMonitorEvents_FullControlPhoneLineBreakEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_FullControlPhoneLineBreakDelegate != null) && 
                        helper.m_FullControlPhoneLineBreakDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// If Init throws because FindConnectionPoint fails, the exception propagates before any
        /// helper is created. The provider stays without a connection point, and the next add
        /// attempts Init again.
        /// </summary>
        public void add_FullControlPanelTamperEvent
                       (_ICooMonitorEvents_FullControlPanelTamperEventEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_FullControlPanelTamperEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// The null test on the FullControlPanelTamperEvent field comes before Equals. Helpers
        /// whose field for this event is null are skipped without any call through a null
        /// reference.
        /// </summary>
        public void remove_FullControlPanelTamperEvent
                       (_ICooMonitorEvents_FullControlPanelTamperEventEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_FullControlPanelTamperEventDelegate != null) && 
                        helper.m_FullControlPanelTamperEventDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Stores the handler in the VictrixPanelStatusEvent field of a new helper. The helper's
        /// index in the list is its position among all successful adds, for every event so far.
        /// </summary>
        public void add_VictrixPanelStatusEvent
                       (_ICooMonitorEvents_VictrixPanelStatusEventEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VictrixPanelStatusEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Searches for the VictrixPanelStatusEvent field only. Example: with helpers for NewAlarm
        /// and this event at indexes 0 and 1, the first is skipped and the second is removed, and
        /// the NewAlarm helper keeps the connection point alive.
        /// </summary>
        public void remove_VictrixPanelStatusEvent
                       (_ICooMonitorEvents_VictrixPanelStatusEventEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VictrixPanelStatusEventDelegate != null) && 
                        helper.m_VictrixPanelStatusEventDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// If this is the add that follows a full removal, the earlier connection point was already
        /// released, and Init obtains a new one from the same container.
        /// </summary>
        public void add_VictrixRtcEvent
                       (_ICooMonitorEvents_VictrixRtcEventEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VictrixRtcEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Once a match is found, the method breaks whether or not the connection point is
        /// released. At most one RemoveAt and one Unadvise run per call.
        /// </summary>
        public void remove_VictrixRtcEvent
                       (_ICooMonitorEvents_VictrixRtcEventEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VictrixRtcEventDelegate != null) && 
                        helper.m_VictrixRtcEventDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Concurrent adds from different threads wait on the same lock, so their helpers enter the
        /// list one at a time and Init runs at most once for them.
        /// </summary>
        public void add_VictrixCidEvent
                       (_ICooMonitorEvents_VictrixCidEventEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VictrixCidEventDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Example: a provider holding one VictrixCidEvent helper and nothing else. This call
        /// empties the list, releases the connection point and nulls both fields. A following
        /// add_VictrixCidEvent runs Init and advises a new helper with a new cookie.
        /// </summary>
        public void remove_VictrixCidEvent
                       (_ICooMonitorEvents_VictrixCidEventEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VictrixCidEventDelegate != null) && 
                        helper.m_VictrixCidEventDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Fills the VictrixRelayResult field and leaves the cookie on the helper. This is the pair
        /// of values remove_VictrixRelayResult needs to find and detach it.
        /// </summary>
        public void add_VictrixRelayResult
                       (_ICooMonitorEvents_VictrixRelayResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VictrixRelayResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// len is captured before the loop and not updated. That works here because the loop never
        /// continues after RemoveAt, so the count it started with is the one it ends with on a
        /// miss.
        /// </summary>
        public void remove_VictrixRelayResult
                       (_ICooMonitorEvents_VictrixRelayResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VictrixRelayResultDelegate != null) && 
                        helper.m_VictrixRelayResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// A handler subscribed here and also to another event produces two helpers, one per event.
        /// Each must be removed through its own event's remove_ method.
        /// </summary>
        public void add_VistaGetPanelTimeResult
                       (_ICooMonitorEvents_VistaGetPanelTimeResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaGetPanelTimeResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Unsubscribing the VistaGetPanelTimeResult handler leaves helpers for all other events in
        /// the list, each with its cookie still advised.
        /// </summary>
        public void remove_VistaGetPanelTimeResult
                       (_ICooMonitorEvents_VistaGetPanelTimeResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaGetPanelTimeResultDelegate != null) && 
                        helper.m_VistaGetPanelTimeResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Advise hands the connection point a new sink each time. Even with many DeviceConnected
        /// handlers, each one is detached independently by its own cookie.
        /// </summary>
        public void add_DeviceConnected
                       (_ICooMonitorEvents_DeviceConnectedEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_DeviceConnectedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// The len &gt; 1 test looks at the count before removal, not after. Example: with count 2,
        /// one helper is left and the connection point is kept; with count 1, none is left and it
        /// is released.
        /// </summary>
        public void remove_DeviceConnected
                       (_ICooMonitorEvents_DeviceConnectedEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_DeviceConnectedDelegate != null) && 
                        helper.m_DeviceConnectedDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Advise can fail after Init has just succeeded; the list then stays empty while
        /// m_ConnectionPoint is set. The next add skips Init and advises on the same connection
        /// point.
        /// </summary>
        public void add_DeviceDisConnected
                       (_ICooMonitorEvents_DeviceDisConnectedEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_DeviceDisConnectedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// When the list exists but is empty, which can follow a failed Advise right after Init,
        /// len is 0 and the loop body never runs. The method returns without releasing anything.
        /// </summary>
        public void remove_DeviceDisConnected
                       (_ICooMonitorEvents_DeviceDisConnectedEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_DeviceDisConnectedDelegate != null) && 
                        helper.m_DeviceDisConnectedDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// The helper list owns the only managed reference to each helper created here. Dropping a
        /// helper from the list is done solely by the matching remove_ method.
        /// </summary>
        public void add_ModifyPasswdResult
                       (_ICooMonitorEvents_ModifyPasswdResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ModifyPasswdResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Finds the ModifyPasswdResult subscription by delegate equality, unadvises it, and
        /// releases the connection point when it was the last subscription of any event.
        /// </summary>
        public void remove_ModifyPasswdResult
                       (_ICooMonitorEvents_ModifyPasswdResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_ModifyPasswdResultDelegate != null) && 
                        helper.m_ModifyPasswdResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Works the same for every event: look up the connection point if needed, advise a fresh
        /// helper, record its cookie and the NewDisplayMsg delegate, then append it.
        /// </summary>
        public void add_NewDisplayMsg
                       (_ICooMonitorEvents_NewDisplayMsgEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_NewDisplayMsgDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// A NewDisplayMsg handler subscribed three times needs three remove calls. Each call
        /// removes the earliest remaining copy, with len dropping from 3 to 2 to 1, and the last
        /// call also releases the connection point when no other helpers exist.
        /// </summary>
        public void remove_NewDisplayMsg
                       (_ICooMonitorEvents_NewDisplayMsgEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_NewDisplayMsgDelegate != null) && 
                        helper.m_NewDisplayMsgDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Adding while another thread is inside a remove_ method blocks until that remove
        /// finishes. If that remove emptied the list, this add sees a null connection point and
        /// runs Init.
        /// </summary>
        public void add_PanelStatus
                       (_ICooMonitorEvents_PanelStatusEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_PanelStatusDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// The method does not report whether anything was removed. Callers cannot tell a matched
        /// removal from a miss, except through later events no longer arriving.
        /// </summary>
        public void remove_PanelStatus
                       (_ICooMonitorEvents_PanelStatusEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_PanelStatusDelegate != null) && 
                        helper.m_PanelStatusDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Init is reached only through the null test on m_ConnectionPoint. A ProgramData add on a
        /// provider with other active subscriptions never resets the list they are in.
        /// </summary>
        public void add_ProgramData
                       (_ICooMonitorEvents_ProgramDataEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ProgramDataDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Release happens only on the path where len was 1. Removing ProgramData while any other
        /// helper exists leaves the connection point and the list exactly as shared state for those
        /// helpers.
        /// </summary>
        public void remove_ProgramData
                       (_ICooMonitorEvents_ProgramDataEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_ProgramDataDelegate != null) && 
                        helper.m_ProgramDataDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Each cookie is stored right after its own Advise. Helpers for AppVerQueryResult added in
        /// sequence therefore keep distinct cookies, matching the order in which the connection
        /// point issued them.
        /// </summary>
        public void add_AppVerQueryResult
                       (_ICooMonitorEvents_AppVerQueryResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_AppVerQueryResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// A helper found here is first taken out of the list and then unadvised. After the call
        /// returns normally, neither the list nor the connection point refers to it.
        /// </summary>
        public void remove_AppVerQueryResult
                       (_ICooMonitorEvents_AppVerQueryResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_AppVerQueryResultDelegate != null) && 
                        helper.m_AppVerQueryResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// On a provider whose earlier Init failed, this call retries Init before anything else. A
        /// persistent FindConnectionPoint failure makes every add throw without changing the list.
        /// </summary>
        public void add_BLVerQueryResult
                       (_ICooMonitorEvents_BLVerQueryResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_BLVerQueryResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Example: list [BLVerQueryResult helper, ResetResult helper]. Removing this handler gives
        /// len 2, a match at index 0 and a list of one. The connection point stays for the
        /// ResetResult helper.
        /// </summary>
        public void remove_BLVerQueryResult
                       (_ICooMonitorEvents_BLVerQueryResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_BLVerQueryResultDelegate != null) && 
                        helper.m_BLVerQueryResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscriptions for ModInfoQueryResult join the same list as those for every other event.
        /// The count that the remove_ methods test covers all events together.
        /// </summary>
        public void add_ModInfoQueryResult
                       (_ICooMonitorEvents_ModInfoQueryResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ModInfoQueryResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// A helper whose ModInfoQueryResult field holds a different delegate is passed over. The
        /// loop continues to the next index without changing anything.
        /// </summary>
        public void remove_ModInfoQueryResult
                       (_ICooMonitorEvents_ModInfoQueryResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_ModInfoQueryResultDelegate != null) && 
                        helper.m_ModInfoQueryResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Leaves any existing ResetResult helpers in place; this add appends another rather than
        /// replacing one. Old and new handlers stay subscribed side by side.
        /// </summary>
        public void add_ResetResult
                       (_ICooMonitorEvents_ResetResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ResetResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Example: with a lone ResetResult helper, one call releases the connection point and
        /// nulls both fields. A second identical call then returns at the null check without any
        /// COM call.
        /// </summary>
        public void remove_ResetResult
                       (_ICooMonitorEvents_ResetResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_ResetResultDelegate != null) && 
                        helper.m_ResetResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Each add advises a separate sink, so the connection point keeps one advise per
        /// UpgradeProgress handler until each is removed.
        /// </summary>
        public void add_UpgradeProgress
                       (_ICooMonitorEvents_UpgradeProgressEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_UpgradeProgressDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// The search compares the UpgradeProgress field only, so a helper added for UpgradeResult
        /// is never taken here. The two events need separate remove calls.
        /// </summary>
        public void remove_UpgradeProgress
                       (_ICooMonitorEvents_UpgradeProgressEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_UpgradeProgressDelegate != null) && 
                        helper.m_UpgradeProgressDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Creates the helper before Advise so the connection point receives a complete sink
        /// object. The delegate and cookie are filled in afterwards, still under the lock.
        /// </summary>
        public void add_UpgradeResult
                       (_ICooMonitorEvents_UpgradeResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_UpgradeResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// When the match is not the only helper, the method returns right after Unadvise. The
        /// remaining helpers keep their indexes shifted down by one from the removed position
        /// onward.
        /// </summary>
        public void remove_UpgradeResult
                       (_ICooMonitorEvents_UpgradeResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_UpgradeResultDelegate != null) && 
                        helper.m_UpgradeResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Init runs here only if no subscription is active. Otherwise the ModifyIPResult helper is
        /// advised on the connection point already in use by earlier subscriptions.
        /// </summary>
        public void add_ModifyIPResult
                       (_ICooMonitorEvents_ModifyIPResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ModifyIPResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Example: four helpers with this handler at index 3. len is 4; indexes 0 to 2 fail the
        /// test; index 3 matches, is removed and unadvised; len &gt; 1 keeps the connection point
        /// for the other three.
        /// </summary>
        public void remove_ModifyIPResult
                       (_ICooMonitorEvents_ModifyIPResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_ModifyIPResultDelegate != null) && 
                        helper.m_ModifyIPResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Throws out of the lock if Init or Advise fails. In both cases the helper list is left
        /// without the new helper, so the add can be repeated.
        /// </summary>
        public void add_ModifyModInfoResult
                       (_ICooMonitorEvents_ModifyModInfoResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ModifyModInfoResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// The early return on a null list keeps this method from dereferencing a list that a
        /// previous full removal cleared, whichever event that removal was for.
        /// </summary>
        public void remove_ModifyModInfoResult
                       (_ICooMonitorEvents_ModifyModInfoResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_ModifyModInfoResultDelegate != null) && 
                        helper.m_ModifyModInfoResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Stores the handler in the VistaPanelStatus field. This is separate from
        /// VistaPanelStatusEx, so each needs its own add and remove.
        /// </summary>
        public void add_VistaPanelStatus
                       (_ICooMonitorEvents_VistaPanelStatusEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaPanelStatusDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Removes only helpers whose VistaPanelStatus field equals the handler. A handler
        /// registered for VistaPanelStatusEx stays subscribed after this call.
        /// </summary>
        public void remove_VistaPanelStatus
                       (_ICooMonitorEvents_VistaPanelStatusEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaPanelStatusDelegate != null) && 
                        helper.m_VistaPanelStatusDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Repeated adds of VistaKeyResponse handlers append in order. The remove method later
        /// scans from index 0, so the oldest equal subscription is the first one undone.
        /// </summary>
        public void add_VistaKeyResponse
                       (_ICooMonitorEvents_VistaKeyResponseEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaKeyResponseDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// If Unadvise throws here, the exception leaves the lock before the len test. The
        /// connection point is then neither released nor nulled, even if the list has just become
        /// empty.
        /// </summary>
        public void remove_VistaKeyResponse
                       (_ICooMonitorEvents_VistaKeyResponseEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaKeyResponseDelegate != null) && 
                        helper.m_VistaKeyResponseDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Follows the same subscription steps for the VistaDummy event: lazy Init, a fresh helper,
        /// Advise, then cookie, delegate and list entry.
        /// </summary>
        public void add_VistaDummy
                       (_ICooMonitorEvents_VistaDummyEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaDummyDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Undoes one VistaDummy subscription by equal delegate. When it was the only helper, it
        /// releases the connection point so the next add starts again from Init.
        /// </summary>
        public void remove_VistaDummy
                       (_ICooMonitorEvents_VistaDummyEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaDummyDelegate != null) && 
                        helper.m_VistaDummyDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Stores the handler in the PanelStatusEx field, which is distinct from PanelStatus and
        /// from VistaPanelStatusEx. Adding here affects none of their helpers.
        /// </summary>
        public void add_PanelStatusEx
                       (_ICooMonitorEvents_PanelStatusExEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_PanelStatusExDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Example: PanelStatus and PanelStatusEx helpers for one object. Calling this method
        /// removes the PanelStatusEx helper only, because the PanelStatus field is not inspected.
        /// </summary>
        public void remove_PanelStatusEx
                       (_ICooMonitorEvents_PanelStatusExEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_PanelStatusExDelegate != null) && 
                        helper.m_PanelStatusExDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// A PanelConnected handler added after a full removal is advised on the connection point
        /// Init returns at that moment. No cookie from before the removal is carried over.
        /// </summary>
        public void add_PanelConnected
                       (_ICooMonitorEvents_PanelConnectedEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_PanelConnectedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// The lock is held through Unadvise and any release, so an add waiting for it always sees
        /// either the old connection point still set or both fields already null.
        /// </summary>
        public void remove_PanelConnected
                       (_ICooMonitorEvents_PanelConnectedEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_PanelConnectedDelegate != null) && 
                        helper.m_PanelConnectedDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// If the object passed to the constructor can no longer provide the connection point, Init
        /// throws here on re-initialisation. Existing state stays null.
        /// </summary>
        public void add_PanelDisConnected
                       (_ICooMonitorEvents_PanelDisConnectedEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_PanelDisConnectedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Returns at the null check if every subscription has already been removed. A
        /// PanelDisConnected handler removed earlier is not looked for again.
        /// </summary>
        public void remove_PanelDisConnected
                       (_ICooMonitorEvents_PanelDisConnectedEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_PanelDisConnectedDelegate != null) && 
                        helper.m_PanelDisConnectedDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribing ArmReport advises on the shared connection point. Each ArmReport handler
        /// corresponds to exactly one helper in the list for as long as it stays subscribed.
        /// </summary>
        public void add_ArmReport
                       (_ICooMonitorEvents_ArmReportEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ArmReportDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Example: two ArmReport helpers with different delegates, A then B. Removing B gives len
        /// 2, skips index 0, matches index 1, and keeps the connection point for A.
        /// </summary>
        public void remove_ArmReport
                       (_ICooMonitorEvents_ArmReportEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_ArmReportDelegate != null) && 
                        helper.m_ArmReportDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Adds do not check whether the handler is already in the list. Subscribing DuressReport
        /// with a delegate equal to an existing one creates a second, independent advise.
        /// </summary>
        public void add_DuressReport
                       (_ICooMonitorEvents_DuressReportEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_DuressReportDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Only equality with the DuressReport field counts. A helper created for ArmReport with a
        /// delegate built from the same method is never considered.
        /// </summary>
        public void remove_DuressReport
                       (_ICooMonitorEvents_DuressReportEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_DuressReportDelegate != null) && 
                        helper.m_DuressReportDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// The helper is appended at the end of the list. If ProgramReport was subscribed before,
        /// its earlier helpers remain ahead of this one.
        /// </summary>
        public void add_ProgramReport
                       (_ICooMonitorEvents_ProgramReportEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ProgramReportDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// ProgramReport and ProgramData use separate fields. This removal never touches a
        /// ProgramData subscription, even from the same subscriber.
        /// </summary>
        public void remove_ProgramReport
                       (_ICooMonitorEvents_ProgramReportEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_ProgramReportDelegate != null) && 
                        helper.m_ProgramReportDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// If Advise throws on an existing connection point, the list and the connection point are
        /// unchanged. Prior subscriptions for all events remain active.
        /// </summary>
        public void add_ModifyPTResult
                       (_ICooMonitorEvents_ModifyPTResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ModifyPTResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Example: list holds only a ModifyPTResult helper. This call leaves an empty list,
        /// unadvises the cookie, releases the connection point and sets both fields to null, in
        /// that order.
        /// </summary>
        public void remove_ModifyPTResult
                       (_ICooMonitorEvents_ModifyPTResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_ModifyPTResultDelegate != null) && 
                        helper.m_ModifyPTResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribes a NewAlarm handler. If no other subscription is active, this call is the one
        /// that runs Init and creates the list.
        /// </summary>
        public void add_NewAlarm
                       (_ICooMonitorEvents_NewAlarmEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_NewAlarmDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// The match scans the NewAlarm field only and stops at the first equal delegate.
        /// Additional NewAlarm subscriptions of the same handler are left for further calls.
        /// </summary>
        public void remove_NewAlarm
                       (_ICooMonitorEvents_NewAlarmEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_NewAlarmDelegate != null) && 
                        helper.m_NewAlarmDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Like every add here, this advises before the list entry exists. If the lock owner is
        /// this thread, nothing else can read the list in between.
        /// </summary>
        public void add_NewTrouble
                       (_ICooMonitorEvents_NewTroubleEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_NewTroubleDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// An unknown or already removed NewTrouble handler makes the loop finish without a match.
        /// The method then exits with the connection point still held if other helpers exist.
        /// </summary>
        public void remove_NewTrouble
                       (_ICooMonitorEvents_NewTroubleEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_NewTroubleDelegate != null) && 
                        helper.m_NewTroubleDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// The RPSReport delegate is stored only on the new helper. The list entry and the cookie
        /// together are what later lets remove_RPSReport locate and detach it.
        /// </summary>
        public void add_RPSReport
                       (_ICooMonitorEvents_RPSReportEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_RPSReportDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Example: list [RPSReport A, NewAlarm B, RPSReport A]. Removing A gives len 3, matches
        /// index 0 and breaks, leaving [NewAlarm B, RPSReport A] with both still advised.
        /// </summary>
        public void remove_RPSReport
                       (_ICooMonitorEvents_RPSReportEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_RPSReportDelegate != null) && 
                        helper.m_RPSReportDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Appends a SoftZoneAlarm helper after all existing ones. If Init ran first, this helper
        /// is the first and only entry.
        /// </summary>
        public void add_SoftZoneAlarm
                       (_ICooMonitorEvents_SoftZoneAlarmEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_SoftZoneAlarmDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// RemoveAt is done by index, not by value, so the exact helper found in the scan is
        /// removed even when an equal one appears later in the list.
        /// </summary>
        public void remove_SoftZoneAlarm
                       (_ICooMonitorEvents_SoftZoneAlarmEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_SoftZoneAlarmDelegate != null) && 
                        helper.m_SoftZoneAlarmDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Uses the FaultRestore field; a null handler is accepted and advised. No
        /// remove_FaultRestore call can later match that null entry.
        /// </summary>
        public void add_FaultRestore
                       (_ICooMonitorEvents_FaultRestoreEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_FaultRestoreDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// The release path runs only when this removal takes the list from one helper to none.
        /// Otherwise the connection point stays referenced for the remaining subscriptions.
        /// </summary>
        public void remove_FaultRestore
                       (_ICooMonitorEvents_FaultRestoreEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_FaultRestoreDelegate != null) && 
                        helper.m_FaultRestoreDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Subscribing LRRQueryResult after other events reuses their connection point. The list
        /// count rises by one and no other field changes.
        /// </summary>
        public void add_LRRQueryResult
                       (_ICooMonitorEvents_LRRQueryResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_LRRQueryResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Example: two LRRQueryResult helpers for different handlers X and Y, in that order.
        /// Removing Y checks index 0, skips X, matches index 1, and keeps the connection point
        /// because len was 2.
        /// </summary>
        public void remove_LRRQueryResult
                       (_ICooMonitorEvents_LRRQueryResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_LRRQueryResultDelegate != null) && 
                        helper.m_LRRQueryResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Creates and advises an EnableKeypadResult helper. After this call returns normally, the
        /// handler appears exactly once more in the list than before.
        /// </summary>
        public void add_EnableKeypadResult
                       (_ICooMonitorEvents_EnableKeypadResultEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_EnableKeypadResultDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Matching by Equals on the EnableKeypadResult field means the delegate instance passed in
        /// need not be the one originally added, only an equal one.
        /// </summary>
        public void remove_EnableKeypadResult
                       (_ICooMonitorEvents_EnableKeypadResultEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_EnableKeypadResultDelegate != null) && 
                        helper.m_EnableKeypadResultDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// The VistaKeypadInfo helper goes through the same lazy Init, Advise, cookie and list
        /// steps as every other event here.
        /// </summary>
        public void add_VistaKeypadInfo
                       (_ICooMonitorEvents_VistaKeypadInfoEventHandler handler) {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    Init();
                }
                _ICooMonitorEvents_SinkHelper helper
                    = new _ICooMonitorEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_VistaKeypadInfoDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            return;
        }
        
        /// <summary>
        /// Ends the series of remove_ methods with the same rule: remove the first equal handler,
        /// unadvise it, and release the connection point when it was the last helper of any event.
        /// </summary>
        public void remove_VistaKeypadInfo
                       (_ICooMonitorEvents_VistaKeypadInfoEventHandler handler) {
            lock (this) {
                if (m_aEventSinkHelpers == null) {
                    return;
                }
                Int32 len = m_aEventSinkHelpers.Count;
                Int32 index = 0;
                for (; index < len; index++) {
                    _ICooMonitorEvents_SinkHelper helper
                        = (_ICooMonitorEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((helper.m_VistaKeypadInfoDelegate != null) && 
                        helper.m_VistaKeypadInfoDelegate.Equals(handler)) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (len > 1) break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            return;
        }
    #endregion
        /// <summary>
        /// Runs this class's Finalize method directly and then calls GC.SuppressFinalize, so the
        /// garbage collector does not run the finalizer again for this object.
        /// </summary>
        public void Dispose() {
            // Finalize runs before SuppressFinalize. If it throws, SuppressFinalize is skipped and
            // the object stays registered for finalization.
            Finalize();
            GC.SuppressFinalize(this);
        }


    }
}
