/*
 * Groups internal string constants under one class so other code can use the same key text by
 * name. The class holds no state or behaviour.
 */
namespace dralaria.lib.pcsc.Consts
{
    internal class DParams
    {
        internal const string NAME = "name";
        internal const string NAME_READER = "reader_name";
        internal const string PROTOCOL_TYPE = "protocol_type";
        internal const string PICC = "picc";
        internal const string SAM = "sam";
        internal const string ICC = "icc";
        internal const string OMNY = "omnikey";
        internal const string ONLY_CARD = "only_card";
        internal const string HEX = "hex";
        internal const string FAC_LENGHT = "fac_lenght";
    }
}
