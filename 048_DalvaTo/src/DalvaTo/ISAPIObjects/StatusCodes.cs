/*
 * Result codes in which DEFAULT is 0 and OK is 1, so DEVICE_BUSY through REBOOT_REQUIRED count on
 * from 2 to 7.
 */
namespace DalvaTo.ISAPIObjects
{
    enum StatusCodes
    {
        DEFAULT = 0,
        OK = 1,
        DEVICE_BUSY,
        DEVICE_ERROR,
        BAD_OPERATION,
        BAD_FORMAT,
        BAD_CONTENT,
        REBOOT_REQUIRED
    }
}
