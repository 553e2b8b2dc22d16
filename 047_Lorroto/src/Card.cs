using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorroto
{
    /// <summary>
    /// A card object representation to put into HID controller
    /// User ID field initialized inital Intellect person ID (ат leat for now XD)
    /// </summary>
    class Card
    {
        /// <summary>
        /// Must parse as an integer, otherwise ToString returns an empty string.
        /// </summary>
        internal string UniqueID;
        //CardSetID
        internal int CardSetID;
        internal string CardNumber;
        internal int PinCode;
        internal int[] AccessGroups;
        internal string StartDate;
        internal string StartTime;
        internal string EndDate;
        internal string EndTime;
        internal string PassbackExempt;
        internal int ExtendedAccess;
        //Enable PIN Command
        internal int PinCommandEnabled;
        internal string EscortID;
        //In Schedule Toggle Elevator Group
        internal int InScheduleElevatorGroup;
        //Out Toggle Schedule Elevator Group
        internal int OutScheduleElevatorGroup;
        internal int PinExempt;

        // TAG depends on what data we provided inside
        internal string LineTag;

        /// <summary>
        /// Unknown tags and an empty tag both return 1.
        /// </summary>
        internal int GetAccessType()
        {
            switch (LineTag)
            {
                case TAGs.CARD_ONLY:
                    return 1;
                case "no":
                    return 2;
                case "np":
                    return 1;
                case TAGs.PIN_ONLY:
                    return 3; //pin only
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Ctor for the greater-good
        /// App logic
        /// </summary>
        /// <param name="personID">Indicating person from Intellect to which this card belongs (User ID in V300)</param>
        /// <param name="AccessLevels">String of intellect access levels given in the DB</param>
        internal Card(string personIdString, IEnumerable<AccessLevel> accessLevelsList, string accessLevelString, 
            string beginDateString, string expireDateString,
            string facilityString, string cardNumberString, string pinString, bool hasAPB)
            :this()
        {
            HidController.Log.DebugFormat("personIdString {0}, accessLevelString {1}, beginDateString {2}, expireDateString {3}, \r\n            facilityString {4}, cardNumberString {5}, pinString {6}, hasAPB {7}",
                    personIdString, accessLevelString, beginDateString, expireDateString, facilityString, cardNumberString, pinString, hasAPB);

            #region Access levels
            // Making list of HID access groups
            var accessLevels = accessLevelString.Split(',').Take(8); // Taking only 8 access levels
            // The matches follow the order of accessLevelsList, not the order in the string.
            var accessLevelsForCard = accessLevelsList.Where(p => accessLevels.Contains(p.IntellectID)).ToArray();
            AccessGroups = new int[8];
            // Taking all access levels, not zeros
            // Ensure there are not identical IDs
            for (int i = 0, j = 0; i < accessLevelsForCard.Count() && j < 8; i++)
            {
                // The search checks all 8 slots, including zero slots that are still unfilled; an
                // HID ID of 0 is therefore treated as already present and skipped. Unused slots
                // stay 0.
                if (!AccessGroups.Contains(accessLevelsForCard[i].HidID))
                {
                    AccessGroups[j] = accessLevelsForCard[i].HidID;
                    j++;
                }
            }
            #endregion
            HidController.Log.DebugFormat("access groups count {0}, values {1}", AccessGroups.Count(), string.Join("; ", AccessGroups));

            #region Date/Time
            DateTime beginDate, expireDate;

            if (Utils.TryParseDate(beginDateString, out beginDate))
            {
                StartTime = beginDate.ToString("HH:mm:ss");
                // The quoted slashes keep "/" as the separator whatever the current culture.
                StartDate = beginDate.ToString("yyyy'/'MM'/'dd");
            }
            else
            {
                HidController.Log.InfoFormat("failed to parse begin date {0} (culture {1}), taking 0", beginDateString, System.Globalization.CultureInfo.CurrentCulture);
                // A date that cannot be parsed becomes "0" for both the date and the time.
                StartDate = "0";
                StartTime = "0";
            }

            if (Utils.TryParseDate(expireDateString, out expireDate))
            {
                EndDate = expireDate.ToString("yyyy'/'MM'/'dd");
                EndTime = expireDate.ToString("HH:mm:ss");
            }
            else
            {
                HidController.Log.InfoFormat("failed to parse end date {0} (culture {1}), taking 0", expireDateString, System.Globalization.CultureInfo.CurrentCulture);
                EndDate = "0";
                EndTime = "0";
            }
            #endregion

            #region Card data
            UniqueID = personIdString;
            var cards = facilityString.Trim().Split(' ');
            var clientCode = cardNumberString.Trim().Split(' ');
            CardNumber = "0";
            // The card number is taken only when the facility list and the number list have the
            // same count, and then only the first number is used.
            if ((cards.Length == clientCode.Length) && (clientCode.Length > 0))
                CardNumber = clientCode[0];
            // A PIN that cannot be parsed leaves PinCode at 0, which means no PIN.
            int.TryParse(pinString, out PinCode);
            #endregion

            // With APB the exempt flag is "0"; without it the flag is "1".
            PassbackExempt = hasAPB ? "0" : "1";

            // A card number takes precedence, so a card with both a number and a PIN is tagged
            // card-only.
            LineTag = !string.IsNullOrEmpty(CardNumber) && CardNumber != "0" ? TAGs.CARD_ONLY : PinCode != 0 ? TAGs.PIN_ONLY : string.Empty;

            HidController.Log.DebugFormat("< done parsing card id {0} cardnum {1} pin {2} lineTag {3}",
                UniqueID, CardNumber, PinCode, LineTag);
        }

        internal Card()
        {
            EscortID = "0";
            CardSetID = 0;
        }

        /// <summary>
        /// ToString override. 
        /// </summary>
        /// <returns>String that could be passed to the HID controllers via !BUFFER command</returns>
        public override string ToString()
        {
            int id = 0;
            if (!int.TryParse(UniqueID, out id))
            {
                //return empty string as we are unable to put this personID to HID (it is not integer)
                return string.Empty;
            }
            else
            {
                string sRes = string.Empty;

                if (!string.IsNullOrEmpty(LineTag)) //there is some data
                {
                    // Always 8 group IDs, with unused slots written as 0.
                    string sAG = string.Join(" ", AccessGroups.Select(p => p.ToString()).ToArray());
                    string cardNo = CardNumber;
                    switch (LineTag)
                    {
                        case TAGs.CARD_ONLY:
                            if (!string.IsNullOrEmpty(cardNo))
                            {
                                sRes = string.Join(" ", new string[] { LineTag,
                                   CardSetID.ToString(), // Card set ID
                                   cardNo, // Facility Code and Card Number
                                   PinCode.ToString(), // PIN
                                   UniqueID,
                                   sAG, // Acccess level (multiple - in HID order format)
                                   PassbackExempt, // Account Code used for APB
                                   ExtendedAccess.ToString(), // Extended Access Time used
                                   PinCommandEnabled.ToString(), 
                                   !string.IsNullOrEmpty(EscortID) ? EscortID : "0",
                                   StartDate, // Start Date
                                   StartTime, // Start Time
                                   EndDate, // End Date
                                   EndTime, // End Time
                                   InScheduleElevatorGroup.ToString(), // In Schedule 
                                   OutScheduleElevatorGroup.ToString(), // Out Schedule 
                                   PinExempt.ToString()});
                            }
                            else
                            {
                                sRes = string.Empty;
                            }
                            break;
                        case TAGs.PIN_ONLY:
                            if (PinCode != 0)
                            {
                                sRes = string.Join(" ", new string[] { LineTag,
                                    PinCode.ToString(), // PIN
                                    UniqueID,
                                    sAG, // Acccess level (multiple - in HID order format)
                                    PassbackExempt, // Account Code used for APB
                                    ExtendedAccess.ToString(), // Extended Access Time used
                                    PinCommandEnabled.ToString(), 
                                    !string.IsNullOrEmpty(EscortID) ? EscortID : "0",
                                    StartDate, // Start Date
                                    StartTime, // Start Time
                                    EndDate, // End Date
                                    EndTime, // End Time
                                    InScheduleElevatorGroup.ToString(), // In Schedule 
                                    OutScheduleElevatorGroup.ToString()// Out Schedule
                                });
                            }
                            else
                            {
                                //no pin - no card - nothing?
                                sRes = string.Empty;
                            }
                            break;
                        case "no":
                            //n 0 100 0 1 0 0 0 
                            string part1 = !string.IsNullOrEmpty(cardNo) ? string.Join(" ", new string[] { 
                                   TAGs.CARD_ONLY, // tag n
                                   CardSetID.ToString(), // Card set ID
                                   cardNo, // Card Number
                                   "0", // PIN
                                   UniqueID,
                                   sAG, // Acccess level (multiple - in HID order format)
                                   PassbackExempt, // Account Code used for APB
                                   ExtendedAccess.ToString(), // Extended Access Time used
                                   PinCommandEnabled.ToString(), 
                                   !string.IsNullOrEmpty(EscortID) ? EscortID : "0",
                                   StartDate, // Start Date
                                   StartTime, // Start Time
                                   EndDate, // End Date
                                   EndTime, // End Time
                                   InScheduleElevatorGroup.ToString(), // In Schedule 
                                   OutScheduleElevatorGroup.ToString(), // Out Schedule 
                                   PinExempt.ToString()}) : string.Empty;
                            string part2 = PinCode != 0 ? string.Join(" ", new string[] { "o", 
                                PinCode.ToString(), // PIN
                                UniqueID
                            }) : string.Empty;
                            // The card line and the PIN line are joined with a newline even if one
                            // of them is empty.
                            sRes = part1 + '\n' + part2;
                            break;
                        case "np":
                            //np 0 debug 31 13 2 0 0 2 2
                            if (!string.IsNullOrEmpty(cardNo))
                            {
                                sRes = string.Join(" ", new string[] { 
                                   TAGs.CARD_ONLY, // tag n
                                   CardSetID.ToString(), // Card set ID
                                   cardNo, // Card Number
                                   "0", // PIN
                                   UniqueID,
                                   sAG, // Acccess level (multiple - in HID order format)
                                   PassbackExempt, // Account Code used for APB
                                   ExtendedAccess.ToString(), // Extended Access Time used
                                   PinCommandEnabled.ToString(), 
                                   !string.IsNullOrEmpty(EscortID) ? EscortID : "0",
                                   StartDate, // Start Date
                                   StartTime, // Start Time
                                   EndDate, // End Date
                                   EndTime, // End Time
                                   InScheduleElevatorGroup.ToString(), // In Schedule 
                                   OutScheduleElevatorGroup.ToString(), // Out Schedule 
                                   PinExempt.ToString()});
                            }
                            else
                            {
                                sRes = string.Empty;
                            }
                            break;
                    }
                }

                return sRes;
            }
        }
    }
}
