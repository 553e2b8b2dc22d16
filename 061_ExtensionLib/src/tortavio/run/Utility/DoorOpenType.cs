/*
 * Lists door-opening modes; the inline comments give each member's value, counting from zero.
 */
namespace tortavio.run.Utility
{
    public enum DoorOpenType
    {
        /*00*/DirectOpen,
        /*01*/ProjectAndRoomNo,
        /*02*/DeviceMacLow6,
        /*03*/DeviceMacLow4,
    }
}
