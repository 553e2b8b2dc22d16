/*
 * Immutable card read result holding facility, card code and an optional tab number, all as
 * strings.
 */
namespace AM.Extension.Model
{
    public class ReadCardData
    {
        public readonly string Facility;
        public readonly string CardCode;
        public readonly string TabNum;

        public ReadCardData(string facility, string cardCode, string tabNum = null)
        {
            Facility = facility;
            CardCode = cardCode;
            TabNum = tabNum;
        }

        /// <summary>
        /// Numbers are stored as decimal text, e.g. 12 and 345678 become "12" and "345678",
        /// matching the string overload.
        /// </summary>
        public ReadCardData(uint facility, ulong cardCode, string tabNum = null)
        {
            Facility = facility.ToString();
            CardCode = cardCode.ToString();
            TabNum = tabNum;
        }
    }
}
