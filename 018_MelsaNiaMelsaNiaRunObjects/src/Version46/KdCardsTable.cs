/*
 * Three field names. PersonId keeps its capital P in the value.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal static class KdCardsTable
  {
    internal const string CardPrx = "cardPrx";
    internal const string CardNum = "cardNum";
    internal const string PersonId = "PersonId";
  }
}
