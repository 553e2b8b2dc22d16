/*
 * Device node created directly under the root, with only the shared device behaviour.
 */
namespace RalroFen
{
  using DRAREREX.Misc;

  [IntellectObject("RALROFEN_DMS")]
  internal class DMS : AceDeviceBase
  {
    internal DMS(Msg parms) : base(parms)
    {
    }
  }
}
