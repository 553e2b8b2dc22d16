/*
 * Base for a worker thread with a message queue. Start launches a thread that runs Initial, then
 * calls Loop while the run flag stays set and Loop returns true, then runs Final. Start and Stop
 * are serialized by a mutex. Stopping a task first stops its registered dependent tasks, then
 * clears the run flag and joins the thread. Other threads post objects to a synchronized queue
 * that the worker drains with ReceiveMsg, which polls and gives up once the run flag is cleared.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

public class MyTask : IDisposable {
    public enum ThreadState {
        Stopping = 3,
        Running = 2,
        Startup = 1,
        Stopped = 0
    }
    /// <summary>
    /// Run flag, read and written with volatile access; a nonzero value keeps the worker loop and
    /// the ReceiveMsg waits going.
    /// </summary>
    private byte fDoRun;
    private Queue fQueue;
    private Object fRunParam;
    private void RunWrapper(Object param) {
        Run(param);
    }
    protected Thread fThr;
    protected Mutex fExclusive;
    protected Queue fSyncQueue;
    protected readonly List<MyTask> DependentTasks = new List<MyTask>();
    protected ThreadState State;
    /// <summary>
    /// Must be called with fExclusive held. Join returns only once Run sees the cleared flag, so
    /// Loop and any ReceiveMsg wait have to come back to check it.
    /// </summary>
    private void StopUnsafe() {
        StopDependentTasks();
        Thread.VolatileWrite(ref fDoRun,0);
        Thread.VolatileWrite(ref fDoRun,0);
        fThr.Join();
        fThr = null;
        State = ThreadState.Stopped;
    }

    protected Boolean DoRun {
        get {
            return(Thread.VolatileRead(ref fDoRun) != 0);
        }
        set {
            Thread.VolatileWrite(ref fDoRun, value ? (byte)1 : (byte)0);
        }
    }
    protected Object RunParam { get {
        return(fRunParam);
    }}
    /// <summary>
    /// State moves from Startup to Running only if Initial succeeds; Final runs in either case.
    /// </summary>
    protected virtual void Run(Object param) {
        if(Initial(param)) {
            State = ThreadState.Running;
            while(Thread.VolatileRead(ref fDoRun) != 0) {
                if(!Loop(param)) break;
            }
        }
        State = ThreadState.Stopping;
        Final(param);
    }
    /// <summary>
    /// Drops messages left over from an earlier run; an override that skips the base keeps them.
    /// </summary>
    protected virtual Boolean Initial(Object param) {
        fSyncQueue.Clear();
        return(true);
    }
    protected virtual Boolean Loop(Object param) {
        return(true);
    }
    protected virtual void Final(Object param) {
        fSyncQueue.Clear();
    }

	public MyTask() {
        fExclusive = new Mutex();
        fQueue = new Queue();
        fSyncQueue = Queue.Synchronized(fQueue);
        State = ThreadState.Stopped;
    }
    private void lm() {
    }
    /// <summary>
    /// A task that is still running or exiting is stopped and joined first, so a task has at most
    /// one thread. The flag is set before the thread starts so that the first loop check sees it.
    /// </summary>
    public void Start(Object param) {
        fExclusive.WaitOne();
        if(State != ThreadState.Stopped) {  /* exiting thread, wait */
            StopUnsafe();
        } 
        fRunParam = param;
        State = ThreadState.Startup;
        fThr = new Thread(RunWrapper);
        Thread.VolatileWrite(ref fDoRun,1);
        fThr.Start(param);
        fExclusive.ReleaseMutex();
    }
    public void Stop() {
        fExclusive.WaitOne();
        if(State != ThreadState.Stopped) {
            StopUnsafe();
        }
        fRunParam = null;
        fExclusive.ReleaseMutex();
    }
    public void PostMsg(Object msg) {
        fSyncQueue.Enqueue(msg);
    }
    public void ClearQueue() {
        fSyncQueue.Clear();
    }
    /// <summary>
    /// Returns null when the queue stays empty until the countdown passes zero or the run flag is
    /// cleared. A nonzero count costs two 1 ms sleeps per step, and msecs of 0 makes one sleep and
    /// gives up.
    /// </summary>
    public Object ReceiveMsg(uint msecs) {
        Object result;
        result = null;
        while(fSyncQueue.Count == 0) {
            if(msecs != 0) {
                Thread.Sleep(1);
            }
            Thread.Sleep(1);
            if(Thread.VolatileRead(ref fDoRun) == 0) {
                return(result);
            }
            if(msecs-- == 0) {
                return(result);
            }
        }
        if(fSyncQueue.Count != 0) {
            result = fSyncQueue.Dequeue();
        }
        return(result);
    }
    /// <summary>
    /// Waits with no timeout until a message arrives or the run flag is cleared; in the latter case
    /// it returns null.
    /// </summary>
    public Object ReceiveMsg() {
        Object result;
        result = null;
        while(fSyncQueue.Count == 0) {
            Thread.Sleep(1);
            if(Thread.VolatileRead(ref fDoRun) == 0) {
                return(result);
            }
        }
        if(fSyncQueue.Count != 0) {
            result = fSyncQueue.Dequeue();
        }
        return(result);
    }
    public void AddDependentTask(MyTask task) {
        DependentTasks.Add(task);
    }
    /// <summary>
    /// Each dependent is stopped under its own mutex, and StopUnsafe stops that dependent's own
    /// dependents before it.
    /// </summary>
    public void StopDependentTasks() {
        foreach(MyTask task in DependentTasks) {
            task.fExclusive.WaitOne();
            if(task.State != ThreadState.Stopped) {  /* exiting thread, wait */
                task.StopUnsafe();
            } 
            task.fRunParam = null;
            task.fExclusive.ReleaseMutex();
        }
    }
    /// <summary>
    /// True only on the worker thread of the current run; fThr is null while the task is stopped.
    /// </summary>
    public Boolean IsInMyThread { get {
        return(Thread.CurrentThread == fThr);
    }}
    protected virtual void Dispose(Boolean disposing) {
        if(disposing) {
            lm();
        }
    }
    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
