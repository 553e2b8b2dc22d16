/*
 * Holds constant string keys for log records, mostly lowercase with underscores, covering time,
 * event code, source, reader address, card data, related ids and data fields.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class KdLogsTable
	{
		public const string ID = "id";
		public const string CZAS = "czas";
		public const string KOD_ZDARZENIA = "kod_zdarzenia";


		/// <summary>
		/// When source=1 this is KE id
		/// </summary>
		public const string SOURCE = "source";
		public const string ADRES_CZYTNIKA = "adres_czytnika";
		public const string PREFIX = "prefix";
		public const string NUMER = "numer";


		public const string CARD_BITS = "card_bits";

		public const string CENTRALKA_ID = "centralka_id";
		public const string CZYTNIK_ID = "czytnik_id";
		public const string SESS_ID = "sess_id";
		/// <summary>
		/// IAS_ZONE_ID and IAS_INPUT_ID are named unlike their key texts, "strefa_sswin_id" and
		/// "czujka_sswin_id", so search by value when tracing them.
		/// </summary>
		public const string IAS_ZONE_ID = "strefa_sswin_id";
		public const string IAS_INPUT_ID = "czujka_sswin_id";

		public const string DANE1 = "dane1";
		public const string DANE2 = "dane2";

		public const string WYKONAJ_AKCJE_DLA_GLOBALNEGO_ANTIPASSBACK = "wykonaj_akcje_dla_globalnego_antipassback";

		public const string OSOBA_ID = "osoba_id";
		public const string D1 = "d1";
		public const string D2 = "d2";
	}
}
