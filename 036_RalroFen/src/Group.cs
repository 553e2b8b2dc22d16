/*
 * Grouping node for doors and readers; it never sends a state because IsStateful is false.
 */
namespace RalroFen
{
  using DRAREREX.Misc;

  [IntellectObject("RALROFEN_DMS_MAC_AMC_GROUP")]
  internal class Group : AceDeviceBase
  {
    protected override bool IsStateful { get { return false; } }

    internal Group(Msg parms) : base(parms)
    {
    }
  }
}
