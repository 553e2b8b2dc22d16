/*
 * Column names that tie a card's cardPrx and cardNum values to a PersonId.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class KdCardsTable
    {
        internal const string CardPrx = "cardPrx";
        internal const string CardNum = "cardNum";
        internal const string PersonId = "PersonId";
    }
}
