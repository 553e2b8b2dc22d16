/*
 * Names the fields of a log record as string constants. Most values are the lowercase form of
 * their identifier. The fields themselves are unshown here, so their meaning comes only from how
 * callers use them.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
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
    /// These two identifiers hold the values strefa_sswin_id and czujka_sswin_id, so a search for
    /// the identifier text won't find the stored name.
    /// </summary>
    internal const string IAS_ZONE_ID = "strefa_sswin_id";
    internal const string IAS_INPUT_ID = "czujka_sswin_id";
    internal const string DANE1 = "dane1";
    internal const string DANE2 = "dane2";
    internal const string WYKONAJ_AKCJE_DLA_GLOBALNEGO_ANTIPASSBACK = "wykonaj_akcje_dla_globalnego_antipassback";
    internal const string OSOBA_ID = "osoba_id";
    internal const string D1 = "d1";
    internal const string D2 = "d2";
    internal const string D3 = "d3";
    /// <summary>
    /// FILE_NAME holds camel-case fileName rather than file_name.
    /// </summary>
    internal const string FILE_NAME = "fileName";
  }
}
