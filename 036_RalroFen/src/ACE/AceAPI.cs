using RalroFen.Infrastructure;
using RalroFen.run.Properties;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace RalroFen.ACE
{
    /// <summary>
    /// Provides access to ACE API.
    /// </summary>
    /// <remarks>
    /// All method calls made by this class are executed on a dedicated STA worker thread.
    /// </remarks>
    internal class AceAPI : IDisposable
    {
        /// <summary>
        /// Event forwarded from AccessEngine
        /// </summary>
        public event NoticeEventHandler Notice;

        /// <summary>
        /// One diagnostics channel is shared by all instances and is named after this class.
        /// </summary>
        private static readonly Diagnostics Diagnostics = Diagnostics.Get(typeof(AceAPI).Name);

        bool _isDisposed;

        CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Every engine call goes through this scheduler, so calls run one after another on its STA
        /// thread and never reach the engine from the caller's thread.
        /// </summary>
        StaTaskScheduler _taskScheduler = new StaTaskScheduler();
        TaskFactory _taskFactory;

        Lazy<AccessEngine> _ace;
        TaskCompletionSource<int> _alive;

        string _syncFieldName;

        /// <summary>
        /// Returns true if connected to ACE
        /// </summary>
        public bool IsConnected => !Connected.IsCompleted;

        /// <summary>
        /// Returns task that completes when disconnected from ACE
        /// </summary>
        public Task Connected => _alive.Task;

        /// <summary>
        /// Gets/sets custom ACE field name to sync object models
        /// </summary>
        public string SyncFieldName
        {
            get { return _syncFieldName; }
            set
            {
                // Changing the field name drops the cached model so the next GetObjectModelAsync
                // loads again with the new name. Setting the same value keeps the cached task.
                _modelLoadTask = _syncFieldName != value ? null : _modelLoadTask;
                _syncFieldName = value;
            }
        }
        Task<AceObjectModel> _modelLoadTask;

        /// <summary>
        /// Create instance
        /// </summary>
        public AceAPI()
        {
            _taskFactory = new TaskFactory(_cts.Token, TaskCreationOptions.None, TaskContinuationOptions.None, _taskScheduler);
            // The engine is created lazily on first use. processAceCall is the only place that
            // reads Value, so the engine object is created on the worker thread.
            _ace = new Lazy<AccessEngine>(() =>
            {
                return new AccessEngine();
            });

            // The connection task starts out completed, so IsConnected is false until a login
            // succeeds.
            _alive = new TaskCompletionSource<int>();
            _alive.SetResult(0);
        }

        /// <summary>
        /// Asynchronously loads full object model
        /// </summary>
        /// <remarks>
        /// Return Task<AceObjectModel> that represents data loaded from ACE.
        /// WARNING: Only one instance of AceObjectModel should exist in the application (synchronization issue and memory)
        /// </remarks>
        /// <param name="reload">If true data from ACE will be loaded (otherwise ACE model will be returned when previously loaded)</param>
        /// <param name="cancellationToken">Cancellation token</param>
        public Task<AceObjectModel> GetObjectModelAsync(bool reload, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var modelLoadTask = _modelLoadTask;
            // This is a lock-free fast path. A finished or still-running cached load is returned
            // without locking. The non-short-circuit '|' makes reload force the slow path.
            if ((modelLoadTask == null || modelLoadTask.IsFaulted || modelLoadTask.IsCanceled) | reload)
            {
                lock (this)
                {
                    // The cache is read again under the lock because another caller may have
                    // replaced it since the first check.
                    modelLoadTask = _modelLoadTask;
                    if ((modelLoadTask == null || modelLoadTask.IsFaulted || modelLoadTask.IsCanceled) | reload)
                    {
                        // A reload while a load is still pending returns that pending task instead
                        // of starting a second load, so two models are never loaded at once.
                        if (reload && modelLoadTask != null && 
                            (modelLoadTask.Status == TaskStatus.Running ||
                            modelLoadTask.Status == TaskStatus.WaitingForChildrenToComplete ||
                            modelLoadTask.Status == TaskStatus.WaitingForActivation ||
                            modelLoadTask.Status == TaskStatus.WaitingToRun
                            ))
                        {
                            return modelLoadTask;
                        }
                        // A faulted or cancelled load is not kept. The next call retries with a
                        // new load.
                        _modelLoadTask = loadModelAsync(cancellationToken);
                    }
                }
            }
            return _modelLoadTask;
        }

        async Task<AceObjectModel> loadModelAsync(CancellationToken cancellationToken)
        {
            try
            {
                var model = new AceObjectModel(this);
                Notice.Raise(this, Resources.AceDataLoad);
                await model.LoadAsync(cancellationToken);
                Notice.Raise(this, Resources.AceDataLoaded);
                return model;
            }
            catch (Exception ex)
            {
                // The failure is wrapped so the message carries the engine's reason and the
                // original exception stays as the inner exception.
                throw new Exception(string.Format(Resources.ErrorAceDataLoadFmt, nameof(AceObjectModel), ex.Message), ex);
            }
        }

        /// <summary>
        /// Check logged status
        /// </summary>
        public Task<bool> IsLoggedAsync()
        {
            return ExecuteAsync((ace) =>
            {
                return ace.IsLogged();
            });
        }

        /// <summary>
        /// Login to ACE
        /// </summary>
        /// <param name="credentials">Login credentials</param>
        /// <param name="cancellationToken">Cancellation token</param>
        public Task LoginAsync(Credentials credentials, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            return ExecuteAsync((ace) =>
            {
                // Any previous session is marked ended before the new login, so tasks awaiting
                // Connected stop waiting.
                _alive.TrySetCanceled();

                cancellationToken.ThrowIfCancellationRequested();

                var taskSource = new TaskCompletionSource<int>();

                try
                {
                    var result = ace.Login(credentials.Username, credentials.Password, credentials.Computer);
                    // The connection task is replaced only after Login returns a success code, so
                    // IsConnected becomes true only for a login that succeeded.
                    if (result == 0)
                        _alive = taskSource;
                    return result;
                }
                catch (Exception ex)
                {
                    // A failed login leaves Connected faulted with the login error, so IsConnected
                    // is false and awaiting Connected rethrows that error.
                    taskSource.SetException(ex);
                    _alive = taskSource;
                    throw;
                }
            });
        }

        /// <summary>
        /// Logout from ACE
        /// </summary>
        public Task LogoutAsync()
        {
            return ExecuteAsync((ace) =>
            {
                var result = ace.Logout();
                // TrySetResult is used because the task may already be completed, for example
                // after a failed login or a second logout.
                _alive.TrySetResult(0);
                return result;
            });
        }

        /// <summary>
        /// Subscribe to ACE notifications
        /// </summary>
        public Task<bool> SubscribeAsync(uint iLogNo, string hostName, string port, int iEncrypt)
        {
            return ExecuteAsync((ace) =>
            {
                return ace.StartEventMessageDistribution(iLogNo, hostName, port, iEncrypt);
            });
        }

        /// <summary>
        /// Unsubscribe from ACE notifications
        /// </summary>
        public Task<bool> UnsubscribeAsync()
        {
            return ExecuteAsync((ace) =>
            {
                return ace.StopEventMessageDistribution();
            });
        }

        /// <summary>
        /// Request start/stop MAC
        /// </summary>
        public Task RequestStartMACAsync(string macId, ACECommands.Actions action, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) => { return cmd.RequestStartMAC(macId, (int)action); }, cancellationToken);
        }

        /// <summary>
        /// Request switching MAC
        /// </summary>
        public Task RequestSwitchMACAsync(string macId, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) => { return cmd.RequestSwitchMAC(macId); }, cancellationToken);
        }

        /// <summary>
        /// Request synchronizing MAC
        /// </summary>
        public Task RequestSynchronizeMACAsync(string macId, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) => { return cmd.RequestSynchronizeMAC(macId); }, cancellationToken);
        }

        /// <summary>
        /// Activate threat level
        /// </summary>
        public Task ActivateThreatLevelAsync(string macId, int threatLevel, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                return cmd.ActivateThreatLevel(macId, threatLevel);
            }, cancellationToken);
        }

        /// <summary>
        /// Deactivate threat level
        /// </summary>
        public Task DeactivateThreatLevelAsync(string macId, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                return cmd.DeactivateThreatLevel(macId);
            }, cancellationToken);
        }

        /// <summary>
        /// Request starting/stoppiong AMC
        /// </summary>
        public Task RequestStartAMCAsync(string amcId, ACECommands.Actions action, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                return cmd.RequestStartAMC(amcId, (int)action);
            }, cancellationToken);
        }

        /// <summary>
        /// Set/reset anti passback for reader
        /// </summary>
        public Task SetAntiPassbackAsync(string readerId, bool isActive, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                return cmd.SetAntiPassback(readerId, isActive);
            }, cancellationToken);
        }

        /// <summary>
        /// Set/reset video verification for the reader
        /// </summary>
        public Task SetVideoVerification(string readerId, bool isActive, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                return cmd.SetVideoVerification(readerId, isActive);
            }, cancellationToken);
        }

        /// <summary>
        /// Send reader command
        /// </summary>
        public Task ReaderCmdAsync(string readerId, bool activate, ACECommands.RdrCommands readerCmd, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                // The engine expects 1 to activate and 0 to deactivate.
                return cmd.ReaderCmd(readerId, activate ? 1 : 0, (int)readerCmd);
            }, cancellationToken);
        }

        /// <summary>
        /// Reply to SBS 'access request'
        /// </summary>
        /// <remarks>
        /// RequestAccessReply procedure is used to permit or deny access to an SBS-controlled entrance or exit.This command is typically issued in response to an “access request” event transmitted by the BIS during an attempt to enter or exit through a door controlled by the SBS.
        /// </remarks>
        public Task RequestAccessReplyAsync(string readerId, string cardId, bool grant, string addCheck, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                return cmd.RequestAccessReply(readerId, cardId, grant, addCheck);
            }, cancellationToken);
        }

        /// <summary>
        /// Grant access through reader
        /// </summary>
        public Task RequestGrantAccessAsync(string readerId, bool extOpenTime, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                // The engine expects 2 for extended opening time and 1 for normal opening time.
                return cmd.RequestGrantAccess(readerId, extOpenTime ? 2 : 1);
            }, cancellationToken);
        }

        /// <summary>
        /// Submits a door command
        /// </summary>
        /// <param name="doorId">Door number</param>
        /// <param name="permanent">Permanent state</param>
        /// <param name="doorCmd">Door command to perform on DACU channel</param>
        /// <param name="cancellationToken">Cancellation Token</param>
        public Task DoorCmdAsync(string doorId, bool permanent, ACECommands.DoorCommands doorCmd, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                return cmd.DoorCmd(doorId, permanent ? 1 : 0, (int)doorCmd);
            }, cancellationToken);
        }

        /// <summary>
        /// Grant access through door inside
        /// </summary>
        public Task RequestGrantDoorInAsync(string devId, bool extendedOpeningTime, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                return cmd.RequestGrantDoorIn(devId, extendedOpeningTime ? 2 : 1);
            }, cancellationToken);
        }

        /// <summary>
        /// 	Grant access through door outside
        /// </summary>
        public Task RequestGrantDoorOutAsync(string devId, bool extendedOpeningTime, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                return cmd.RequestGrantDoorOut(devId, extendedOpeningTime ? 2 : 1);
            }, cancellationToken);
        }

        /// <summary>
        /// Request verification through person ID
        /// </summary>
        public Task RequestVerificationPersIdAsync(string devId, string persId, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                return cmd.RequestVerificationPersId(devId, persId);
            }, cancellationToken);
        }

        /// <summary>
        /// Request verification through card ID
        /// </summary>
        public Task RequestVerificationCardIdAsync(string devId, string cardId, CancellationToken cancellationToken)
        {
            return ExecuteCmdAsync((cmd) =>
            {
                return cmd.RequestVerificationCardId(devId, cardId);
            }, cancellationToken);
        }

        /// <summary>
        /// Setup ACE commands instance and execute ACE request asynchronously
        /// </summary>
        /// <param name="func">Delegate that needs to be performed </param>
        /// <param name="cancellationToken">Cancellation token to monitor</param>
        /// <returns>Task that represents process execution</returns>
        public Task ExecuteCmdAsync(Func<ACECommands, API_RETURN_CODES_CS> func, CancellationToken cancellationToken)
        {
            // Cancellation is checked once before queuing and again on the worker thread, because
            // the token may fire while the call waits behind earlier calls.
            cancellationToken.ThrowIfCancellationRequested();
            return ExecuteAsync((ace) =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                // A command wrapper is created per call and disposed right after the call returns.
                using (var cmd = new ACECommands(ace))
                    return func(cmd);
            });
        }

        internal Task ExecuteAsync(Action<AccessEngine> action, [CallerMemberName] string callerName = "")
        {
            return _taskFactory.StartNew(() => { processAceCall(action, callerName); });
        }

        internal Task<T> ExecuteAsync<T>(Func<AccessEngine, T> func, [CallerMemberName] string callerName = "")
        {
            return _taskFactory.StartNew(() => { return processAceCall(func, callerName); });
        }

        internal Task ExecuteAsync(Func<AccessEngine, API_RETURN_CODES_CS> func, [CallerMemberName] string callerName = "")
        {
            // Calls that return an engine code go through checkResult, so a nonzero code becomes a
            // faulted task instead of a return value.
            return _taskFactory.StartNew(() => { processAceCall(func, "ExecuteAsync." + callerName); });
        }

        void processAceCall(Action<AccessEngine> action, [CallerMemberName] string callerName = "")
        {
            try
            {
                action(_ace.Value);
                Diagnostics.Information("OK", callerName);
            }
            catch (Exception ex)
            {
                Diagnostics.Error(ex.Message, "processAceCall");
                // Rethrowing with 'throw ex' resets the stack trace to this method. Only the
                // logged message keeps the context.
                throw ex;
            }
        }

        void processAceCall(Func<AccessEngine, API_RETURN_CODES_CS> func, [CallerMemberName] string callerName = "")
        {
            var returnCode = func(_ace.Value);
            checkResult(_ace.Value, returnCode, callerName);
        }

        T processAceCall<T>(Func<AccessEngine, T> func, [CallerMemberName] string callerName = "")
        {
            var result = func(_ace.Value);
            // The result is logged with ToString(), so a null result throws NullReferenceException
            // here.
            Diagnostics.Information(result.ToString(), callerName);
            return result;
        }

        void checkResult(AccessEngine ace, API_RETURN_CODES_CS returnCode, [CallerMemberName] string callerName = "")
        {
            // Zero is success. Any other code is turned into an AceException that carries the
            // engine's own error text.
            if (returnCode != 0)
            {
                var errorStr = ace.GetErrorString(returnCode);
                Diagnostics.Error($"{returnCode}:{errorStr}", callerName);
                throw new AceException(errorStr, returnCode);
            }
            else
                Diagnostics.Information("OK", callerName);
        }

        void dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                _isDisposed = true;
                if (disposing)
                {
                    // Cancelling the token stops tasks that have not started yet. Disposing the
                    // scheduler ends its worker thread.
                    _cts.Cancel();
                    _taskScheduler.Dispose();
                }
            }
        }

        /// <summary>
        /// Dispose object
        /// </summary>
        public void Dispose()
        {
            dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
