namespace QuadeDor.keywatcher_run.Compability
{
    /// <summary>
    /// The names KWRoot uses, joined to the part's constant classes (KWEvents, KWEventsParams,
    /// KWObjects, KWParams, KWReactsParams, KWStates) and to what the dialog 020 reads.
    /// </summary>
    internal static class Strings
    {
        internal const string PORT_OPENED = KWEvents.PORT_OPENED;
        internal const string OPEN_PORT_FAILED = KWEvents.OPEN_PORT_FAILED;
        internal const string CONNECTION_LOST = KWEvents.CONNECTION_LOST;
        internal const string CONNECTION_FIND = KWEvents.CONNECTION_FIND;
        internal const string CONNECTION_ERROR = KWEvents.CONNEСTION_ERROR;
        internal const string SYNCH_KEYS_SUCCESS = KWEvents.SYNCH_KEYS_SUCCESS;
        internal const string SYNCH_KEYS_FAIL = KWEvents.SYNCH_KEYS_FAIL;
        internal const string SYSTEM_MESSAGE = KWEvents.SYSTEM_MESSAGE;
        internal const string SHOW_DIALOG = KWEvents.SHOW_DIALOG;
        internal const string HIDE_DIALOG = KWEvents.HIDE_DIALOG;

        internal const string KEYWATCHER_KEY = KWObjects.KEY;
        internal const string NUMBER = KWParams.NUMBER;

        internal const string TRANSACTION_ID = KWEventsParams.TRANSACTION_ID;
        internal const string USER_ID = KWEventsParams.USER_ID;
        internal const string USER_NAME = KWEventsParams.USER_NAME;
        internal const string USER_SURNAME = KWEventsParams.USER_SURNAME;
        internal const string USER_PATRONYMIC = KWEventsParams.USER_PATRONYMIC;
        internal const string USER_DEPARTMENT = KWEventsParams.USER_DEPARTMENT;
        internal const string USER_POST = KWEventsParams.USER_POST;
        internal const string USER_ISLOCKED = KWEventsParams.USER_IS_LOCKED;
        internal const string USER_EXPIRED = KWEventsParams.USER_EXPIRED;
        internal const string USER_ISEXPIRED = KWEventsParams.USER_IS_EXPIRED;
        internal const string COUNT_KEYS = KWEventsParams.KEYS_COUNT;
        internal const string ID_KEY_FORMAT = KWEventsParams.KEYS_ID_N;
        internal const string NAME_KEY_FORMAT = KWEventsParams.KEYS_NAME_N;
        internal const string ACCESS_KEY_FORMAT = KWEventsParams.KEYS_ACCESS_N;
        internal const string INVENTORY_KEY_FORMAT = KWEventsParams.KEYS_INVENTORY_N;

        internal const string PARAM_OK = "1";
        internal const string PARAM_ERROR = "0";
        internal const string PARAM_TIME_DATE = "date";
        internal const string PARAM_TIME_TIME = "time";
        internal const string FORMAT_DATE = "dd-MM-yy";
        internal const string FORMAT_TIME = "HH:mm:ss";

        internal const string STATE_ALARM = KWStates.ALARM;
        internal const string STATE_NORMAL = KWStates.NORMAL;
        internal const string STATE_NOLINK = KWStates.NOLINK;
    }
}
