/*
 * Numbers the event message types and gives the index of each field in a message's field list.
 * Indices 0 to 7 are shared by every type: message ID, type, class code, task code, event code,
 * priority, time and MAC address. From index 8 on, the meaning depends on the type read at
 * EVENT_MESSAGE_TYPE_POS, so one index means different fields in different types.
 */
namespace Lorroto.VertXUtils
{
    class EventMessageConsts
    {
        /// <summary>
        /// The type IDs run from 1 to 29 with gaps at 9, 12, 15, 21 to 23 and 25.
        /// </summary>
        internal const int CARDID_MSG_TYPE_ID = 1;

        internal const int CARDPINNUM_MSG_TYPE_ID = 2;

        internal const int CARDIDPIN_MSG_TYPE_ID = 3;

        internal const int VISITORESCORT_MSG_TYPE_ID = 4;

        internal const int CARDIDSTAT_MSG_TYPE_ID = 5;

        internal const int BADRDR_MSG_TYPE_ID = 6;

        internal const int TASKMSG_MSG_TYPE_ID = 7;

        internal const int TASKSTAT_MSG_TYPE_ID = 8;

        internal const int TASKSTRING_MSG_TYPE_ID = 10;

        internal const int INTERFACESTAT_MSG_TYPE_ID = 11;

        internal const int INTERFACEFUNC_MSG_TYPE_ID = 13;

        internal const int INTERFACEEEPROM_MSG_TYPE_ID = 14;

        internal const int LOCALFUNC_MSG_TYPE_ID = 16;

        internal const int LOCALTIMER_MSG_TYPE_ID = 17;

        internal const int LOCALATOD_MSG_TYPE_ID = 18;

        internal const int INTERFACEIO_MSG_TYPE_ID = 19;

        internal const int LOCALIO_MSG_TYPE_ID = 20;

        internal const int SETTIME_MSG_TYPE_ID = 24;

        internal const int CARDIDNUM_TYPE_ID = 26;

        internal const int CARDIDNOTE_MSG_TYPE_ID = 27;

        internal const int TASKSTATUS_MSG_TYPE_ID = 28;

        internal const int CARDDETECTED_MSG_ID = 29;
        
        internal const int MSG_ID_POS = 0;
        
        internal const int EVENT_MESSAGE_TYPE_POS = 1;
        
        internal const int CLASS_CODE_POS = 2;
        
        internal const int TASK_CODE_POS = 3;
        
        internal const int EVENT_CODE_POS = 4;
        
        internal const int PRIORITY_POS = 5;
        
        internal const int MSG_TIME_POS = 6;
        
        internal const int MAC_ADDR_POS = 7;
        
        /// <summary>
        /// In card messages, 8 and 9 hold the interface ID and reader address; the same indices
        /// serve as CARD_ACTION_POS, TASK_STAT_DATA_POS, FUNC_CODE_POS and others in other types.
        /// </summary>
        internal const int INTERFACE_ID_POS = 8;
        
        internal const int READER_ADDRESS_POS = 9;
        
        /// <summary>
        /// Index 10 is also HEX_CARD_PIN_POS and ACCESS_TASK_RESULT_POS, and index 11 also serves
        /// as PIN_POS, NBITS_POS, ESCORT_ID_POS and NOTE_POS.
        /// </summary>
        internal const int UNIQUE_ID_POS = 10;
        
        internal const int PIN_POS = 11;
        
        internal const int HEX_CARD_PIN_POS = 10;
        
        internal const int NBITS_POS = 11;
        
        internal const int ESCORT_ID_POS = 11;
        
        internal const int CARD_ACTION_POS = 8;
        
        internal const int ACCESS_TASK_UNIQUE_ID_POS = 9;
        
        internal const int ACCESS_TASK_RESULT_POS = 10;
        
        internal const int TASK_STAT_DATA_POS = 8;
        
        internal const int RESULT_POS = 9;
        
        internal const int TASK_STRING_DATA_POS = 8;
        
        /// <summary>
        /// The card ID number layout puts the hex card/PIN at 11 and the bit count at 12, one index
        /// later than HEX_CARD_PIN_POS (10) and NBITS_POS (11).
        /// </summary>
        internal const int CARD_ID_NUM_HEX_CARD_PIN_POS = 11;
        
        internal const int CARD_ID_NUM_NBITS_POS = 12;

        internal const int NOTE_POS = 11;

        internal const int FUNC_CODE_POS = 9;

        internal const int INTERFACE_FUNC_TYPE_POS = 10;
        
        internal const int FUNC_STATUS_POS = 11;
        
        internal const int INTERFACE_RESULT_POS = 12;
        
        internal const int INTERFACE_EEPROM_TYPE_POS = 9;
        
        internal const int EE_ADDR_POS = 10;
        
        internal const int EE_VALUE_POS = 11;
        
        internal const int INTERFACE_IO_EVENT_NO_POS = 10;
        
        internal const int INTERFACE_IO_VALUE_LOGICAL_POS = 11;
        
        internal const int LOCAL_IO_EVENT_NO_POS = 8;
        
        internal const int LOCAL_IO_VALUE_LOGICAL_POS = 9;
        
        internal const int LOCAL_FUNC_CODE_POS = 8;
        
        internal const int LOCAL_FUNC_STATUS_POS = 9;
        
        internal const int LOCAL_RESULT_POS = 10;
        
        internal const int LOCAL_TIMER_DATA_POS1 = 8;
        
        internal const int LOCAL_TIMER_DATA_POS2 = 9;
        
        /// <summary>
        /// An A2D limits message holds a channel number and then the upper and lower limits, each
        /// as a high and a low part, at 9 to 12.
        /// </summary>
        internal const int A2D_NUMBER_POS = 8;
        
        internal const int UPPER_HI_POS = 9;
        
        internal const int UPPER_LO_POS = 10;
        
        internal const int LOWER_HI_POS = 11;
        
        internal const int LOWER_LO_POS = 12;
        
        internal const int OLD_TIME_POS = 8;
        
        internal const int NEW_TIME_POS = 9;
        
        internal const int CFG_FILE_POS = 8;
        
        internal const int TASK_STATUS_RESULT_POS = 8;
        
        internal const int DEVICE_ADDRESS_POS = 8;
        
        internal const int CSN_POS = 9;
    }
}
