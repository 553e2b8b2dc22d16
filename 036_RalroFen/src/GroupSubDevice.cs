/*
 * Common base for devices inside a group, such as doors.
 */
namespace RalroFen
{
  using DRAREREX.Misc;

  internal abstract class GroupSubDevice : AceDeviceBase
  {
    internal GroupSubDevice(Msg parms) : base(parms)
    {
    }
  }
}
