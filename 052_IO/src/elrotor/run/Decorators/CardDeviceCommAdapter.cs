/*
 * Sends card download and card delete commands to controllers through the generated
 * CardDeviceCommAPI client, on the host in baseURL at port 17207, the same port as the card
 * database adapter. Initilaize must run first to create the client; Decorator.Get does this with
 * the shared, already authorised HttpClient. Every command method packs its arguments into one
 * request object and returns the service's CommandResultApiResponse unchanged, and CommandStatus
 * reads a result again by transaction ID. The methods keep no state between calls, so one instance
 * can issue any number of commands once it is initialised.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using elrotor.run.Interfaces;

namespace elrotor.run.Decorators
{
    class CardDeviceCommAdapter : IAdapter
    {
        /// <summary>
        /// Shared with Decorator and the other adapters; Decorator disposes it, so this adapter
        /// fails after Decorator.Dispose.
        /// </summary>
        private HttpClient _httpClient;
        private CardDeviceCommAPI.CardDeviceCommClient _cardDeviceCommClient;

        public void Initilaize(HttpClient httpClient, string baseURL)
        {
            _httpClient = httpClient;
            // The address is built once here; a later Decorator.ChangeURL does not reach an
            // adapter that has already been created.
            _cardDeviceCommClient = new CardDeviceCommAPI.CardDeviceCommClient(string.Format("http://{0}:17207", baseURL), _httpClient);
        }

        /// <summary>
        /// Wraps the controller id in a SendClearCardDB body and returns the command result as it
        /// came from the service.
        /// </summary>
        internal async Task<CardDeviceCommAPI.CommandResultApiResponse> ClearCardDB(string id, CancellationToken _cancellationToken)
        {
            var clearCardDBResult = await _cardDeviceCommClient.ClearCardDBAsync(
                new CardDeviceCommAPI.SendClearCardDB
                {
                    ControllerId = id
                },
                _cancellationToken);
            return clearCardDBResult;
        }

        /// <summary>
        /// Takes a transaction ID instead of a controller id and passes it to CommandsAsync, so the
        /// caller needs an ID from an earlier command.
        /// </summary>
        internal async Task<CardDeviceCommAPI.CommandResultApiResponse> CommandStatus(string transactionID, CancellationToken _cancellationToken)
        {
            return await _cardDeviceCommClient.CommandsAsync(transactionID, _cancellationToken);
        }

        /// <summary>
        /// Selects cards by activation state: isActivated goes into IsActive, and the action and
        /// the selective-download flag go with it to the one controller.
        /// </summary>
        internal async Task<CardDeviceCommAPI.CommandResultApiResponse> SendCardByActivStatus(CardDeviceCommAPI.SendCardAction action, string controllerID, bool isActivated, bool selectiveDownload, CancellationToken _cancellationToken)
        {
            return await _cardDeviceCommClient.SendCardByActivationStatusAsync(
                new CardDeviceCommAPI.SendCardSettingsByActivationStatus
                {
                    Action = action,
                    ControllerId = controllerID,
                    IsActive = isActivated,
                    SelectiveDownload = selectiveDownload
                },
            _cancellationToken);
        }

        /// <summary>
        /// Selects cards by a badge-number range given as strings, from startBadgeNo to endBadgeNo
        /// inside one badge category; isAllCard is sent alongside the range, and the service
        /// applies both.
        /// </summary>
        internal async Task<CardDeviceCommAPI.CommandResultApiResponse> SendCardByBadgeNo(CardDeviceCommAPI.SendCardAction action, CardDeviceCommAPI.BadgeCategory badgeCategory, string controllerID, string endBadgeNo, bool isAllCard, bool selectiveDownload, string startBadgeNo, CancellationToken _cancellationToken)
        {
            return await _cardDeviceCommClient.SendCardByBadgeNoAsync(
                new CardDeviceCommAPI.SendCardSettingsByBadgeNo
                {
                    Action = action,
                    BadgeCategory = badgeCategory,
                    ControllerId = controllerID,
                    EndBadgeNo = endBadgeNo,
                    IsAllCard = isAllCard,
                    SelectiveDownload = selectiveDownload,
                    StartBadgeNo = startBadgeNo
                },
            _cancellationToken);
        }

        /// <summary>
        /// Same shape as the badge-number form, but the range bounds are integer card GUIDs, for
        /// example startCardGuid 100 and endCardGuid 200.
        /// </summary>
        internal async Task<CardDeviceCommAPI.CommandResultApiResponse> SendCardByCardGuid(CardDeviceCommAPI.SendCardAction action, string controllerID, int endCardGuid, bool isAllCard, bool selectiveDownload, int startCardGuid, CancellationToken _cancellationToken)
        {
            return await _cardDeviceCommClient.SendCardByCardGuidAsync(
                new CardDeviceCommAPI.SendCardSettingsByCardGuid
                {
                    Action = action,
                    ControllerId = controllerID,
                    EndCardGuid = endCardGuid,
                    IsAllCard = isAllCard,
                    SelectiveDownload = selectiveDownload,
                    StartCardGuid = startCardGuid
                },
            _cancellationToken);
        }

        /// <summary>
        /// Selects cards by a range of door access ids; unlike the other range forms, this request
        /// has no IsAllCard field.
        /// </summary>
        internal async Task<CardDeviceCommAPI.CommandResultApiResponse> SendCardByDoorAccess(CardDeviceCommAPI.SendCardAction action, string controllerID, int endDoorAccessId, bool selectiveDownload, int startDoorAccessId, CancellationToken _cancellationToken)
        {
            return await _cardDeviceCommClient.SendCardByDoorAccessAsync(
                new CardDeviceCommAPI.SendCardSettingsByDoorAccess
                {
                    Action = action,
                    ControllerId = controllerID,
                    EndDoorAccessId = endDoorAccessId,
                    SelectiveDownload = selectiveDownload,
                    StartDoorAccessId = startDoorAccessId
                },
            _cancellationToken);
        }

        /// <summary>
        /// The range is on the chosen staff profile field, and its bounds are strings, so the
        /// service decides how the values compare.
        /// </summary>
        internal async Task<CardDeviceCommAPI.CommandResultApiResponse> SendCardByStaffProfile(CardDeviceCommAPI.SendCardAction action, string controllerID, string endValue, bool isAllCard, CardDeviceCommAPI.StaffProfileField profileField, bool selectiveDownload, string startValue, CancellationToken _cancellationToken)
        {
            return await _cardDeviceCommClient.SendCardByStaffProfileAsync(
                new CardDeviceCommAPI.SendCardSettingsByStaffProfile
                {
                    Action = action,
                    ControllerId = controllerID,
                    EndValue = endValue,
                    IsAllCard = isAllCard,
                    ProfileField = profileField,
                    SelectiveDownload = selectiveDownload,
                    StartValue = startValue
                },
            _cancellationToken);
        }

        /// <summary>
        /// Identifies the card to delete by badge category, badge number and card serial number
        /// together, on a single controller.
        /// </summary>
        internal async Task<CardDeviceCommAPI.CommandResultApiResponse> SendDeleteCardByBadgeProperties(CardDeviceCommAPI.BadgeCategory badgeCategory, string badgeNo, string cardSerialNo, string controllerID, CancellationToken _cancellationToken)
        {
            return await _cardDeviceCommClient.SendDeleteCardByBadgePropertiesAsync(
                new CardDeviceCommAPI.SendDeleteCardByBadgeProperties
                {
                    BadgeCategory = badgeCategory,
                    BadgeNo = badgeNo,
                    CardSerialNo = cardSerialNo,
                    ControllerId = controllerID
                },
            _cancellationToken);
        }
    }
}
