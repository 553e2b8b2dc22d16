/*
 * Base for device nodes, exposing the object's id and type, both read from its parameters on each
 * access.
 */
namespace RalroFen
{
  using DRAREREX.Misc;

  internal abstract class AceDeviceBase: AceTreeBase
  {
    internal string Id
    {
      get
      {
        return DrarerexParams.GetBisId();
      }
    }

    internal string Type
    {
      get
      {
        return DrarerexParams.GetBisType();
      }
    }

    protected AceDeviceBase(Msg parms) : base(parms)
    {
    }
  }
}
