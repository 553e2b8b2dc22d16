/*
 * Groups the constants shared across the program: colour values, parameter keys, device type
 * names, device check states and reaction names. Program's node factory compares message source
 * types against the Devices values.
 */
namespace rennovio.run
{
    /// <summary>
    /// Each value is three colon-separated numbers that match the named colour's red, green and
    /// blue parts, as ORANGE being 255:165:0 shows.
    /// </summary>
    static class Colors
    {
        internal const string RED = "255:0:0";
        internal const string ORANGE = "255:165:0";
        internal const string YELLOW = "255:255:0";
        internal const string GREEN = "0:255:0";
        internal const string DEEP_SKY_BLUE = "0:191:255";
        internal const string BLUE = "0:0:255";
        internal const string GREY = "190:190:190";
        internal const string PURPLE = "160:32:240";
    }

    /// <summary>
    /// Each key is its identifier in lower case; for example, RENNOVIO_CABLE_START is
    /// rennovio_cable_start.
    /// </summary>
    static class Params
    {
        // Server params
        internal const string RENNOVIO_SERVER_NAME = "rennovio_server_name";
        internal const string RENNOVIO_SERVER_IP = "rennovio_server_ip";
        internal const string RENNOVIO_SERVER_LICENCE = "rennovio_server_licence";

        // Common params
        internal const string RENNOVIO_ID = "rennovio_id";
        internal const string RENNOVIO_NAME = "rennovio_name";
        internal const string RENNOVIO_PORT = "rennovio_port";
        internal const string RENNOVIO_CONNECTED = "rennovio_connected";
        internal const string RENNOVIO_LOCATOR = "rennovio_locator";
        internal const string RENNOVIO_IP_ADDRESS = "rennovio_ip_address";
        internal const string RENNOVIO_DESCRIPTION = "rennovio_description";
        internal const string RENNOVIO_HOSTNAME = "rennovio_hostname";
        internal const string RENNOVIO_CONTROLLER_ID = "rennovio_controller_id";

        // Child params
        internal const string RENNOVIO_NUMBER = "rennovio_number";
        internal const string RENNOVIO_ISOLATED = "rennovio_isolated";
        internal const string RENNOVIO_CABLE_START = "rennovio_cable_start";
        internal const string RENNOVIO_CABLE_END = "rennovio_cable_end";
        internal const string RENNOVIO_PERIMETER_START = "rennovio_perimeter_start";
        internal const string RENNOVIO_PERIMETER_END = "rennovio_perimeter_end";
        internal const string POINT_DIST = "point_dist";

        internal const string COLOR = "color";
        internal const string OPERATOR = "operator";
    }

    static class Consts
    {
        internal const int MAX_DEVICE_SIZE = 100;
    }

    /// <summary>
    /// Program.createDelegate accepts only the three subtypes, and a message whose source type is
    /// RENNOVIO makes it throw.
    /// </summary>
    static class Devices
    {
        internal const string RENNOVIO = "RENNOVIO";
        internal const string RENNOVIO_CONTROLLER = "RENNOVIO_CONTROLLER";
        internal const string RENNOVIO_SENSOR = "RENNOVIO_SENSOR";
        internal const string RENNOVIO_ZONE = "RENNOVIO_ZONE";
    }

    /// <summary>
    /// NOT_CHECKED is declared first, so it is the default value of a DeviceState field.
    /// </summary>
    enum DeviceState
    {
        NOT_CHECKED,
        EMPTY,
        COMPLETE,
        FOR_DELETE
    }


    /// <summary>
    /// Each reaction name is an upper-case string equal to its identifier.
    /// </summary>
    static class Reacts
    {
        internal const string SYNC = "SYNC";
        internal const string ACKNOWLEDGE = "ACKNOWLEDGE";
        internal const string INITS_PASSED = "INITS_PASSED";
        internal const string ISOLATE = "ISOLATE";
    }
}
