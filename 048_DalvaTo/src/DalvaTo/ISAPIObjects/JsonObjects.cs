/*
 * Defines the JSON bodies exchanged with the device's card endpoints: a card search request and
 * its response, a single card record, and a delete-by-card-number request. Newtonsoft serializes
 * these internal properties because each carries [JsonProperty], and the JSON names come from
 * those attributes. A property marked Required.Always must be present when reading, or
 * deserialization throws, and must be non-null when writing. Required.Default properties may be
 * missing or null. The two request classes fill themselves in their constructors.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace DalvaTo.ISAPIObjects
{
	/// <summary>
	/// Response to a card search. Its attribute gives no name, so the wrapper member is written and
	/// read as CardInfoSearch, after the property.
	/// </summary>
	internal class CardInfoSearchResultInternal
    {
        internal class Cardinfosearch
        {
            internal class CardInfo
            {
                [JsonProperty("employeeNo", Required = Required.Always)]
                internal string Employee { get; set; }

                [JsonProperty("cardNo", Required = Required.Always)]
                internal string Card { get; set; }

                [JsonProperty("cardType", Required = Required.Always)]
                internal string CardType { get; set; }

                [JsonProperty("leaderCard", Required = Required.Default)]
                internal string DoorsForLeaderCard { get; set; }

                /// <summary>
                /// An absent lockID leaves LockID at 0.
                /// </summary>
                [JsonProperty("lockID", Required = Required.Default)]
                internal int LockID { get; set; }
            }

            [JsonProperty("searchID", Required = Required.Always)]
            internal string SearchID { get; set; }

            [JsonProperty("responseStatusStrg", Required = Required.Always)]
            internal string Status { get; set; }

            [JsonProperty("numOfMatches", Required = Required.Always)]
            internal int Matches { get; set; }

            [JsonProperty("totalMatches", Required = Required.Always)]
            internal int TotalMatches { get; set; }

            /// <summary>
            /// Result may be absent in a response that still passes the required checks, and then
            /// it stays null, so readers must check it before iterating.
            /// </summary>
            [JsonProperty("CardInfo", Required = Required.Default)]
            internal CardInfo[] Result { get; set; }
        }

        [JsonProperty]
        internal Cardinfosearch CardInfoSearch { get; set; }
    }

    /// <summary>
    /// Request body for a card search, wrapped under CardInfoSearchCond. The body may filter by
    /// employee numbers, card numbers or both.
    /// </summary>
    internal class CardInfoSearchCondInternal
	{
        internal class SearchCondition
		{
            internal class EmployeeList
			{
                [JsonProperty("employeeNo", Required = Required.Always)]
                internal string Employee { get; set; }
            }

            internal class CardList
            {
                [JsonProperty("cardNo", Required = Required.Always)]
                internal string Card { get; set; }
            }

            [JsonProperty("searchID", Required = Required.Always)]
            internal string SearchID { get; set; }

            [JsonProperty("searchResultPosition", Required = Required.Always)]
            internal int Position { get; set; }

            [JsonProperty("maxResults", Required = Required.Always)]
            internal int Limit { get; set; }

            [JsonProperty("EmployeeNoList", Required = Required.Default)]
            internal EmployeeList[] Employees { get; set; }

            [JsonProperty("CardNoList", Required = Required.Default)]
            internal CardList[] Cards { get; set; }
        }

        [JsonProperty("CardInfoSearchCond", Required = Required.Always)]
        internal SearchCondition Condition { get; set; }

        /// <summary>
        /// Builds a first-page query for one employee: offset 0, at most 10 records, and a new GUID
        /// as searchID, so each instance starts its own search. Cards is left null and, under
        /// default serializer settings, is written as a JSON null.
        /// </summary>
        internal CardInfoSearchCondInternal(string employee)
		{
            var condition = new SearchCondition();
            condition.Limit = 10;
            condition.Position = 0;
            condition.SearchID = Guid.NewGuid().ToString();
            condition.Employees = new SearchCondition.EmployeeList[]
            {
                new SearchCondition.EmployeeList()
                {
                    Employee = employee
                }
            };

            Condition = condition;
		}
	}

    /// <summary>
    /// Wraps one card record under CardInfo. Record is mandatory, so a body without it fails to
    /// deserialize.
    /// </summary>
    internal class CardInfoInternal
    {
        internal class Cardinfo
		{
            [JsonProperty("employeeNo", Required = Required.Always)]
            internal string Employee { get; set; }

            [JsonProperty("cardNo", Required = Required.Always)]
            internal string Card { get; set; }

            [JsonProperty("cardType", Required = Required.Always)]
            internal string CardType { get; set; }

            [JsonProperty("leaderCard", Required = Required.Default)]
            internal string DoorsForLeaderCard { get; set; }

            /// <summary>
            /// These nullable flags let a record be built without a checkCardNo or checkEmployeeNo
            /// value. Left null, they are written as JSON null under default settings.
            /// </summary>
            [JsonProperty("checkCardNo", Required = Required.Default)]
            internal bool? CheckCard { get; set; }

            [JsonProperty("checkEmployeeNo", Required = Required.Default)]
            internal bool? CheckEmployee { get; set; }
		}

        [JsonProperty("CardInfo", Required = Required.Always)]
        internal Cardinfo Record { get; set; }
    }

    internal class CardInfoDelCondInternal
    {
        internal class CardInfoDelCond
		{
            internal class Card
			{
                [JsonProperty("cardNo", Required = Required.Always)]
                internal string Code { get; set; }
            }

            [JsonProperty("CardNoList", Required = Required.Always)]
            internal Card[] Cards { get; set; }
		}

        [JsonProperty("CardInfoDelCond", Required = Required.Always)]
        internal CardInfoDelCond Condition { get; set; }

        /// <summary>
        /// Each given card number becomes one cardNo entry, in order. For example, ("A1", "B2")
        /// gives two entries. Calling with no arguments yields an empty CardNoList, and passing a
        /// null array throws from Select.
        /// </summary>
        internal CardInfoDelCondInternal(params string[] cards)
		{
            Condition = new CardInfoDelCond
            {
                Cards = cards.Select((c) => new CardInfoDelCond.Card()
                {
                    Code = c
                }).ToArray()
            };
		}
	}
}
