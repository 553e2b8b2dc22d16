using System;
using RestSharp;
using IO.Swagger.Client;
using IO.Swagger.Model;

namespace IO.Swagger.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IAdvancedApi : IApiAccessor
    {
        #region Synchronous Operations

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Announcement</returns>
        Announcement AdvancedAnnouncementGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Announcement</returns>
        ApiResponse< Announcement > AdvancedAnnouncementGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedAnnouncementPost (Announcement body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedAnnouncementPostWithHttpInfo (Announcement body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationButtonPressSoundDelete ();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationButtonPressSoundDeleteWithHttpInfo ();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>NotificationSoundStatus</returns>
        NotificationSoundStatus AdvancedNotificationButtonPressSoundGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of NotificationSoundStatus</returns>
        ApiResponse< NotificationSoundStatus > AdvancedNotificationButtonPressSoundGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationButtonPressSoundPatch (NotificationSound body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationButtonPressSoundPatchWithHttpInfo (NotificationSound body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationButtonPressSoundPost (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationButtonPressSoundPostWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>NotificationButtonPressTextStatus</returns>
        NotificationButtonPressTextStatus AdvancedNotificationButtonPressTextGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of NotificationButtonPressTextStatus</returns>
        ApiResponse< NotificationButtonPressTextStatus > AdvancedNotificationButtonPressTextGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationButtonPressTextPatch (NotificationButtonPressText body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationButtonPressTextPatchWithHttpInfo (NotificationButtonPressText body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationButtonPressTextPost (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationButtonPressTextPostWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationEmergencySoundDelete ();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationEmergencySoundDeleteWithHttpInfo ();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>NotificationSoundStatus</returns>
        NotificationSoundStatus AdvancedNotificationEmergencySoundGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of NotificationSoundStatus</returns>
        ApiResponse< NotificationSoundStatus > AdvancedNotificationEmergencySoundGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationEmergencySoundPatch (NotificationSound body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationEmergencySoundPatchWithHttpInfo (NotificationSound body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationEmergencySoundPost (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationEmergencySoundPostWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>NotificationTextStatus</returns>
        NotificationTextStatus AdvancedNotificationEmergencyTextGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of NotificationTextStatus</returns>
        ApiResponse< NotificationTextStatus > AdvancedNotificationEmergencyTextGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationEmergencyTextPatch (NotificationText body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationEmergencyTextPatchWithHttpInfo (NotificationText body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationEmergencyTextPost (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationEmergencyTextPostWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationErrorSoundDelete ();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationErrorSoundDeleteWithHttpInfo ();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>NotificationSoundStatus</returns>
        NotificationSoundStatus AdvancedNotificationErrorSoundGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of NotificationSoundStatus</returns>
        ApiResponse< NotificationSoundStatus > AdvancedNotificationErrorSoundGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationErrorSoundPatch (NotificationSound body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationErrorSoundPatchWithHttpInfo (NotificationSound body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationErrorSoundPost (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationErrorSoundPostWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>NotificationTextStatus</returns>
        NotificationTextStatus AdvancedNotificationErrorTextGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of NotificationTextStatus</returns>
        ApiResponse< NotificationTextStatus > AdvancedNotificationErrorTextGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationErrorTextPatch (NotificationText body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationErrorTextPatchWithHttpInfo (NotificationText body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationErrorTextPost (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationErrorTextPostWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationLockOpenSoundDelete ();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationLockOpenSoundDeleteWithHttpInfo ();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>NotificationSoundStatus</returns>
        NotificationSoundStatus AdvancedNotificationLockOpenSoundGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of NotificationSoundStatus</returns>
        ApiResponse< NotificationSoundStatus > AdvancedNotificationLockOpenSoundGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationLockOpenSoundPatch (NotificationSound body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationLockOpenSoundPatchWithHttpInfo (NotificationSound body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationLockOpenSoundPost (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationLockOpenSoundPostWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>NotificationTextStatus</returns>
        NotificationTextStatus AdvancedNotificationLockOpenTextGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of NotificationTextStatus</returns>
        ApiResponse< NotificationTextStatus > AdvancedNotificationLockOpenTextGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationLockOpenTextPatch (NotificationText body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationLockOpenTextPatchWithHttpInfo (NotificationText body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationLockOpenTextPost (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationLockOpenTextPostWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationRingingToneSoundDelete ();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationRingingToneSoundDeleteWithHttpInfo ();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>NotificationSoundStatus</returns>
        NotificationSoundStatus AdvancedNotificationRingingToneSoundGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of NotificationSoundStatus</returns>
        ApiResponse< NotificationSoundStatus > AdvancedNotificationRingingToneSoundGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationRingingToneSoundPatch (NotificationSound body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationRingingToneSoundPatchWithHttpInfo (NotificationSound body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationRingingToneSoundPost (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationRingingToneSoundPostWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>NotificationTextStatus</returns>
        NotificationTextStatus AdvancedNotificationRingingToneTextGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of NotificationTextStatus</returns>
        ApiResponse< NotificationTextStatus > AdvancedNotificationRingingToneTextGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationRingingToneTextPatch (NotificationText body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationRingingToneTextPatchWithHttpInfo (NotificationText body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedNotificationRingingToneTextPost (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedNotificationRingingToneTextPostWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>RTSPFeed</returns>
        RTSPFeed AdvancedRtspFeedGet();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of RTSPFeed</returns>
        ApiResponse< RTSPFeed > AdvancedRtspFeedGetWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        void AdvancedRtspFeedPost (RTSPFeed body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> AdvancedRtspFeedPostWithHttpInfo (RTSPFeed body);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of Announcement</returns>
        System.Threading.Tasks.Task<Announcement> AdvancedAnnouncementGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (Announcement)</returns>
        System.Threading.Tasks.Task<ApiResponse<Announcement>> AdvancedAnnouncementGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedAnnouncementPostAsync (Announcement body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedAnnouncementPostAsyncWithHttpInfo (Announcement body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationButtonPressSoundDeleteAsync ();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationButtonPressSoundDeleteAsyncWithHttpInfo ();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of NotificationSoundStatus</returns>
        System.Threading.Tasks.Task<NotificationSoundStatus> AdvancedNotificationButtonPressSoundGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (NotificationSoundStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<NotificationSoundStatus>> AdvancedNotificationButtonPressSoundGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationButtonPressSoundPatchAsync (NotificationSound body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationButtonPressSoundPatchAsyncWithHttpInfo (NotificationSound body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationButtonPressSoundPostAsync (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationButtonPressSoundPostAsyncWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of NotificationButtonPressTextStatus</returns>
        System.Threading.Tasks.Task<NotificationButtonPressTextStatus> AdvancedNotificationButtonPressTextGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (NotificationButtonPressTextStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<NotificationButtonPressTextStatus>> AdvancedNotificationButtonPressTextGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationButtonPressTextPatchAsync (NotificationButtonPressText body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationButtonPressTextPatchAsyncWithHttpInfo (NotificationButtonPressText body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationButtonPressTextPostAsync (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationButtonPressTextPostAsyncWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationEmergencySoundDeleteAsync ();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationEmergencySoundDeleteAsyncWithHttpInfo ();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of NotificationSoundStatus</returns>
        System.Threading.Tasks.Task<NotificationSoundStatus> AdvancedNotificationEmergencySoundGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (NotificationSoundStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<NotificationSoundStatus>> AdvancedNotificationEmergencySoundGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationEmergencySoundPatchAsync (NotificationSound body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationEmergencySoundPatchAsyncWithHttpInfo (NotificationSound body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationEmergencySoundPostAsync (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationEmergencySoundPostAsyncWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of NotificationTextStatus</returns>
        System.Threading.Tasks.Task<NotificationTextStatus> AdvancedNotificationEmergencyTextGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (NotificationTextStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<NotificationTextStatus>> AdvancedNotificationEmergencyTextGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationEmergencyTextPatchAsync (NotificationText body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationEmergencyTextPatchAsyncWithHttpInfo (NotificationText body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationEmergencyTextPostAsync (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationEmergencyTextPostAsyncWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationErrorSoundDeleteAsync ();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationErrorSoundDeleteAsyncWithHttpInfo ();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of NotificationSoundStatus</returns>
        System.Threading.Tasks.Task<NotificationSoundStatus> AdvancedNotificationErrorSoundGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (NotificationSoundStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<NotificationSoundStatus>> AdvancedNotificationErrorSoundGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationErrorSoundPatchAsync (NotificationSound body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationErrorSoundPatchAsyncWithHttpInfo (NotificationSound body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationErrorSoundPostAsync (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationErrorSoundPostAsyncWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of NotificationTextStatus</returns>
        System.Threading.Tasks.Task<NotificationTextStatus> AdvancedNotificationErrorTextGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (NotificationTextStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<NotificationTextStatus>> AdvancedNotificationErrorTextGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationErrorTextPatchAsync (NotificationText body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationErrorTextPatchAsyncWithHttpInfo (NotificationText body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationErrorTextPostAsync (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationErrorTextPostAsyncWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationLockOpenSoundDeleteAsync ();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationLockOpenSoundDeleteAsyncWithHttpInfo ();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of NotificationSoundStatus</returns>
        System.Threading.Tasks.Task<NotificationSoundStatus> AdvancedNotificationLockOpenSoundGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (NotificationSoundStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<NotificationSoundStatus>> AdvancedNotificationLockOpenSoundGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationLockOpenSoundPatchAsync (NotificationSound body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationLockOpenSoundPatchAsyncWithHttpInfo (NotificationSound body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationLockOpenSoundPostAsync (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationLockOpenSoundPostAsyncWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of NotificationTextStatus</returns>
        System.Threading.Tasks.Task<NotificationTextStatus> AdvancedNotificationLockOpenTextGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (NotificationTextStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<NotificationTextStatus>> AdvancedNotificationLockOpenTextGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationLockOpenTextPatchAsync (NotificationText body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationLockOpenTextPatchAsyncWithHttpInfo (NotificationText body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationLockOpenTextPostAsync (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationLockOpenTextPostAsyncWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationRingingToneSoundDeleteAsync ();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationRingingToneSoundDeleteAsyncWithHttpInfo ();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of NotificationSoundStatus</returns>
        System.Threading.Tasks.Task<NotificationSoundStatus> AdvancedNotificationRingingToneSoundGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (NotificationSoundStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<NotificationSoundStatus>> AdvancedNotificationRingingToneSoundGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationRingingToneSoundPatchAsync (NotificationSound body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationRingingToneSoundPatchAsyncWithHttpInfo (NotificationSound body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationRingingToneSoundPostAsync (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationRingingToneSoundPostAsyncWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of NotificationTextStatus</returns>
        System.Threading.Tasks.Task<NotificationTextStatus> AdvancedNotificationRingingToneTextGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (NotificationTextStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<NotificationTextStatus>> AdvancedNotificationRingingToneTextGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationRingingToneTextPatchAsync (NotificationText body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationRingingToneTextPatchAsyncWithHttpInfo (NotificationText body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedNotificationRingingToneTextPostAsync (NotificationStatus body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedNotificationRingingToneTextPostAsyncWithHttpInfo (NotificationStatus body);
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of RTSPFeed</returns>
        System.Threading.Tasks.Task<RTSPFeed> AdvancedRtspFeedGetAsync();

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (RTSPFeed)</returns>
        System.Threading.Tasks.Task<ApiResponse<RTSPFeed>> AdvancedRtspFeedGetAsyncWithHttpInfo();
        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdvancedRtspFeedPostAsync (RTSPFeed body);

        /// <exception cref="IO.Swagger.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AdvancedRtspFeedPostAsyncWithHttpInfo (RTSPFeed body);
        #endregion Asynchronous Operations
    }
}
