/*
 * Maps the log table's lower-case field names to constants, with dane1 and the global antipassback
 * action field grouped under the comment at the end.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version24
{
    /// <summary>
    /// Nazwy pól tabeli z logami.
    /// </summary>
    internal static class KdLogsTable
    {
        public const string ID = "id";
        public const string CZAS = "czas";
        public const string KOD_ZDARZENIA = "kod_zdarzenia";
        public const string SOURCE = "source";
        public const string ADRES_CZYTNIKA = "adres_czytnika";
        public const string PREFIX = "prefix";
        public const string NUMER = "numer";
        public const string CARD_BITS = "card_bits";
        public const string CENTRALKA_ID = "centralka_id";
        public const string CZYTNIK_ID = "czytnik_id";
        public const string SESS_ID = "sess_id";
        /// <summary>
        /// strefa_sswin_id, and czujka_sswin_id below it, do not echo their constant names, so
        /// stored field names must be compared with these values.
        /// </summary>
        public const string IAS_ZONE_ID = "strefa_sswin_id";
        public const string IAS_INPUT_ID = "czujka_sswin_id";

        //rozszerzenie 2.0
        public const string DANE1= "dane1";
        public const string WYKONAJ_AKCJE_DLA_GLOBALNEGO_ANTIPASSBACK = "wykonaj_akcje_dla_globalnego_antipassback";
    }
}
