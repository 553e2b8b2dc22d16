// The cabinet provider Root connects through (no part holds it): the cabinet's web service
// QKEY_Service.asmx at "ip:port" over SOAP 1.1, called through the generated client. Each call
// sends the session as ParamXML (AUTHENTICATION) and the payload as DataXML, signed by ParamCRC =
// CRC-32 of DataXML + ParamXML + password; the reply is the answer's XML or ERRORS.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using CSharpRunUtils;
using safekey.GARROLIA;
using safekey.run.Contracts.Protocol;
using safekey.run.Contracts.Transport;
using safekey.run.Protocol;
using safekey.run.Protocol.Impl;
using safekey.run.Utility;

namespace safekey.run.Transport
{
    internal class GARROLIAProvider : IServiceDataProvider
    {
        private readonly ISerializer _serializer;
        private readonly Crc32Calculator _crc;
        private readonly string _id;
        private QKEY_ServiceSoapClient _client;
        private string _session;

        public string Password { get; set; }

        internal GARROLIAProvider(ISerializer serializer, Crc32Calculator crc, string id)
        {
            Guard.NotNullArgument(serializer, nameof(serializer));
            Guard.NotNullArgument(crc, nameof(crc));
            _serializer = serializer;
            _crc = crc;
            _id = id;
        }

        public bool SetAddress(string address)
        {
            Uri uri;
            if (!Uri.TryCreate(string.Format("http://{0}/QKEY_Service.asmx", address), UriKind.Absolute, out uri) || uri.Port <= 0)
                return false;
            _client = new QKEY_ServiceSoapClient(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, new EndpointAddress(uri));
            return true;
        }

        public Task<bool> CheckConnection()
        {
            return Task.Run(() => startSession());
        }

        private bool startSession()
        {
            var result = _serializer.Deserialize<Authentication>(_client.StartSession());
            _session = result.IsSuccessful && result.Data.Session != null ? result.Data.Session.Id : null;
            Logging.Info("[{0}] session {1} {2}", _id, _session, result.ErrorDescription);
            return _session != null;
        }

        /// <summary>
        /// One call of the service on a pool thread: null for NoData, a new session and one more
        /// try when the session expired, InvalidCrcException for a CRC error (a wrong password),
        /// InvalidOperationException with the server's text for any other error.
        /// </summary>
        private Task<T> call<T>(string data, Func<string, string, uint, string> operation)
        {
            return Task.Run(() =>
            {
                for (var retry = true; ; retry = false)
                {
                    var param = _serializer.Serialize(new Authentication { Session = new Session { Id = _session } });
                    var result = _serializer.Deserialize<T>(operation(data, param, _crc.Calculate(data + param + Password)));
                    if (result.IsSuccessful)
                        return result.Data;
                    switch (result.Type)
                    {
                        case ErrorType.NoData:
                            return default(T);
                        case ErrorType.CrcNotValid:
                            throw new InvalidCrcException();
                        case ErrorType.SessionExpired:
                            if (retry && startSession())
                                continue;
                            break;
                    }
                    throw new InvalidOperationException(result.ErrorDescription);
                }
            });
        }

        public async Task<IEnumerable<KeyPlace>> GetPlacesStatusAsync()
        {
            var places = await call<KeyPlaces>(string.Empty, (d, p, c) => _client.GetKeyPlaceStatusList(p, c));
            return places == null || places.Items == null ? Enumerable.Empty<KeyPlace>() : places.Items;
        }

        public async Task<IEnumerable<KeyState>> GetKeysStatusAsync()
        {
            var keys = await call<KeyStates>(string.Empty, (d, p, c) => _client.GetKeyStatusList(p, c));
            return keys == null || keys.Items == null ? Enumerable.Empty<KeyState>() : keys.Items;
        }

        public async Task<IEnumerable<Log>> GetLogListAsync()
        {
            var logs = await call<Logs>(_serializer.Serialize(LogParameter.EMPTY), _client.GetLogList);
            return logs == null || logs.Items == null ? Enumerable.Empty<Log>() : logs.Items;
        }

        public async Task<IEnumerable<OwnerInfo>> GetOwnersAsync()
        {
            var owners = await call<Owners>(string.Empty, (d, p, c) => _client.GetOwnerList(p, c));
            return owners == null || owners.Items == null ? Enumerable.Empty<OwnerInfo>() : owners.Items;
        }

        public Task<Owner> GetOwnerAsync(string id)
        {
            return call<Owner>(_serializer.Serialize(new OwnerParam { Id = id }), _client.GetOwnerInfo);
        }

        public Task AddOwnerAsync(Owner owner)
        {
            return call<Successful>(_serializer.Serialize(owner), _client.AddOwner);
        }

        public Task DelOwnerAsync(string id)
        {
            return call<Successful>(_serializer.Serialize(new OwnerParam { Id = id }), _client.DelOwner);
        }
    }
}
