/*
 * Authorization node that never sends a state because IsStateful is false; its bis and mac ids are
 * read from its parameters, and the tree import matches on them.
 */
namespace RalroFen
{
  using DRAREREX.Misc;

  [IntellectObject("RALROFEN_AUTHORIZATION")]
  internal class Authorization : AceTreeBase
  {
    protected override bool IsStateful { get { return false; } }

    internal string BisId
    {
      get
      {
        return DrarerexParams.GetBisId();
      }
    }

    internal string MacId
    {
      get
      {
        return DrarerexParams.GetMacId();
      }
    }

    internal Authorization(Msg parms) : base(parms)
    {
    }
  }
}
