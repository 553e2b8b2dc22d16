/*
 * Names cardPrx, cardNum and PersonId, the same PersonId string used by
 * AxxPerson2AccessLevelTable.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
    internal static class KdCardsTable
    {
        public const string CardPrx = "cardPrx";
        public const string CardNum = "cardNum";
        public const string PersonId = "PersonId";
    }
}
