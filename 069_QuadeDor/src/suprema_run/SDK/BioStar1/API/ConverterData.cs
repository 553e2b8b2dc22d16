using System;
using System.Linq;
using QuadeDor.suprema_run.SDK.Base.Data;

namespace QuadeDor.suprema_run.SDK.BioStar1.API
{
    /// <summary>
    /// Turns the driver's users into the SDK's user headers, and the SDK's log records into the
    /// driver's LogRecordData.
    /// </summary>
    internal static class ConverterData
    {
        internal static LogRecordData ToLogRecordData(BSLogRecord record)
        {
            return new LogRecordData
            {
                Event = (BEEvent)record.Event,
                SubEvent = (BESubEvent)record.SubEvent,
                Time = record.EventTime,
                UserId = record.UserID,
                DeviceId = record.ReaderID
            };
        }

        internal static LogRecordData ToLogRecordData(BSLogRecordEx record)
        {
            return new LogRecordData
            {
                Event = (BEEvent)record.Event,
                SubEvent = (BESubEvent)record.SubEvent,
                Time = record.EventTime,
                UserId = record.UserID,
                DeviceId = record.DeviceID
            };
        }

        /// <summary>
        /// BioEntry Plus / XPass header and the user's templates one after another; bit n of
        /// DuressMask marks finger n as a duress finger.
        /// </summary>
        internal static Tuple<BEUserHdr, byte[]> ToBEUserHdr(UserData user)
        {
            var header = new BEUserHdr
            {
                UserID = user.Id,
                StartTime = Tools.DateTimeToInt(user.StartTime),
                ExpiryTime = Tools.DateTimeToInt(user.ExpiryTime),
                Password = user.Password,
                CardID = user.CardId,
                CustomID = user.CardCustomID,
                CardFlag = (int)user.CardFlag,
                AccessGroupMask = user.AccessGroupMask,
                AdminLevel = (int)user.AdminLevel,
                SecurityLevel = (int)user.SecurityLevel,
                AuthMode = (int)user.AuthMode,
                Disabled = user.Disabled,
                NumOfFinger = user.Fingers.Count,
                DuressMask = 0
            };
            for (int i = 0; i < user.Fingers.Count && i < 32; ++i)
                if (user.Fingers[i].IsDuress)
                    header.DuressMask |= 1u << i;

            return Tuple.Create(header, user.Fingers.SelectMany(x => x.Data).ToArray());
        }

        internal static BEUserHdr2 ToUserHdr2(UserData user)
        {
            return new BEUserHdr2
            {
                ID = user.Id,
                Name = user.Name,
                StartTime = Tools.DateTimeToInt(user.StartTime),
                ExpiryTime = Tools.DateTimeToInt(user.ExpiryTime),
                Password = user.Password,
                CardID = user.CardId,
                CustomID = user.CardCustomID,
                CardFlag = (int)user.CardFlag,
                AccessGroupMask = user.AccessGroupMask,
                AdminLevel = (int)user.AdminLevel,
                AuthMode = (int)user.AuthMode,
                Disabled = user.Disabled
            };
        }
    }
}
