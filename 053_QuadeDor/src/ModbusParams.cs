/*
 * Parameter keys read from node settings and messages. RegisterBase reads ENABLE_UP and SKIP_VC by
 * comparing their text with "1", but reads SKIP_AP and SKIP_CE through GetParamAsBool, so the two
 * kinds of flag are not parsed the same way. REGISTER_ADDRESS, RULE_ID and OPTIONS configure each
 * register.
 */
namespace QuadeDor
{
    internal class ModbusParams
    {
        internal const string INITIAL_STATE = "initial_state";
        internal const string COM_PORT = "com_port";
        internal const string IP_ADDR = "ip_addr";
        internal const string PORT = "port";
        internal const string PROTOCOL = "protocol";
        internal const string ADDRESS = "address";
        internal const string RULE_ID = "rule_id";
        internal const string PARITY = "parity";
        internal const string BAUDRATE = "baudrate";
        internal const string STOP_BITS = "stop_bits";
        internal const string DATA_BITS = "data_bits";
        internal const string PERIOD = "period";
        internal const string TIMEOUT = "timeout";
        internal const string FILE_NAME = "file_name";
        internal const string ENABLE_UP = "enable_up";
        internal const string REGISTER_ADDRESS = "register_address";
        internal const string DIRECTION = "direction";

        /// <summary>
        /// Value keys and skip flags. In RegisterBase, SKIP_AP suppresses analog params, SKIP_VC
        /// suppresses VALUE_CHANGED and SKIP_CE suppresses custom rule events.
        /// </summary>
        internal const string VALUE_STR = "value_str";
        internal const string VALUE_FORMAT = "val_format";
        internal const string VALUE_DEC = "val_dec";
        internal const string VALUE = "value";
        internal const string VALUE_HEX = "val_hex";
        internal const string VALUE_BIN = "val_bin";
        internal const string SKIP_AP = "skip_ap";
        internal const string SKIP_VC = "skip_vc";
        internal const string SKIP_CE = "skip_ce";
        internal const string OPTIONS = "options";
        internal const string REG_VALUE = "reg_value";
        
        /// <summary>
        /// Column keys of rule table rows. They are read per row index through Utils.GetFmtInt,
        /// GetFmtStr and GetFmtColor, together with a ModbusObjects table name.
        /// </summary>
        internal const string RULE_NUM = "num";
        internal const string RULE_MIN = "min";
        internal const string RULE_MAX = "max";
        internal const string RULE_MODE = "use_mode";
        internal const string RULE_VAL = "val";
        internal const string RULE_TXT = "txt";
        internal const string RULE_SCL_MIN = "scl_min";
        internal const string RULE_SCL_MAX = "scl_max";
        internal const string RULE_CLR = "clr";
        internal const string RULE_FORMAT = "format";
        internal const string RULE_MASK = "mask";

        internal const string ENCODED = "encoded";
    }
}
