/*
 * Defines the one-letter tags of the event log settings and the two line layouts they use. A plain
 * line is a tag and its data; an "L" line holds a tag, a channel number (1 to 3) and data.
 */
namespace Lorroto.VertXUtils
{
    class EventLogConsts
    {
        internal const string LOG_FILE_NAME_TAG = "A";
        
        internal const string MSG_MAX_NUM_TAG = "B";
        
        internal const string HOST_IP_TAG = "C";
        
        internal const string HOST_PORT_TAG = "D";
        
        internal const string DELAY_TAG = "E";
        
        internal const string ENCRYPTION_TAG = "F";
        
        internal const string SEND_MSG_AFTER_COUNT_TAG = "G";
        
        internal const string SENT_MSG_AFTER_MIN_TAG = "H";
        
        internal const string DATE_FORMAT_TAG = "J";
        internal const string UPPER_ALARM_LIM_TAG = "K";
        /// <summary>
        /// The lower alarm limit tag is "L", the same letter that begins EVENT_LOG_L_ITEM_FORMAT.
        /// </summary>
        internal const string LOWER_ALARM_LIM_TAG = "L";
        
        internal const string EVENT_MSG_SENDING_METHOD_TAG = "M";
        internal const string MESSAGE_DELIMITER_TAG = "N";
        
        internal const string DOWN_BY_TIME_TAG = "P";
        
        internal const string LISTEN_PORT_TAG = "Q";
        
        internal const string MIN_BEF_DISCONN_TAG = "R";
        
        internal const string SEC_BEF_RETRY_TAG = "S";
        
        internal const int CHANNEL1_NUM = 1;
        
        internal const int CHANNEL2_NUM = 2;
        
        internal const int CHANNEL3_NUM = 3;
        
        internal const string EVENT_LOG_ITEM_FORMAT = "{0} {1}";
        
        /// <summary>
        /// For example, formatting channel 2 with data "x" gives "L 2 x": three fields, matching
        /// EVENT_LOG_L_ITEM_LEN and the channel and data positions 1 and 2.
        /// </summary>
        internal const string EVENT_LOG_L_ITEM_FORMAT = "L {0} {1}";
        
        internal const int EVENT_LOG_ITEM_LEN = 2;
        
        internal const int EVENT_LOG_L_ITEM_LEN = 3;
        
        internal const int EVENT_LOG_TAG_POS = 0;
        
        internal const int EVENT_LOG_DATA_POS = 1;
        
        internal const int EVENT_LOG_CHANNEL_POS = 1;
        
        internal const int EVENT_LOG_L_DATA_POS = 2;
        
        /// <summary>
        /// There are at most four download-by-time entries; "0" is the default text for an unset
        /// entry.
        /// </summary>
        internal const int DOWNLOAD_BY_TIME_MAX_COUNT = 4;
        
        internal const string DOWNLOAD_BY_TIME_DEFAULT_STR = "0";
        
        internal const int TIME_LEN = 5;
        
        internal const int DOWNLOAD_BY_TIME_LEN = 8;
    }
}
