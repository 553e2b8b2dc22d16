namespace MelsaNia.MelsaNiaRun.Objects.Version20
{
    /// <summary>
    /// Pola w bazie danych dotyczące kart.
    /// </summary>
    internal static class KdCardsTable
    {
        /// <summary>
        /// Column names of the cards table; PersonId links a card to a person.
        /// </summary>
        public const string CardPrx = "cardPrx";
        public const string CardNum = "cardNum";
        public const string PersonId = "PersonId";
    }
}
