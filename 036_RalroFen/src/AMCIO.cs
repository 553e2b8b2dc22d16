/*
 * Device node with no behaviour beyond the shared device base.
 */
namespace RalroFen
{
  using DRAREREX.Misc;

  [IntellectObject("RALROFEN_DMS_MAC_AMC_AMCIO")]
  internal class AMCIO : AceDeviceBase
  {
    internal AMCIO(Msg parms) : base(parms)
    {
    }
  }
}
