// The driver's session with the server (declared nowhere; written from Root, its one user):
// logs in with the root's connection parameters, keeps the token alive, and runs the tasks of
// the driver's objects one after another on it.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Elrevex;
using Extentions;
using Newtonsoft.Json.Linq;

namespace QuadeDor
{
    class OpenAccessSession : IElrevexSession, IDisposable
    {
        /// <summary>Token kept alive this often; a failed renewal logs in again.</summary>
        static readonly TimeSpan RENEWAL_PERIOD = TimeSpan.FromMinutes(5);
        static readonly TimeSpan RETRY_PERIOD = TimeSpan.FromSeconds(10);

        internal event EventHandler<ChannelArgs<string>> OnSessionOpened, OnSessionFailed, OnSessionRenewal;

        readonly BlockingCollection<Func<IElrevexSession, CancellationToken, Task>> _tasks = new BlockingCollection<Func<IElrevexSession, CancellationToken, Task>>();
        CancellationTokenSource _cts;
        Client _client;

        internal string Token { get; private set; }
        internal string Url { get; private set; }
        internal bool IsSessionAlive { get { return !string.IsNullOrEmpty(Token); } }

        /// <summary>The server's REST address for these parameters.</summary>
        internal static string GetBaseUrl(ConnectionParameters parameters)
        {
            return string.Format(@"https://{0}:{1}/api/access/onguard/openaccess", parameters.Server, parameters.Port);
        }

        /// <summary>Ends a running session and opens one with these parameters.</summary>
        internal void BeginSession(ConnectionParameters parameters)
        {
            stop();
            _cts = new CancellationTokenSource();
            var token = _cts.Token;
            Task.Run(() => keepSession(parameters, token));
            Task.Run(() => runTasks(token));
        }

        internal void AddTask(Func<IElrevexSession, CancellationToken, Task> action)
        {
            _tasks.Add(action);
        }

        async Task keepSession(ConnectionParameters parameters, CancellationToken token)
        {
            var url = GetBaseUrl(parameters);
            while (!token.IsCancellationRequested)
            {
                try
                {
                    var client = new Client(new HttpClient()) { BaseUrl = url };
                    var login = await client.AddAuthenticationAsync(parameters.Credentials, APIUtils.API_VERSION);
                    if (login == null || string.IsNullOrEmpty(login.Session_token))
                        throw new InvalidOperationException("No session token returned");
                    client.SetSessionToken(login.Session_token);
                    _client = client;
                    Url = url;
                    Token = login.Session_token;
                    OnSessionOpened.Raise(this, new ChannelArgs<string>(Token));

                    while (!token.IsCancellationRequested)
                    {
                        await Task.Delay(RENEWAL_PERIOD, token);
                        await client.ModifyAuthenticationAsync(APIUtils.API_VERSION);
                        OnSessionRenewal.Raise(this, new ChannelArgs<string>(Token));
                    }
                }
                catch (OperationCanceledException) { }
                catch (Exception e)
                {
                    Token = null;
                    var led = e as ElrevexOnGuard<Error>;
                    var text = led != null && led.Result != null && led.Result.Error1 != null ? led.Result.Error1.Message : e.Message;
                    Trace.WriteLine("lenelog: session failed: " + e);
                    OnSessionFailed.Raise(this, new ChannelArgs<string>(string.Format("OpenAccess session failed: {0}", APIUtils.PrepareElrevexMessage(text))));
                    try { await Task.Delay(RETRY_PERIOD, token); } catch (OperationCanceledException) { }
                }
            }
        }

        /// <summary>Runs the queued tasks one at a time, each once the session is open.</summary>
        async Task runTasks(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                Func<IElrevexSession, CancellationToken, Task> action;
                try { action = _tasks.Take(token); }
                catch (OperationCanceledException) { return; }
                try
                {
                    while (!IsSessionAlive)
                        await Task.Delay(200, token);
                    await action(this, token);
                }
                catch (OperationCanceledException) { return; }
                catch (Exception e)
                {
                    Trace.WriteLine("lenelog: task failed: " + e);
                }
            }
        }

        void stop()
        {
            if (_cts != null)
            {
                _cts.Cancel();
                _cts = null;
            }
            var client = _client;
            _client = null;
            if (client != null && IsSessionAlive)
                client.DeleteAuthenticationAsync(APIUtils.API_VERSION).ContinueWith(t => { var ignored = t.Exception; });
            Token = null;
        }

        public void Dispose() { stop(); }

        #region IElrevexSession
        Client client { get { var c = _client; if (c == null) throw new InvalidOperationException("OpenAccess session is not opened"); return c; } }

        public Task<PagedInstances> GetInstancesAsync(string typeName, string filter = null, int? pageNumber = null)
        {
            return client.GetInstancesAsync(typeName, filter, pageNumber, null, null, APIUtils.API_VERSION);
        }

        public Task<Response9> GetInstancesCountAsync(string typeName)
        {
            return client.GetCountAsync(typeName, null, APIUtils.API_VERSION);
        }

        public Task<ExecuteMethodResults> ExecuteMethodAsync(string typeName, string methodName, object props, object prms = null)
        {
            return client.ExecuteMethodAsync(typeName, methodName, new ExecuteMethodParameters { Property_value_map = props, In_parameter_value_map = prms }, APIUtils.API_VERSION);
        }

        public Task<Elrevex.Type> GetTypeInfoAsync(string typeName)
        {
            return client.GetTypeAsync(typeName, APIUtils.API_VERSION);
        }

        public Task<SharedResponseDefinition> ModifyLevelAsync(int levelId, AccessLevel levelData)
        {
            return client.ModifyAccessLevelAsync(levelId, levelData, APIUtils.API_VERSION);
        }

        public Task<Instance> AddInstanceAsync(string typeName, JObject propValueMap)
        {
            return client.AddInstanceAsync(typeName, new InstanceDefinition { Property_value_map = propValueMap }, APIUtils.API_VERSION);
        }

        public Task<Instance> ModifyInstanceAsync(string typeName, JObject propValueMap)
        {
            return client.ModifyInstanceAsync(typeName, new InstanceDefinition { Property_value_map = propValueMap }, APIUtils.API_VERSION);
        }

        public Task<SharedResponseDefinition> DeleteInstanceAsync(string typeName, string keyName, object keyValue)
        {
            return client.DeleteInstanceAsync(typeName, new InstanceDefinition { Property_value_map = new JObject(new JProperty(keyName, keyValue)) }, APIUtils.API_VERSION);
        }

        public Task<CardholderOptions> GetCardholderSettingsAsync()
        {
            return client.GetCardholderSettingsAsync(null, APIUtils.API_VERSION);
        }
        #endregion
    }
}
