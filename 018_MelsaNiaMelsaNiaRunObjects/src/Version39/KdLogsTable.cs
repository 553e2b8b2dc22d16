/*
 * Column names of the event log table, grouped as id, time, event code and source, then reader and
 * card data, then device, reader and session ids, zone and input ids, and free data fields.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    internal static class KdLogsTable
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
        /// The column text differs from the constant name, so search by the string value when
        /// tracing queries.
        /// </summary>
        internal const string IAS_ZONE_ID = "strefa_sswin_id";
        internal const string IAS_INPUT_ID = "czujka_sswin_id";

        internal const string DANE1 = "dane1";
        internal const string DANE2 = "dane2";

        internal const string WYKONAJ_AKCJE_DLA_GLOBALNEGO_ANTIPASSBACK = "wykonaj_akcje_dla_globalnego_antipassback";

        internal const string OSOBA_ID = "osoba_id";

        internal const string D1 = "d1";
        internal const string D2 = "d2";
    }
}
