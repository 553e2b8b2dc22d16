/*
 * Holds the log table's field names as string constants. Most constant names are upper-case forms
 * of their lower-case values, and the last two are set apart under their own comment.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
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
        /// The value strefa_sswin_id does not repeat the constant's name, and neither does
        /// czujka_sswin_id on the next line, so search for these values when matching stored field
        /// names.
        /// </summary>
        public const string IAS_ZONE_ID = "strefa_sswin_id";
        public const string IAS_INPUT_ID = "czujka_sswin_id";

        //rozszerzenie 2.0
        public const string DANE1= "dane1";
        public const string WYKONAJ_AKCJE_DLA_GLOBALNEGO_ANTIPASSBACK = "wykonaj_akcje_dla_globalnego_antipassback";
    }
}
