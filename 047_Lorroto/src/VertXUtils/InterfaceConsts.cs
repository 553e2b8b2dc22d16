/*
 * Identifies the interface models by one-letter codes and gives the field positions and file names
 * for each interface.
 */
namespace Lorroto.VertXUtils
{
    class InterfaceConsts
    {
        /// <summary>
        /// The letters "a", "i" and "o" are the first characters of the matching EEPROM data file
        /// strings below, with a space before the file path.
        /// </summary>
        internal const string VERTX_V100               = "a";
        internal const string VERTX_V200               = "i";
        internal const string VERTX_V300               = "o";
        internal const int VERTX_INTERFACE_STATUS_BIT_COUNT = 48;
        
        internal const int VERTX_CONTROLLER_ADDRESS = 32;
        
        /// <summary>
        /// At most 32 interfaces, the same value as VERTX_CONTROLLER_ADDRESS.
        /// </summary>
        internal const int INTERFACE_MAX_NUMBER = 32;
        
        internal const string INTERFACE_FOUND = "1";
        
        /// <summary>
        /// An interface record has INTERFACE_DATA_LEN (4) fields: address at 0, found flag at 1
        /// (compared with "1"), ID at 2, type letter at 3.
        /// </summary>
        internal const int INTERFACE_ADDRESS_DATE_POS = 0;
        
        internal const int INTERFACE_TYPE_DATA_POS = 3;
        
        internal const int INTERFACE_IS_FOUND_DATA_POS = 1;
        
        internal const int INTERFACE_ID_DATA_POS = 2;
        
        internal const string A_EEPROM_DATA_FILENAME   = @"a /mnt/flash/InterfaceConfig/V100EE_r100.hex";
        
        internal const string I_EEPROM_DATA_FILENAME = @"i /mnt/flash/InterfaceConfig/V200EE_r100.hex";
        
        internal const string O_EEPROM_DATA_FILENAME = @"o /mnt/flash/InterfaceConfig/V300EE_r100.hex";
        
        /// <summary>
        /// The panel format takes two values and always ends with 38400.
        /// </summary>
        internal const string INTERFACE_PANEL_FORMAT   = "{0} {1} 38400";
        
        internal const int V2000_V100_INTRF_ADDRESS = 0;
        
        internal const int INTERFACE_DATA_LEN = 4;
    }
}
