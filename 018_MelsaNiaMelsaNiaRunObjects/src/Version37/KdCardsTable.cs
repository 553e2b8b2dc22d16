/*
 * Holds the column keys for card rows: cardPrx and cardNum, plus the PersonId they are linked to.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    //kd_card
    static class KdCardsTable
    {
        internal const string CardPrx = "cardPrx";
        internal const string CardNum = "cardNum";
        internal const string PersonId = "PersonId";
    }
}
