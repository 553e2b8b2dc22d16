/*
 * Holds three name constants; the first two texts start lowercase, PersonId's does not.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31
{
	static class KdCardsTable
	{
		internal const string CardPrx = "cardPrx";
		internal const string CardNum = "cardNum";
		internal const string PersonId = "PersonId";
	}
}
