/*
 * Forwards staff and card records to the generated CardDbManagementAPI client, which talks to the
 * host in baseURL on port 17207. Initilaize must run before any other call, since it creates the
 * client and every method dereferences it. Decorator.Get does this with the shared HttpClient, so
 * each request carries whatever Authorization header the identity login last set on that client.
 * Each method maps its arguments onto one request object or parameter list, awaits the client call
 * and either returns its typed response or just completes.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using elrotor.run.Interfaces;

namespace elrotor.run.Decorators
{
    class CardDBManagementAdapter : IAdapter
    {
        /// <summary>
        /// Not owned here: the same HttpClient is shared by every adapter that Decorator creates,
        /// and Decorator disposes it.
        /// </summary>
        private HttpClient _httpClient;
        private CardDbManagementAPI.CardDBManagementClient _cardDBManagementClient;

        public void Initilaize(HttpClient httpClient, string baseURL)
        {
            _httpClient = httpClient;
            // baseURL is used as a bare host, so a value that already has a scheme or a port gives
            // a malformed address.
            _cardDBManagementClient = new CardDbManagementAPI.CardDBManagementClient(string.Format("http://{0}:17207", baseURL), _httpClient);
        }

        /// <summary>
        /// Wraps the access-control data and the card GUID into an UpdateStaffCard body, sent for
        /// the staff member with this id.
        /// </summary>
        internal async Task UpdateBadge(string id, CardDbManagementAPI.UserAccessControlData accessControlData, int cardGuid, CancellationToken _cancellationToken)
        {
            await _cardDBManagementClient.CardAsync(
                id,
                new CardDbManagementAPI.UpdateStaffCard
                {
                    AccessControlData = accessControlData,
                    CardGuid = cardGuid
                },
                _cancellationToken);
        }

        /// <summary>
        /// The four flags are passed straight through, so the caller decides which sections are
        /// asked for in one call.
        /// </summary>
        internal async Task<CardDbManagementAPI.UserApiOkResponse> GetStaffByID(string id, bool profile, bool card, bool accessData, bool photo, CancellationToken _cancellationToken)
        {
            return await _cardDBManagementClient.GetUserByIdAsync(id, profile, card, accessData, photo, _cancellationToken);
        }

        internal async Task<CardDbManagementAPI.QRCodeApiOkResponse> GetQRByID(string id, int cardGuid, string badgeNo, CancellationToken _cancellationToken)
        {
            return await _cardDBManagementClient.GetUserStaticQRByIdAsync(id, cardGuid, badgeNo, _cancellationToken);
        }
        internal async Task GetStaffByQuery(string oDataQuery, CancellationToken _cancellationToken)
        {
            await _cardDBManagementClient.OdataAsync(oDataQuery, _cancellationToken);
        }

        /// <summary>
        /// limit and offset go straight to UsersAsync, so the caller pages through results by
        /// moving offset, for example limit 50 with offset 0, then 50, then 100.
        /// </summary>
        internal async Task GetAllStaff(int limit, int offset, bool profile, bool card, bool accessData, bool photo, CancellationToken _cancellationToken)
        {
            await _cardDBManagementClient.UsersAsync(limit, offset, profile, card, accessData, photo, _cancellationToken);
        }

        /// <summary>
        /// Builds one AddStaff object from the separate profile, card and access-control parts and
        /// returns the typed add response.
        /// </summary>
        internal async Task<CardDbManagementAPI.AddStaffResponseApiOkResponse> AddStaff(CardDbManagementAPI.UserAccessControlData uacData, CardDbManagementAPI.Card card, CardDbManagementAPI.UserProfile profile, string id, string name, CardDbManagementAPI.UserType type, bool? photo, CancellationToken _cancellationToken)
        {
            return await _cardDBManagementClient.Users2Async(new CardDbManagementAPI.AddStaff
            {
                AccessControlData = uacData,
                Card = card,
                Profile = profile,
                UserId = id,
                UserName = name,
                UserType = type
            });
        }

        /// <summary>
        /// Sends a partial UpdateStaffRequest holding only the profile, the name and the type,
        /// keyed by id.
        /// </summary>
        internal async Task UpdateStaff(string id, CardDbManagementAPI.UserProfile profile, string name, CardDbManagementAPI.UserType type, CancellationToken _cancellationToken)
        {
            await _cardDBManagementClient.Users3Async(id, new CardDbManagementAPI.UpdateStaffRequest
            {
                Profile = profile,
                UserName = name,
                UserType = type
            });
        }

        internal async Task<CardDbManagementAPI.CardDBManagementApiResponse> DeleteStaff(string id, CancellationToken _cancellationToken)
        {
            return await _cardDBManagementClient.Users4Async(id);
        }
    }
}
