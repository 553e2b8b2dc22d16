/*
 * Immutable holder for the facility code, card code and optional personnel number read from an
 * identification card.
 */
using System.Xml.Serialization;
using System.Windows.Forms;
using QuadeDor;
using QuadeDor.StorageObjects;

namespace PersonExtentions
{
    /// <summary>
    /// Данные, считанные с карты идентификации
    /// </summary>
    public class ReadCardData
    {
        public readonly string Faclility;
        public readonly string CardCode;
        public readonly string TabNum;

        public ReadCardData(string facility, string cardCode, string tabNum = null)
        {
            Faclility = facility;
            CardCode = cardCode;
            TabNum = tabNum;
        }

        /// <summary>
        /// This numeric overload stores the numbers as decimal text, so both constructors fill the
        /// same string fields.
        /// </summary>
        public ReadCardData(uint facility, ulong cardCode, string tabNum = null)
        {
            Faclility = facility.ToString();
            CardCode = cardCode.ToString();
            TabNum = tabNum;
        }
    }
}
