/*
 * Holds fifteen internal string constants. Being const, each text is compiled into every place
 * that reads it, so editing a value changes the name all callers use.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31
{
	static class KdLogsTable
	{
		internal const string ID = "id";
		internal const string CZAS = "czas";
		internal const string KOD_ZDARZENIA = "kod_zdarzenia";
		internal const string SOURCE = "source";
		internal const string ADRES_CZYTNIKA = "adres_czytnika";
		internal const string PREFIX = "prefix";
		internal const string NUMER = "numer";
		internal const string CARD_BITS = "card_bits";
		internal const string CENTRALKA_ID = "centralka_id";
		internal const string CZYTNIK_ID = "czytnik_id";
		internal const string SESS_ID = "sess_id";
		/// <summary>
		/// The identifier and text differ here, and callers receive "strefa_sswin_id"; IAS_INPUT_ID
		/// likewise maps to differently worded text.
		/// </summary>
		internal const string IAS_ZONE_ID = "strefa_sswin_id";
		internal const string IAS_INPUT_ID = "czujka_sswin_id";
		internal const string DANE1 = "dane1";
		internal const string WYKONAJ_AKCJE_DLA_GLOBALNEGO_ANTIPASSBACK = "wykonaj_akcje_dla_globalnego_antipassback";


	}
}
