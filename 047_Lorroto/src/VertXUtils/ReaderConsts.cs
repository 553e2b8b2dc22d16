/*
 * Maps reader settings between EEPROM byte values and configuration strings and gives the field
 * indices of the reader, PIN reader and elevator records. A standard reader record has 15 fields
 * (0 to 14), a PIN reader record 11 (0 to 10), and the two elevator layouts each start again at
 * index 0.
 */
namespace Lorroto.VertXUtils
{
    class ReaderConsts
    {
        /// <summary>
        /// The alive interval is in seconds: 300 is 5 × 60, and 0 means disabled.
        /// </summary>
        internal const int I_AM_ALIVE_DISABL_TIME                = 0;
        internal const int I_AM_ALIVE_5MIN_TIME                  = 300;
        internal const int I_AM_ALIVE_1MIN_TIME                 = 60;
        internal const int I_AM_ALIVE_30SEC_TIME                  = 30;
        
        /// <summary>
        /// Each string pairs by name with the seconds value above; "1E" is 30 in hexadecimal.
        /// </summary>
        internal const string I_AM_ALIVE_DISABL_STR              = "FF";
        internal const string I_AM_ALIVE_5MIN_STR                = "85";
        internal const string I_AM_ALIVE_1MIN_STR                = "81";
        internal const string I_AM_ALIVE_30SEC_STR               = "1E";
        /// <summary>
        /// Reader type as stored in EEPROM (0 or 255) and as written in the configuration ("2" or
        /// "1"): clock-and-data is 0 and "2", Wiegand is 255 and "1".
        /// </summary>
        internal const int CLOCK_AND_DATA_READER_EEPROM             = 0;
        internal const int WIEGAND_READER_EEPROM                    = 255;
        internal const string CLOCK_AND_DATA_READER_CFG           = "2";
        internal const string WIEGAND_READER_CFG                    = "1";
        internal const string RIGHT_READER                      = "1";
        internal const string LEFT_READER                       = "0";
        internal const string CARD_ACCESS_PIN_IGNORED_AM          = "2";
        internal const string DEFAULT_VALUE                       = "0";
        internal const int RDR_R_POS                        = 0;
        internal const int RDR_IID_POS                      = 1;
        internal const int RDR_IF_POS                       = 2;
        internal const int RDR_A_POS                        = 3;
        internal const int RDR_AM_POS                       = 4;
        internal const int RDR_PSUP_POS                     = 5;
        internal const int RDR_PINCMD_POS                   = 6;
        internal const int RDR_RDRTYP_POS                   = 7;
        internal const int RDR_ELEV_POS                     = 8;
        internal const int RDR_APBTYP_POS                   = 9;
        internal const int RDR_TMOUT_POS                    = 10;
        internal const int RDR_APBACT_POS                   = 11;
        internal const int RDR_ENTRYID_POS                  = 12;
        internal const int RDR_EXITID_POS                   = 13;
        internal const int RDR_LKUP_POS                     = 14;    
        
        internal const int PIN_RDR_IID_POS                  = 0;
        internal const int PIN_RDR_IF_POS                   = 1;
        internal const int PIN_RDR_A_POS                    = 2;
        internal const int PIN_RDR_AM_POS                   = 3;
        internal const int PIN_RDR_PINSIZE_POS              = 4;
        internal const int PIN_RDR_TMLIMIT_POS              = 5;
        internal const int PIN_RDR_TCODE_POS                = 6;
        internal const int PIN_RDR_CCODE_POS                = 7;
        internal const int PIN_RDR_TRYLIM_POS                 = 8;
        internal const int PIN_RDR_LOCKOUT_TIME_POS         = 9;
        internal const int PIN_RDR_KEYPAD_TYPE_POS          = 10;
        
        /// <summary>
        /// Equals RDR_LKUP_POS + 1, so a new reader field needs this length raised.
        /// </summary>
        internal const int READER_ITEM_LEN                  = 15;
        
        /// <summary>
        /// Equals PIN_RDR_KEYPAD_TYPE_POS + 1.
        /// </summary>
        internal const int PIN_READER_ITEM_LEN              = 11;
        
        /// <summary>
        /// -1 is outside every position range in this class.
        /// </summary>
        internal const int NOT_USED                         = -1;

        /// <summary>
        /// The first elevator layout covers reader ID through poll delay (0 to 4), and the second
        /// covers group ID through relay (0 to 3).
        /// </summary>
        internal const int ELEV_RDR_ID_POS         = 0;
                                                      
        internal const int ELEV_TIMEOUT_POS        = 1;
                                                      
        internal const int ELEV_TYPE_POS           = 2;
                                                      
        internal const int ELEV_OFF_STSTE_POS      = 3;
                                                      
        internal const int ELEV_POLL_DELAY_POS     = 4;
                                                      
        internal const int ELEV_GROUP_ID_POS       = 0;
                                                      
        internal const int ELEV_IID_POS            = 1;
                                                      
        internal const int ELEV_IF_POS             = 2;
                                                      
        internal const int ELEV_RELAY_POS          = 3;

        internal const string NOT_ELEV_READER      = "0";

        internal const string ELEV_READER          = "1";

        internal const string RDR_DEF_VALUE        = "0";
        
        /// <summary>
        /// The default access mode "2" equals CARD_ACCESS_PIN_IGNORED_AM.
        /// </summary>
        internal const string RDR_DEF_ACCESS_MODE  = "2";
        
        internal const string RDR_DEF_LOOKUP       = "0";
        
        internal const string RDR_DEF_INTRF        = "0";
    }
}
