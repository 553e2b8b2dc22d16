/*
 * Names the network setting keys and the two-field layout of a network line: tag at index 0, value
 * at index 1.
 */
namespace Lorroto.VertXUtils
{
    class NetworkConsts
    {
        internal const string BOOTPROTO =         "BOOTPROTO";
        
        internal const string DHCP_CLIENT =       "DHCP_CLIENT";
        
        internal const string MEDIA =             "MEDIA";
        
        internal const string IP_ALIAS_ADDRESS =  "IP_ALIAS_ADDRESS";
        
        internal const string IP =                "IP";
        
        internal const string NETMASK =           "NETMASK";
        
        internal const string BROADCAST =         "BROADCAST";
        
        internal const string GATEWAY =           "GATEWAY";
        
        internal const int NETWORK_ITEM_LEN = 2;
        
        internal const int NETWORK_TAG_POS = 0;
        
        internal const int NETWORK_DATA_POS = 1;
    }    
}
