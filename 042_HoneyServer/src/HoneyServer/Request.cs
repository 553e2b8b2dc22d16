/*
 * Lists request kinds, with Null as zero so an unset value means none.
 */
namespace HoneyServer;

public enum Request
{
    Null = 0,
    ControllerState = 1,
}
