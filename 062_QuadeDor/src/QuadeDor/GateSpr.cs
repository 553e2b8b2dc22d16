/*
 * Builds the ordered lists of TransportReact commands that program one controller: timezone
 * tables, a full upload of every eligible user, and single-user changes. The controller's hardware
 * mode picks the path. In two-door mode every user pack is written identically to both banks.
 * Otherwise users are spread across the two banks in eight-slot packs. Each user becomes an 8-byte
 * record of 6 code bytes, a flags byte and a timezone byte. The timezone byte is a bitmask over
 * the timezone map captured at construction. A full upload is framed by version requests that
 * carry Begin and End data, and it is preceded by two writes to offset 190, one per bank.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using JaldeRen;

namespace QuadeDor
{
    internal class GateSpr
    {
        /// <summary>
        /// Timezone map from initiator.GetTzSync(), taken once in the constructor; user timezone
        /// bitmasks use this snapshot, while the timezone writers below fetch the map again on each
        /// call.
        /// </summary>
        private Dictionary<byte, Timezone> _sync;
        private Controller _initiator;
        /// <summary>
        /// Dispatches on hardware mode, then attaches the written message to the last react so it
        /// travels with the final bank write; an empty list sends the not-configured message
        /// instead.
        /// </summary>
        internal List<TransportReact> GetAllTzWriteReact()
        {
            var resultReacts = _initiator.HardwareConfig.Mode == HardwareConfig.Modes.TwoDoors
                ? getAllTzDoubleWriteReact()
                : this.getAllTzSingleWriteReact();

            if (resultReacts.Count > 0)
            {
                resultReacts.Last().CoreEcho = welvenia_run.Properties.Resources.SprTZWritten;
            }
            else
            {
                _initiator.SendSysMessage(welvenia_run.Properties.Resources.SprTzNotConfigured);
            }

            return resultReacts;
        }

        /// <summary>
        /// Produces the full user upload: begin react, per-bank packs, then bank-limit writes
        /// placed in front and an end react placed last.
        /// </summary>
        internal List<TransportReact> GetAllUsersWriteReact()
        {
            ushort usersTotal;
            var resultReacts = _initiator.HardwareConfig.Mode == HardwareConfig.Modes.TwoDoors
                ? getAllUsersDoubleWriteReacts(out usersTotal)
                : getAllUsersSingleWriteReacts(out usersTotal);

            // usersTotal counts only users that produced valid write data, so the bank limits
            // reflect real records, not slot capacity.
            var banksLimit = _initiator.GetBanksLimit(usersTotal);
            Utils.WriteDiagInfo("Total: " + usersTotal + ". First bank " + banksLimit.Item1 + ", second bank " + banksLimit.Item2, _initiator.CoreId, "banks capacity");
            // Converts a bank's user count into a byte offset past the 192-byte start, 8 bytes per
            // record; e.g. Item1 = 10 gives 10 * 8 + 192 = 272 = 0x0110.
            var firstBankOffset = (ushort)(banksLimit.Item1 * 8 + 192);
            var secondBankOffset = (ushort)(banksLimit.Item2 * 8 + 192);

            // Both Insert(0, …) calls run in sequence, so the final order is second-bank limit,
            // first-bank limit, then the original begin react and packs.
            if (resultReacts.Count > 1)
            {
                resultReacts.Insert(0, new TransportReact(_initiator, Commands.GetFlashWrite(this._initiator.LogicAddress, 190, Bank.First,
                    new List<byte>
                    {
                        (byte)((firstBankOffset >> 8) & 0xFF),
                        (byte)(firstBankOffset & 0xFF)
                    })));
                resultReacts.Insert(0, new TransportReact(_initiator, Commands.GetFlashWrite(this._initiator.LogicAddress, 190, Bank.Second,
                    new List<byte>
                    {
                        (byte)((secondBankOffset >> 8) & 0xFF),
                        (byte)(secondBankOffset & 0xFF)
                    })));
                // Closing version request; its EndUsersFullWrite data carries the banksLimit tuple
                // alongside the finished message.
                resultReacts.Add(new TransportReact(_initiator, Commands.GetVersion(this._initiator.LogicAddress),
                    new TransportReact.SpecialData(TransportReact.SpecialTypes.EndUsersFullWrite, banksLimit),
                    welvenia_run.Properties.Resources.SprUsersWritten));
            }

            if (resultReacts.Count == 0)
            {
                _initiator.SendSysMessage(welvenia_run.Properties.Resources.SprNoUsefullUsers);
            }
            return resultReacts;
        }
        /// <summary>
        /// Base for per-user data attached to dynamic reacts; holds the user id parsed from
        /// User.Id.
        /// </summary>
        internal abstract class UserSpecial
        {
            internal UInt32 IntellectId { get; private set; }
            internal UserSpecial(UInt32 intellectId)
            {
                this.IntellectId = intellectId;
            }
        }
        internal class UserSpecialSingle: UserSpecial
        {
            /// <summary>
            /// Starts as Bank.Unknown with offset 0; both are public setters so the values can be
            /// filled in after construction.
            /// </summary>
            internal Bank BankToWrite { get; set; }
            internal ushort MemOffset { get; set; }
            internal UserSpecialSingle(UInt32 intellectId) : base(intellectId)
            {
                this.MemOffset = 0;
                this.BankToWrite = Bank.Unknown;
            }
        }

        internal class UserSpecialDouble : UserSpecial
        {
            /// <summary>
            /// Nullable flag initialised to false; only the setter can change it later.
            /// </summary>
            internal bool? IsFirstBankWrited { get; set; }
            internal ushort MemOffset { get; set; }
            internal UserSpecialDouble(UInt32 intellectId) : base(intellectId)
            {
                this.MemOffset = 0;
                this.IsFirstBankWrited = false;
            }
        }
        /// <summary>
        /// Rewrites one user with an explicit location, overriding the location derived from
        /// AreaID, and yields a single write at offset 0 with Bank.Unknown. If the user has no
        /// valid record, the list is empty.
        /// </summary>
        internal List<TransportReact> GetUserUpdateApbReacts(JaldeRen.User user, UserLocation newLocation)
        {
            var result = new List<TransportReact>();
            List<byte> userData;
            uint userId;
            if (tryGetUserWriteData(user, out userData, out userId, newLocation))
            {
                var userSpecial = new UserSpecialSingle(userId);
                var specialData = new TransportReact.SpecialData(TransportReact.SpecialTypes.ChangeUserDynamic, userSpecial);
                result.Add(new TransportReact(this._initiator, Commands.GetFlashWrite(_initiator.LogicAddress, 0, Bank.Unknown, userData), specialData, welvenia_run.Properties.Resources.DynamicUserLocationChanging));
            }
            return result;
        }

        /// <summary>
        /// Routes a user change (old to current) to the single- or double-bank variant according to
        /// hardware mode.
        /// </summary>
        internal List<TransportReact> GetUserDynamicReacts(JaldeRen.User old, JaldeRen.User current)
        {
            return _initiator.HardwareConfig.Mode == HardwareConfig.Modes.TwoDoors
                ? getUserDynamicDoubleReacts(old, current)
                : getUserDynamicSingleReacts(old, current);
        }

        internal GateSpr(Controller initiator)
        {
            this._initiator = initiator;
            // The timezone map is read here once; later changes to the controller's map are not
            // seen by tryGetActualTz.
            this._sync = initiator.GetTzSync();
        }

        #region users single

        /// <summary>
        /// Collects valid user records in dictionary order and streams them into consecutive packs,
        /// first filling every slot of the first bank, then the second.
        /// </summary>
        private List<TransportReact> getAllUsersSingleWriteReacts(out ushort usersTotal)
        {
            usersTotal = 0;
            // Two banks of UsersCount slots each, so the cap is twice UsersCount; e.g. UsersCount
            // 1000 allows 2000 users.
            var userLimit = (uint)this._initiator.HardwareConfig.UsersCount << 1;
            List<Tuple<List<byte>, uint, uint>> allUsersData = new List<Tuple<List<byte>, uint, uint>>();
            foreach (var user in SprParser.Get().IntellectUsers.Values)
            {
                List<byte> userWriteData; uint userId;
                if (tryGetUserWriteData(user, out userWriteData, out userId))
                {
                    // Item3 is the user's zero-based position among valid users, kept so pack
                    // results can be tied back to it.
                    allUsersData.Add(new Tuple<List<byte>, uint, uint>(userWriteData, userId, usersTotal));
                    ++usersTotal;
                }
                // The check runs after every user, valid or not, and stops collection once the
                // count passes the cap.
                if (usersTotal > userLimit)
                {
                    _initiator.SendSysMessage(welvenia_run.Properties.Resources.UserMaxLimitReached);
                    break;
                }
            }

            var resultReacts = new List<TransportReact>();
            resultReacts.Add(new TransportReact(_initiator, Commands.GetVersion(_initiator.LogicAddress)));
            // Marks the first react as the start of a full write; later code relies on it being at
            // index 0.
            resultReacts.First().ExData = new TransportReact.SpecialData(TransportReact.SpecialTypes.BeginUsersFullWrite);
            // List<T>.Enumerator is a struct, so it is passed by ref below; a copy would make the
            // second-bank call restart at the same user.
            var validUserIter = allUsersData.GetEnumerator();
            var userIterState = validUserIter.MoveNext();
            // First-bank call consumes users until that bank's slots are full, and the second bank
            // continues from where it stopped.
            addUserReacts(resultReacts, ref validUserIter, ref userIterState, Bank.First);
            addUserReacts(resultReacts, ref validUserIter, ref userIterState, Bank.Second);
            // The total is echoed only when more than the begin react and one other entry exist.
            if (resultReacts.Count > 2)
                resultReacts.First().CoreEcho = welvenia_run.Properties.Resources.UsersWriteBeginTotal + usersTotal;
            return resultReacts;
        }
        /// <summary>
        /// Adds one write per eight slots of the given bank, taking records from the shared
        /// enumerator. Slots with no user left receive the same 8-byte filler used for invalid
        /// users.
        /// </summary>
        private void addUserReacts(List<TransportReact> reacts, ref List<Tuple<List<byte>, uint, uint>>.Enumerator validUserIter, ref bool usersAvaliable, Bank bank)
        {
            // If UsersCount is below 40, this value would truncate to 0, so it is kept at 1 or more
            // for the modulo in the progress calculation below.
            var progressPopup = Math.Max((ushort)1, (ushort)(this._initiator.HardwareConfig.UsersCount / 40.0f));
            // Steps by 8 slots; a final partial pack covers only the remaining slots, e.g.
            // UsersCount 20 gives packs of 8, 8 and 4.
            for (int userIndex = 0; userIndex < this._initiator.HardwareConfig.UsersCount; userIndex += 8)
            {
                var bulkInfo = new List<Tuple<uint, uint>>();
                var packData = new List<byte>();
                for (int i = 0; i < 8 && userIndex + i < this._initiator.HardwareConfig.UsersCount; i++)
                {
                    if (usersAvaliable)
                    {
                        // Each record is exactly 8 bytes, so slot i of the pack sits at i * 8
                        // within packData.
                        packData.AddRange(validUserIter.Current.Item1);
                        bulkInfo.Add(new Tuple<uint, uint>(validUserIter.Current.Item2, validUserIter.Current.Item3));
                        usersAvaliable = validUserIter.MoveNext();
                    }
                    else
                        packData.AddRange(new List<byte> { 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55 });
                }
                // A progress message is attached every progressPopup reacts. With UsersCount 2000,
                // progressPopup is 50: packs per bank are 250, so 501 reacts in all. The value
                // (Count+1)*10/50 reaches 100 at Count+1 = 500.
                var popup = (reacts.Count + 1) % progressPopup == 0 ? String.Format(welvenia_run.Properties.Resources.UserWriteProgressFormat, (reacts.Count + 1) * 10 / progressPopup) : string.Empty;
                // Slot byte offset past 192; e.g. userIndex 8 gives 192 + 64 = 256 = 0x0100.
                var offset = (ushort)(192 + (userIndex << 3));
                Trace.WriteLine(string.Format("gate spr: x UPack. bank: {0}, offset: {1:X4}({2})", bank, offset, offset));
                reacts.Add(new TransportReact(_initiator, Commands.GetFlashWrite(_initiator.LogicAddress, offset, bank, packData),
                    new TransportReact.SpecialData(TransportReact.SpecialTypes.WriteUserPack, bulkInfo), popup));
            }
        }
        /// <summary>
        /// A valid current user is written at offset 0 with Bank.Unknown. If current is no longer
        /// valid but old was, the filler is written instead to remove it. A null current removes
        /// old by its parsed id.
        /// </summary>
        private List<TransportReact> getUserDynamicSingleReacts(JaldeRen.User old, JaldeRen.User current)
        {
            var resultReacts = new List<TransportReact>();
            if (current != null)
            {
                uint userId;
                List<byte> userWriteData;
                var needToWrite = tryGetUserWriteData(current, out userWriteData, out userId);

                uint userOldId;
                List<byte> userOldData; //not used
                // old may be null; tryParseUserId then returns false and logs, so wasUser is
                // false.
                var wasUser = tryGetUserWriteData(old, out userOldData, out userOldId);
                // The id comes from current even on the removal path; it stays 0 if current's Id
                // did not parse.
                var uSpec = new UserSpecialSingle(userId);
                if (!needToWrite && wasUser)
                {
                    var userSpecData = new TransportReact.SpecialData(TransportReact.SpecialTypes.RemoveUserDynamic, uSpec);
                    resultReacts.Add(new TransportReact(this._initiator,
                        Commands.GetFlashWrite(_initiator.LogicAddress, 0, Bank.Unknown, new List<byte> { 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55 }),
                        userSpecData, welvenia_run.Properties.Resources.DynamicUserRemoving));
                }
                else if (needToWrite)
                {
                    var userSpecData = new TransportReact.SpecialData(TransportReact.SpecialTypes.ChangeUserDynamic, uSpec);
                    resultReacts.Add(new TransportReact(this._initiator, Commands.GetFlashWrite(_initiator.LogicAddress, 0, Bank.Unknown, userWriteData),
                        userSpecData, welvenia_run.Properties.Resources.DynamicUserChanging));
                }
            }
            else
            {
                uint userOldId;
                if (old != null && current == null && tryParseUserId(old, out userOldId))
                {
                    var uSpec = new UserSpecialSingle(userOldId);
                    resultReacts.Add(new TransportReact(this._initiator,
                        Commands.GetFlashWrite(_initiator.LogicAddress, 0, Bank.Unknown, new List<byte> { 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55 }),
                        new TransportReact.SpecialData(TransportReact.SpecialTypes.RemoveUserDynamic, uSpec),
                        welvenia_run.Properties.Resources.DynamicUserRemoving));
                }
            }
            return resultReacts;
        }

        #endregion

        #region users double

        /// <summary>
        /// Same collection as the single-bank path, but the cap is UsersCount because both banks
        /// store the same users.
        /// </summary>
        private List<TransportReact> getAllUsersDoubleWriteReacts(out ushort usersTotal)
        {
            usersTotal = 0;
            var userLimit = this._initiator.HardwareConfig.UsersCount;
            List<Tuple<List<byte>, uint, uint>> allUsersData = new List<Tuple<List<byte>, uint, uint>>();
            foreach (var user in SprParser.Get().IntellectUsers.Values)
            {
                List<byte> userWriteData; uint userId;
                if (tryGetUserWriteData(user, out userWriteData, out userId))
                {
                    allUsersData.Add(new Tuple<List<byte>, uint, uint>(userWriteData, userId, usersTotal));
                    ++usersTotal;
                }
                if (usersTotal > userLimit)
                {
                    _initiator.SendSysMessage(welvenia_run.Properties.Resources.UserMaxLimitReached);
                    break;
                }
            }

            var resultReacts = new List<TransportReact>();
            resultReacts.Add(new TransportReact(_initiator, Commands.GetVersion(_initiator.LogicAddress)));
            resultReacts.First().ExData = new TransportReact.SpecialData(TransportReact.SpecialTypes.BeginUsersFullWrite);

            var validUserIter = allUsersData.GetEnumerator();

            var userIterState = validUserIter.MoveNext();
            // If UsersCount is below 60, this value would truncate to 0, so it is kept at 1 or more
            // for the modulo in the progress calculation below.
            var progressPopup = Math.Max((ushort)1, (ushort)(userLimit / 60.0f));
            // Twelve slots per pack, and each pack is emitted twice at the same offset, once per
            // bank.
            for (ushort userIndex = 0; userIndex < userLimit; userIndex += 12)
            {
                var bulkInfo = new List<Tuple<uint, uint>>();
                var packData = new List<byte>();
                for (int i = 0; i < 12 && userIndex + i < userLimit; i++)
                {
                    if (userIterState)
                    {
                        packData.AddRange(validUserIter.Current.Item1);
                        bulkInfo.Add(new Tuple<uint, uint>(validUserIter.Current.Item2, validUserIter.Current.Item3));
                        userIterState = validUserIter.MoveNext();
                    }
                    else
                        packData.AddRange(new List<byte> { 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55 });
                }
                // Two reacts are added per pack, so Count+2 advances by 2 and a remainder below 2
                // catches either parity. E.g. with UsersCount 600 the interval is 10, so Count+2 =
                // 11 qualifies and shows 11*10/10 = 11.
                var popup = (resultReacts.Count + 2) % progressPopup < 2 ? String.Format(welvenia_run.Properties.Resources.UserWriteProgressFormat, (resultReacts.Count + 2) * 10 / progressPopup) : string.Empty;
                // Offset comes from Utils.UserOffsetToGateId rather than the 192 + index*8 form
                // used in single mode.
                resultReacts.Add(new TransportReact(_initiator, Commands.GetFlashWrite(_initiator.LogicAddress, Utils.UserOffsetToGateId(userIndex), Bank.First,
                    packData)));
                // Only the second-bank write carries the WriteUserPack data and the progress text,
                // so each pack's users are reported once.
                resultReacts.Add(new TransportReact(_initiator, Commands.GetFlashWrite(_initiator.LogicAddress, Utils.UserOffsetToGateId(userIndex), Bank.Second,
                    packData),
                    new TransportReact.SpecialData(TransportReact.SpecialTypes.WriteUserPack,
                    bulkInfo), popup));
            }

            if (resultReacts.Count > 2)
                resultReacts.First().CoreEcho = welvenia_run.Properties.Resources.UsersWriteBeginTotal + usersTotal;

            return resultReacts;
        }
        /// <summary>
        /// Mirrors the single variant but writes both banks, and only the second-bank react carries
        /// the message. Removal here needs old only to be non-null, not to have been a valid user.
        /// </summary>
        private List<TransportReact> getUserDynamicDoubleReacts(JaldeRen.User old, JaldeRen.User current)
        {
            var resultReacts = new List<TransportReact>();

            if (current != null)
            {
                uint userId;
                List<byte> userWriteData;
                var needToWrite = tryGetUserWriteData(current, out userWriteData, out userId);

                var userSpec = new UserSpecialDouble(userId);

                if (!needToWrite && old != null)
                {
                    var userSpecData = new TransportReact.SpecialData(TransportReact.SpecialTypes.RemoveUserDynamic, userSpec);
                    resultReacts.Add(new TransportReact(this._initiator,
                        Commands.GetFlashWrite(_initiator.LogicAddress, 0, Bank.First, new List<byte> { 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55 }),
                        userSpecData));
                    resultReacts.Add(new TransportReact(this._initiator,
                        Commands.GetFlashWrite(_initiator.LogicAddress, 0, Bank.Second, new List<byte> { 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55 }),
                        userSpecData, welvenia_run.Properties.Resources.DynamicUserRemoving));
                }
                else if (needToWrite)
                {
                    var userSpecData = new TransportReact.SpecialData(TransportReact.SpecialTypes.ChangeUserDynamic, userSpec);
                    resultReacts.Add(new TransportReact(this._initiator,
                        Commands.GetFlashWrite(_initiator.LogicAddress, 0, Bank.First, userWriteData),
                        userSpecData));
                    resultReacts.Add(new TransportReact(this._initiator,
                        Commands.GetFlashWrite(_initiator.LogicAddress, 0, Bank.Second, userWriteData),
                        userSpecData, welvenia_run.Properties.Resources.DynamicUserChanging));
                }
            }
            else
            {
                uint userOldId;
                if (old != null && current == null && tryParseUserId(old, out userOldId))
                {
                    var userSpec = new UserSpecialDouble(userOldId);
                    var userSpecData = new TransportReact.SpecialData(TransportReact.SpecialTypes.RemoveUserDynamic, userSpec);
                    resultReacts.Add(new TransportReact(this._initiator,
                        Commands.GetFlashWrite(_initiator.LogicAddress, 0, Bank.First, new List<byte> { 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55 }),
                        userSpecData));
                    resultReacts.Add(new TransportReact(this._initiator,
                        Commands.GetFlashWrite(_initiator.LogicAddress, 0, Bank.Second, new List<byte> { 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55 }),
                        userSpecData, welvenia_run.Properties.Resources.DynamicUserRemoving));
                }
            }
            return resultReacts;
        }

        #endregion

        #region users helpers

        #region get data

        /// <summary>
        /// Returns the first card usable for the configured key type; code holds up to 48 bits.
        /// </summary>
        private bool tryGetValidCard(User user, out long code)
        {
            code = 0;
            ushort sCode, sFacil;
            foreach (var card in user.Cards)
            {
                // In Wiegand26 mode the first card whose Code and Facility both parse as ushort
                // wins, whatever the PIN outcome.
                if (this._initiator.HardwareConfig.KeyType == HardwareConfig.KeyTypes.Wiegand26)
                {
                    if (!ushort.TryParse(card.Code, out sCode) || !ushort.TryParse(card.Facility, out sFacil))
                        continue;

                    // Code in the low 16 bits, facility in the next 16; e.g. Code 1234 (0x04D2),
                    // Facility 5 gives 0x000504D2.
                    code = sCode | (sFacil << 16);

                    //pin must contain only 0-9 symbols
                    if (!String.IsNullOrEmpty(user.PinCode))
                    {
                        // A PIN of the wrong length or format is only logged, and the card is
                        // still returned without a PIN.
                        if (user.PinCode.Length != 6)
                        { Utils.WriteDiagInfo("User id (" + user.Id + ") pin code is incorrect (must be 6 numeric symbols)", _initiator.CoreId, "debug"); }
                        else
                        {
                            uint mPin = 0;
                            if (!uint.TryParse(user.PinCode, out mPin))
                            { Utils.WriteDiagInfo("User id (" + user.Id + ") pin code is incorrect (wrong format)", _initiator.CoreId, "debug"); }
                            else
                            {
                                long mPinCode = 0;
                                // Each digit's low nibble becomes one hex digit, so "123456" packs
                                // to 0x123456, then shifts into bits 24–47.
                                for (int i = 0; i < 6; ++i) { mPinCode |= ((long)(user.PinCode[i] & 0x0F) << (4 * (5 - i))); }
                                code = code | (mPinCode << 24);
                            }
                        }
                    }
                    return true;
                }
                // Touch-memory cards must have Facility "0" and a 12-character hex Code, exactly
                // 48 bits.
                if (this._initiator.HardwareConfig.KeyType == HardwareConfig.KeyTypes.TouchMemory
                    && card.Facility == "0" && card.Code.Length == 12)
                {
                    ulong intCard;
                    if (ulong.TryParse(card.Code, System.Globalization.NumberStyles.HexNumber, null, out intCard))
                    {
                        // The mask keeps the low 48 bits, matching the 6 bytes written later.
                        code = (long)(intCard & 0xFFFFFFFFFFFF);
                        return true;
                    }
                }
            }
            Utils.WriteDiagInfo("User id (" + user.Id + ") no useful cards", _initiator.CoreId, "debug");
            return false;
        }
        /// <summary>
        /// Fails with id 0 for a null user, or with TryParse's 0 for a non-numeric Id; both cases
        /// are logged.
        /// </summary>
        private bool tryParseUserId(User user, out uint id)
        {
            if (user == null)
            {
                id = 0;
                Utils.WriteDiagInfo("User is null!!!!", _initiator.CoreId, "debug");
                return false;
            }
            if (!uint.TryParse(user.Id, out id))
            {
                Utils.WriteDiagInfo("User id (" + user.Id + ") incorrect id", _initiator.CoreId, "debug");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks run in order: id, any cards, expiry by date only, blocked, usable card, timezone.
        /// The first failure stops and logs.
        /// </summary>
        private bool tryGetUserIdents(User user, out long code, out byte tz, out uint id)
        {
            code = 0;
            tz = 0;
            if (!tryParseUserId(user, out id)) return false;
            if (user.Cards.Count == 0) { Utils.WriteDiagInfo("User id (" + user.Id + ") no cards avaliable", _initiator.CoreId, "debug"); return false; }
            // Only the date part is compared, so a user expiring today is still accepted.
            if (user.Expired != null && user.Expired.Value.Date < DateTime.Now.Date) { Utils.WriteDiagInfo("User id (" + user.Id + ") expired", _initiator.CoreId, "debug"); return false; }
            if (user.IsBlocked) { Utils.WriteDiagInfo("User id (" + user.Id + ") blocked", _initiator.CoreId, "debug"); return false; }
            if (!tryGetValidCard(user, out code)) return false;
            if (!tryGetActualTz(user, out tz)) return false;
            return true;
        }
        /// <summary>
        /// On success data is 8 bytes: 6 code bytes, flags, timezone mask. On failure it is the
        /// filler pattern, which callers also write into empty slots.
        /// </summary>
        private bool tryGetUserWriteData(User user, out List<byte> data, out uint id, UserLocation location = UserLocation.Unknown)
        {
            long code; byte tz;
            if (!tryGetUserIdents(user, out code, out tz, out id))
            {
                // id may already be set here if parsing succeeded before a later check failed.
                data = new List<byte> { 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55, 0x55 };
                return false;
            }

            data = new List<byte>();
            // BitConverter uses host byte order; touch-memory keeps that order, while Wiegand
            // reverses the 6 bytes. On a little-endian host 0x1234560504D2 is sent as 12 34 56 05
            // 04 D2.
            if (this._initiator.HardwareConfig.KeyType == HardwareConfig.KeyTypes.TouchMemory)
                data.AddRange(BitConverter.GetBytes(code).Take(6));
            else
                data.AddRange(BitConverter.GetBytes(code).Take(6).Reverse());

            //flags
            byte flags = 0;
            if (user.IsApb)
            {
                // A location passed by the caller takes precedence; only Unknown triggers lookup
                // by area.
                if (location == UserLocation.Unknown) location = getUserLocation(user);
                flags |= 0x80;//mode = apb
                if (location == UserLocation.Inside)
                    flags |= 0x01; // direction == inside
            }
            // Guest bit is set for value "1" or "-1".
            if (user.ExtendedParams["welvenia_guest_card"] == "1" || user.ExtendedParams["welvenia_guest_card"] == "-1")
                flags |= 8;
            // Access types are bit patterns in the low bits; "Slave card" (0x06) sets both bits
            // used by the other two types.
            switch (user.ExtendedParams["welvenia_acs_type"])
            {
                case "Master card":
                    flags |= 0x04;
                    break;
                case "Card and pin":
                    flags |= 0x02;
                    break;
                case "Slave card":
                    flags |= 0x06;
                    break;
            }
            data.Add(flags);

            data.Add(tz);

            return true;
        }

        /// <summary>
        /// Inside only when AreaID is non-blank and equals the controller's region_in parameter;
        /// anything else counts as Outside.
        /// </summary>
        private UserLocation getUserLocation(User user)
        {
            if (!String.IsNullOrWhiteSpace(user.AreaID) && user.AreaID == _initiator.DrarerexParams.GetParam("region_in")) return UserLocation.Inside;
            else return UserLocation.Outside;
        }

        #endregion

        #region tz get data

        /// <summary>
        /// 0x80 means unrestricted access, and lower bits select timezone slots. Never-level fails,
        /// and always-level gives 0x80 at once.
        /// </summary>
        private bool tryGetActualTz(JaldeRen.User user, out byte tz)
        {
            tz = 0;
            if (user.IsNeverLevel) { Utils.WriteDiagInfo("User id (" + user.Id + ") never level", this._initiator.CoreId, "debug"); return false; }
            if (user.IsAlwaysLevel) { tz = 0x80; return true; }

            var currentId = this._initiator.CoreId;
            // Keeps only access points for this controller whose timezone is -1 or matches a
            // number in the snapshot map.
            var userAps = SprParser.Get().GetAccessPoints(user, true)
                .Where(ap => ap.Id == currentId && (ap.TimeZone == -1 || _sync.Values.Any(vl => vl != null && vl.Number == ap.TimeZone)))
                .ToList();
            if (userAps.Count == 0) { Utils.WriteDiagInfo("User id (" + user.Id + ") nu useful aps", this._initiator.CoreId, "debug"); return false; }

            // Any unrestricted point overrides the timezone bits.
            if (userAps.Find(x => x.TimeZone == -1) != null) { tz = 0x80; return true; }

            var tempTz = (byte)0;
            // Bit (slot key − 1) per access point; e.g. points matching slots 1 and 3 give 0b101 =
            // 0x05. Slots 1–7 fill bits 0–6, leaving 0x80 clear.
            userAps.ForEach(ap => tempTz |= (byte)(1 << (_sync.First(s => s.Value != null && s.Value.Number == ap.TimeZone).Key - 1)));
            tz = tempTz;
            return true;
        }

        #endregion

        #endregion

        #region tz double

        /// <summary>
        /// Builds 7 eight-byte entries per bank, 56 bytes each, for slots 1–7 from a fresh map.
        /// Interval 0 goes to the first bank and interval 1 to the second. A single interval is
        /// duplicated, and a missing or empty slot is zeroed. The output matches the single-mode
        /// builder.
        /// </summary>
        private List<TransportReact> getAllTzDoubleWriteReact()
        {
            var resultReacts = new List<TransportReact>();
            var sync = _initiator.GetTzSync();
            var firstBankData = new List<byte>();
            var secondBankData = new List<byte>();
            for (byte tzId = 1; tzId <= 7; tzId++)
            {
                // FirstOrDefault on a dictionary yields a default pair with a null Value when the
                // slot key is absent, which the next check treats as empty.
                var tzData = sync.FirstOrDefault(x => x.Key == tzId);
                if (tzData.Value == null || tzData.Value.Intervals.Count == 0)
                {
                    firstBankData.AddRange(new byte[8]);
                    secondBankData.AddRange(new byte[8]);
                }
                else if (tzData.Value.Intervals.Count == 1)
                {
                    var temp = getIntervlaDataBytes(tzData.Value.Intervals[0]);
                    firstBankData.AddRange(temp);
                    secondBankData.AddRange(temp);
                }
                else
                {
                    firstBankData.AddRange(getIntervlaDataBytes(tzData.Value.Intervals[0]));
                    secondBankData.AddRange(getIntervlaDataBytes(tzData.Value.Intervals[1]));
                }
            }
            resultReacts.Add(new TransportReact(_initiator, Commands.WriteTimezones(_initiator.LogicAddress, Bank.First, firstBankData)));
            resultReacts.Add(new TransportReact(_initiator, Commands.WriteTimezones(_initiator.LogicAddress, Bank.Second, secondBankData)));
            return resultReacts;
        }

        #endregion

        #region tz single

        /// <summary>
        /// Same layout as the two-door builder: the first interval goes to the first bank, the
        /// second interval, or the first again, to the second. Intervals past the second are
        /// ignored.
        /// </summary>
        private List<TransportReact> getAllTzSingleWriteReact()
        {
            var resultReacts = new List<TransportReact>();
            var sync = _initiator.GetTzSync();
            var firstBankData = new List<byte>();
            var secondBankData = new List<byte>();
            for (byte tzId = 1; tzId <= 7; tzId++)
            {
                var tzData = sync.FirstOrDefault(x => x.Key == tzId);
                if (tzData.Value == null || tzData.Value.Intervals.Count == 0)
                {
                    secondBankData.AddRange(new byte[8]);
                    firstBankData.AddRange(new byte[8]);
                }
                else
                {
                    var temp = getIntervlaDataBytes(tzData.Value.Intervals[0]);
                    firstBankData.AddRange(temp);
                    if (tzData.Value.Intervals.Count == 1)
                        secondBankData.AddRange(temp);
                    else
                    {
                        temp = getIntervlaDataBytes(tzData.Value.Intervals[1]);
                        secondBankData.AddRange(temp);
                    }
                }
            }
            resultReacts.Add(new TransportReact(_initiator, Commands.WriteTimezones(_initiator.LogicAddress, Bank.First, firstBankData)));
            resultReacts.Add(new TransportReact(_initiator, Commands.WriteTimezones(_initiator.LogicAddress, Bank.Second, secondBankData)));
            return resultReacts;
        }

        #endregion

        #region tz helpers

        /// <summary>
        /// Both ends at midnight counts as no interval and is encoded as all zeros.
        /// </summary>
        private bool isNullInterval(Timezone.Interval interval)
        {
            return interval.BeginTime.TimeOfDay == new TimeSpan(0, 0, 0)
                && interval.EndTime.TimeOfDay == new TimeSpan(0, 0, 0);
        }
        /// <summary>
        /// Entry layout: day byte limited to 7 bits, begin hour and minute, end hour and minute,
        /// each through BSDParser.toBCD, then three zero bytes for an 8-byte entry.
        /// </summary>
        private List<byte> getIntervlaDataBytes(Timezone.Interval interval)
        {
            if (interval == null || isNullInterval(interval))
                return new List<byte> { 0, 0, 0, 0, 0, 0, 0, 0 };

            return new List<byte>
            {
                (byte)(interval.Day & 0x7F),
                BSDParser.toBCD((byte)interval.BeginTime.Hour),
                BSDParser.toBCD((byte)interval.BeginTime.Minute),
                BSDParser.toBCD((byte)interval.EndTime.Hour),
                BSDParser.toBCD((byte)interval.EndTime.Minute), 0, 0, 0
            };
        }

        #endregion
    }
}
