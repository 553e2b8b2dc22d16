/*
 * Handles login, token refresh, logout and session termination against the identity service on
 * port 17201. It keeps the tokens in fields and writes them into the default Authorization header
 * of the HttpClient it was given; because Decorator shares that client, every other adapter then
 * sends the same credentials. The order of use is Login first; after that RefreshToken and Logout
 * work with the stored tokens, and before it both skip the token calls.
 */
using elrotor.run.Interfaces;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace elrotor.run.Decorators
{
    class IdentityAdapter : IAdapter
    {
        /// <summary>
        /// Internal so that Decorator.GetAuth can read it; it is replaced on each Login and
        /// Refresh.
        /// </summary>
        internal string _accessToken;
        private string _refreshToken;
        private string _login;
        private HttpClient _httpClient;
        private IdentityAPI.IdentityClient identityClient;

        public void Initilaize(HttpClient httpClient, string baseURL)
        {
            _httpClient = httpClient;
            identityClient = new IdentityAPI.IdentityClient(string.Format("http://{0}:17201", baseURL), _httpClient);
        }

        public async Task Login(string login, string password, CancellationToken _cancellationToken)
        {
            _login = login;
            // Ends any session this user already has before the Basic login, and waits until that
            // call reports status 200.
            await TerminateSession(login, _cancellationToken);
            // The Basic credential is the Base64 encoding of the ASCII bytes of "login:password",
            // for example "a:b" gives "YTpi"; characters outside ASCII are not kept by this
            // encoding.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", login, password))));
            var loginResponse = await identityClient.LoginAsync(_cancellationToken);
            _accessToken = loginResponse.Result.AccessToken;
            _refreshToken = loginResponse.Result.RefreshToken;
            // Replaces the Basic header with the new bearer token, so the password is no longer
            // sent on later requests from the shared client.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
        }

        public async Task Logout(CancellationToken _cancellationToken)
        {
            if (_accessToken != null)
            {
                // Sets the header again before LogoutAsync, in case it changed on the shared
                // client since login.
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
                await identityClient.LogoutAsync(_cancellationToken);
                await TerminateSession(_login, _cancellationToken);
            }
            else
                await TerminateSession(_login, _cancellationToken);
        }

        public async Task RefreshToken(CancellationToken _cancellationToken)
        {         
            // Does nothing before the first Login, since there is no refresh token yet; after a
            // refresh, both tokens and the header are replaced.
            if (_refreshToken != null)
            {
                var loginResponse = await identityClient.RefreshtokenAsync(new IdentityAPI.RefreshTokenRequest { RefreshToken = _refreshToken }, _cancellationToken);
                _accessToken = loginResponse.Result.AccessToken;
                _refreshToken = loginResponse.Result.RefreshToken;
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
            }
        }

        public async Task TerminateSession(string login, CancellationToken _cancellationToken)
        {
            // Repeats the request until it returns status 200; otherwise only an exception, such
            // as one from cancellation or a failed request, ends the loop.
            while (true)
            {
                var tmp = await identityClient.TerminatesessionAsync(new IdentityAPI.TerminateUserRequest { UserId = login }, _cancellationToken);
                if (tmp.StatusCode == 200)
                    break;
            }
        }

        public async Task<string> GetInfo(CancellationToken _cancellationToken)
        {
            var res = await identityClient.InfoAsync(_cancellationToken);
            return res.Version;
        }
    }
}
