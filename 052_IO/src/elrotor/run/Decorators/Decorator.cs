/*
 * Owns the one HttpClient that every service adapter uses, and the identity adapter that logs in
 * on it. Login, Refresh and Logout only forward to IdentityAdapter, which writes the Authorization
 * header into the shared client's default headers, so adapters built by Get before or after login
 * all send the current token. Get creates a new adapter for each call and initialises it with the
 * client and the current base URL. Dispose releases the client, after which no adapter made here
 * can send requests.
 */
using elrotor.run.Interfaces;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace elrotor.run.Decorators
{
    class Decorator : IDisposable
    {
        private string _baseURL;
        private HttpClient _httpClient;

        private IdentityAdapter _identityAdapter;

        public Decorator(string baseURL)
        {
            _httpClient = new HttpClient();
            _baseURL = baseURL;
            // The identity adapter is bound to the URL passed to the constructor, so ChangeURL
            // never re-points login, refresh or logout.
            _identityAdapter = new IdentityAdapter();
            _identityAdapter.Initilaize(_httpClient, _baseURL);
        }

        /// <summary>
        /// Returns the access token as the identity adapter holds it; it is null before the first
        /// successful Login or Refresh.
        /// </summary>
        internal string GetAuth() => _identityAdapter._accessToken;

        public Task Login(string login, string password, CancellationToken token)
        {
            return _identityAdapter.Login(login, password, token);
        }

        public Task Refresh(CancellationToken token)
        {
            return _identityAdapter.RefreshToken(token);
        }

        public Task TerminateSession(string login, CancellationToken token)
        {
            return _identityAdapter.TerminateSession(login, token);
        }

        public Task Logout(CancellationToken token)
        {
            return _identityAdapter.Logout(token);
        }

        /// <summary>
        /// Affects only adapters that Get creates after this call; existing adapters and the
        /// identity adapter keep their old address.
        /// </summary>
        public void ChangeURL(string newURL)
        {
            _baseURL = newURL;
        }

        public T Get<T>() where T : IAdapter, new()
        {
            T adapter = new T();
            adapter.Initilaize(_httpClient, _baseURL);
            return adapter;
        }

        public void Dispose()
        {
            _httpClient.Dispose();
        }
    }
}
