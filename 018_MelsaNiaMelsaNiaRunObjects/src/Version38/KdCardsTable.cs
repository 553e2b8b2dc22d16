/*
 * Holds three keys; PersonId is capitalized, unlike cardPrx and cardNum.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class KdCardsTable
	{
		public const string CardPrx = "cardPrx";
		public const string CardNum = "cardNum";
		public const string PersonId = "PersonId";
	}
}
