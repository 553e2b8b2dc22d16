/*
 * Keeps an access controller in step with the people list and turns what the device reports into
 * tree messages. Person sync runs as routines on the transport queue. A full sync wipes the device
 * and a local SQLite database, then writes schedules, users, cards, fingerprints and faces in that
 * order. Single-person and photo updates compare stored hashes and card lists with current data
 * and send only the differences. The database rows and _employeeToUserGuid hold each person's
 * device employee number; event handling uses them, together with card lookups, to name the person
 * behind an SDK or ISAPI event. Configuration reads and writes collect results in a helper until
 * the last queued request, which carries an end marker, comes back.
 */
using System.Reflection;
using QuadeDor.veldedor_run.Properties;
using System.Data.SQLite;
using System.Data.Entity;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Media;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Diagnostics;

using JaldeRen;
using DRAREREX.Misc;

using DalvaTo;
using DalvaTo.ISAPIObjects;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuadeDor
{
    /// <summary>
    /// Device kinds derive from this class and supply the object type names and ISAPISupport. Sync,
    /// event translation and configuration collection are shared here.
    /// </summary>
    internal abstract class KBase : HikDevBase
    {
        #region SPR

        /// <summary>
        /// Always true for this family of devices.
        /// </summary>
        protected override bool authPassPossible { get { return true; } }

        /// <summary>
        /// Connection and Entity Framework context for the local SQLite mirror of what has been
        /// written to the device. It holds one row per person with the device employee number, the
        /// stored card list and hashes of parameters, photo and fingerprints. Both stay null until
        /// the link first comes up, and full sync disposes and recreates them.
        /// </summary>
        private SQLiteConnection _syncDBConnection;
        private SyncDBTreminalContext _syncDBContext;
        /// <summary>
        /// Maps device employee numbers to person guids, so events that carry only an employee
        /// number can be tied to a person. It is rebuilt from the database on link and refilled by
        /// full sync. Single-person create and delete keep it in step.
        /// </summary>
        private ConcurrentDictionary<int, Guid> _employeeToUserGuid;
        /// <summary>
        /// Collects configuration objects returned by read requests. Its Mode tells whether a read,
        /// a write or nothing is in progress, and only Free lets a new READ_CFG or WRITE_CFG begin.
        /// </summary>
        private ConfigHelper _cfgHelper;

        /// <summary>
        /// Bounds of the validity period sent to the device. getUserISAPIRecord clamps person dates
        /// into this range and uses it as the default when no dates are set.
        /// </summary>
        private static readonly DateTime ISAPI_MIN_BEGIN = new DateTime(2000, 1, 1, 0, 0, 0);
        private static readonly DateTime ISAPI_MAX_END = new DateTime(2030, 12, 31, 23, 59, 59);

        /// <summary>
        /// Inclusive on both ends, so the bounds themselves count as valid.
        /// </summary>
        private static bool isValidDateTime(DateTime dt)
        {
            return dt <= ISAPI_MAX_END && dt >= ISAPI_MIN_BEGIN;
        }

        /// <summary>
        /// Builds the person record for the device from the person and the credentials: groups,
        /// door rights, validity period, verify mode and display name. Employee is left unset for
        /// the caller to fill. Null credentials throw before anything is read.
        /// </summary>
        private UserInfoRecordInternal.Userinfo getUserISAPIRecord(JaldeRen.User user,
            PersonCredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("Bad user credentials!");
            }
            // Only card-group objects found among this device's children whose core guid is listed
            // in the person's options are sent, as their numbers joined with commas, for example
            // "1,4". No match gives an empty string.
            string groupsString = string.Join(",", FindAllChildren<KBaseCardGrp>(c => true, true)
                .Where(g => credentials.ExOptions.Groups.Contains(g.CoreGuid)).Select(g => g.Number.ToString()));
            var rightplans = new List<Rightplan>();
            // A blocked person gets no door rights at all. DoorPlans index i stands for door i+1,
            // and doors whose plan is Deny are left out. Example: plans {3, Deny, 5} give rights
            // for doors 1 and 3 with templates "3" and "5", and AvaliableDoors "1,3".
            if (!user.IsBlocked)
            {
                for (int i = 0; i < credentials.DoorPlans.Length; ++i)
                {
                    if (credentials.DoorPlans[i] != (ushort)PlanPreset.Deny)
                    {
                        rightplans.Add(new Rightplan {DoorNumber = i + 1, TemplateNumbers = credentials.DoorPlans[i].ToString()});
                    }
                }
            }
            // Validity stays disabled unless a begin or expiry date is set, or the period ends up
            // reversed.
            var userValid = new Valid
            {
                Enable = false,
                TimeType = "local",
                Begin = ISAPI_MIN_BEGIN,
                End = ISAPI_MAX_END
            };
            // Example: a begin of 2035-01-01 is past the upper bound, so Begin becomes 2030-12-31
            // 23:59:59. With no expiry, End keeps that same value, so the period is not treated as
            // reversed.
            if (user.Begin != null)
            {
                userValid.Enable = true;
                // Dates outside the range the device accepts are clamped to that range's edge. A
                // reversed period becomes one long past, so the person gets no access.
                userValid.Begin = isValidDateTime(user.Begin.Value) ? user.Begin.Value
                    : (user.Begin.Value > ISAPI_MAX_END ? ISAPI_MAX_END : ISAPI_MIN_BEGIN);
            }
            // An expiry before 2000-01-01 becomes 2000-01-01, and one after 2030 becomes the upper
            // bound. Example: begin 2024-03-01 with expiry 1999-12-31 gives Begin 2024-03-01 and
            // End 2000-01-01, which the next check turns into an empty period at 2000-01-01.
            if (user.Expired != null)
            {
                userValid.Enable = true;
                userValid.End = isValidDateTime(user.Expired.Value) ? user.Expired.Value
                    : (user.Expired.Value < ISAPI_MIN_BEGIN ? ISAPI_MIN_BEGIN : ISAPI_MAX_END);
            }
            if (userValid.Begin > userValid.End)
            {
                userValid.Enable = true;
                userValid.Begin = ISAPI_MIN_BEGIN;
                userValid.End = ISAPI_MIN_BEGIN;
            }
            // A verify mode that does not parse, or that the device's abilities do not list, falls
            // back to VerifyModeData.Default. Only a listed mode or the default is ever sent.
            VerifyModeData verifyMode;
            if (VerifyModeData.TryParse(credentials.ExOptions.VerifyMode, out verifyMode))
            {
                if (transport.Abilities.VerifyModes.All(m => !m.Equals(verifyMode)))
                {
                    verifyMode = VerifyModeData.Default;
                }
            }
            else
            {
                verifyMode = VerifyModeData.Default;
            }
            // With the IDInName setting the person id is put in front, e.g. "42 Longname". The
            // result is cut to the device's MaxNameLength, so with a limit of 8 it becomes "42
            // Longn".
            string personName = Settings.Default.IDInName ? user.Id + " " + user.Name : user.Name;
            if (personName.Length > transport.Abilities.MaxNameLength)
            {
                personName = personName.Substring(0, transport.Abilities.MaxNameLength);
            }
            // Password becomes an empty string when none is set. Check is sent as false.
            return new UserInfoRecordInternal.Userinfo
            {
                PersonName = personName,
                PersonType = credentials.ExOptions.EmployeeTypeString(),
                ValidPeriod = userValid,
                Groups = groupsString,
                Password = credentials.AuthPassword ?? string.Empty,
                AvaliableDoors = string.Join(",", rightplans.Select(r => r.DoorNumber)),
                Rights = rightplans.ToArray(),
                Check = false,
                Message = credentials.Message,
                VerifyMode = verifyMode.NativeString
            };
        }

        /// <summary>
        /// Outcome of one sync step. Partial means some sub-steps failed. Resurrected means a
        /// modify was refused and the person was posted again, so cards, face and fingerprints must
        /// be resent. Skipped means there was nothing to send or no data to send.
        /// </summary>
        private enum SyncResults
        {
            Full,
            Partial,
            Failed,
            Resurrected,
            Skipped
        };

        /// <summary>
        /// Adds one person to the device. The database row is saved first, and its Employee value,
        /// read after that save, becomes both the device employee number and the key in
        /// _employeeToUserGuid.
        /// </summary>
        private SyncResults createISAPIUser(int sessionUserId, ref SyncDBTerminalUser newUser, ref UserInfoRecordInternal.Userinfo isapiUserBasicData)
        {
            _syncDBContext.Users.Add(newUser);
            _syncDBContext.SaveChanges();
            // The map entry is added before the request, so a failure path below has to take it
            // out again.
            _employeeToUserGuid[newUser.Employee] = newUser.Guid;
            isapiUserBasicData.Employee = newUser.Employee.ToString();
            using (var ra = new ISAPILongAction<UserInfoRecordInternal>(
                sessionUserId, ISAPIURLs.POST_USER_RECORD_URL))
            {
                // If the request cannot start or the device refuses the record, the row is taken
                // out of the context and the map, and Failed is returned. The caller then stops
                // before touching cards or biometrics.
                if (!ra.Start())
                {
                    _syncDBContext.Users.Remove(newUser);
                    Guid _tmp;
                    _employeeToUserGuid.TryRemove(newUser.Employee, out _tmp);
                    _syncDBContext.Entry(newUser).State = EntityState.Detached;
                    return SyncResults.Failed;
                }
                var response = ra.SendOne(new UserInfoRecordInternal { Record = isapiUserBasicData }, 10000);
                if (response == null || response.StatusCode > StatusCodes.OK)
                {
                    _syncDBContext.Users.Remove(newUser);
                    Guid _tmp;
                    _employeeToUserGuid.TryRemove(newUser.Employee, out _tmp);
                    _syncDBContext.Entry(newUser).State = EntityState.Detached;
                    return SyncResults.Failed;
                }
            }
            // The parameter hash is stored only after the device accepted the record.
            // updateISAPIUser compares against it to skip people whose parameters have not
            // changed.
            newUser.ParamsHash = isapiUserBasicData.CalcHash();
            _syncDBContext.SaveChanges();
            return SyncResults.Full;
        }

        /// <summary>
        /// Brings a person's record on the device up to date: nothing if the hash is unchanged, a
        /// modify if the device knows the employee, otherwise a fresh post under the same employee
        /// number.
        /// </summary>
        private SyncResults updateISAPIUser(int sessionUserId, ref SyncDBTerminalUser userToUpdate,
            ref UserInfoRecordInternal.Userinfo isapiUserBasicData)
        {
            // Equal non-empty hashes mean the device already has these parameters, so nothing is
            // sent. A null or empty stored hash always leads to a request.
            var hash = isapiUserBasicData.CalcHash();
            if (userToUpdate.ParamsHash != null && userToUpdate.ParamsHash.Length > 0
                && userToUpdate.ParamsHash.SequenceEqual(hash))
            {
                return SyncResults.Full;
            }
            using (var ra = new ISAPILongAction<UserInfoRecordInternal>(
                sessionUserId, ISAPIURLs.PUT_USER_MODIFY_URL))
            {
                if (!ra.Start())
                {
                    return SyncResults.Failed;
                }
                var response = ra.SendOne(new UserInfoRecordInternal { Record = isapiUserBasicData }, 10000);
                if (response == null)
                {
                    return SyncResults.Failed;
                }
                // Status codes at or below OK count as success throughout this file, and anything
                // above is an error.
                if (response.StatusCode <= StatusCodes.OK)
                {
                    userToUpdate.ParamsHash = hash;
                    _syncDBContext.SaveChanges();
                    return SyncResults.Full;
                }
                else if (response.StatusCode != StatusCodes.BAD_CONTENT || response.StatusString != "employeeNoNotExist")
                {
                    Trace.WriteLine(string.Format("hik spr: Dev {2}|{3}. Error update user {0}. {1}",
                        userToUpdate.Guid, response.ToString(), CoreType, CoreId));
                }
            }
            using (var ra = new ISAPILongAction<UserInfoRecordInternal>(
                sessionUserId, ISAPIURLs.POST_USER_RECORD_URL))
            {
                if (!ra.Start())
                {
                    return SyncResults.Failed;
                }
                var response = ra.SendOne(new UserInfoRecordInternal { Record = isapiUserBasicData }, 10000);
                if (response == null || response.StatusCode > StatusCodes.OK)
                {
                    return SyncResults.Failed;
                }
            }
            // A re-posted person has no cards, face or fingerprints on the device, so the stored
            // lists and hashes are cleared. The card, photo and finger steps that follow then see
            // nothing stored and send everything again.
            userToUpdate.Cards = null;
            userToUpdate.CardsType = null;
            userToUpdate.FingersHash = null;
            userToUpdate.PhotoHash = null;
            userToUpdate.ParamsHash = hash;
            _syncDBContext.SaveChanges();
            return SyncResults.Resurrected;
        }

        /// <summary>
        /// Removes the given card codes from the device in one request and drops them from the
        /// stored list. Example: stored "A,B,C" with codes {B} leaves "A,C". An empty code list
        /// returns Full without any request, and a failed request leaves the stored list as it was.
        /// </summary>
        private SyncResults deleteISAPICards(int sessionUserId, string[] codes, ref SyncDBTerminalUser user)
        {
            if (codes.Length == 0)
            {
                return SyncResults.Full;
            }
            var cars = user.Cards.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
            using (var ra = new ISAPILongAction<CardInfoDelCondInternal>(
                sessionUserId, ISAPIURLs.PUT_CARD_DELETE_URL))
            {
                if (!ra.Start())
                {
                    return SyncResults.Failed;
                }
                var response = ra.SendOne(new CardInfoDelCondInternal(codes), 10000);
                if (response != null && response.StatusCode <= StatusCodes.OK)
                {
                    user.Cards = string.Join(",", cars.Except(codes));
                    _syncDBContext.SaveChanges();
                    return SyncResults.Full;
                }
            }
            return SyncResults.Failed;
        }

        /// <summary>
        /// Makes the device's cards match the credentials by taking differences against the stored
        /// list. Example: stored "A,B" and credential cards {B,C} delete A, then create C, leaving
        /// "B,C".
        /// </summary>
        private SyncResults updateISAPIUserCards(int sessionUserId, PersonCredentials credentials,
            ref SyncDBTerminalUser user, bool tryRepair)
        {
            // A null or empty stored list counts as no cards, so every credential card is created.
            var prevCards = string.IsNullOrEmpty(user.Cards)
                ? new string[0]
                : user.Cards.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).ToArray();
            // A fake card means the person should have no cards on the device, so every stored
            // card is deleted and none is created.
            if (credentials.CardIsFake)
            {
                return deleteISAPICards(sessionUserId, prevCards, ref user);
            }

            SyncResults result = SyncResults.Full;
            var toDelete = prevCards.Except(credentials.Cards).ToArray();
            // A failed delete does not stop creation; it only turns the result into Partial.
            if (deleteISAPICards(sessionUserId, toDelete, ref user) != SyncResults.Full)
            {
                result = SyncResults.Partial;
            }
            var toCreate = credentials.Cards.Except(prevCards).ToArray();
            if (toCreate.Length == 0)
            {
                return result;
            }
            using (var ra = new ISAPILongAction<CardInfoInternal>(
                sessionUserId, ISAPIURLs.POST_CARD_RECORD_URL))
            {
                if (!ra.Start())
                {
                    return SyncResults.Partial;
                }
                var newCards = new List<string>();
                // Each card is sent on its own. A null response makes the lifted comparison false,
                // so it counts as a failure just like an error status. Failed cards stay out of
                // the stored list, so they still differ from the credentials at the next update.
                foreach (var card in toCreate)
                {
                    if (ra.SendOne(new CardInfoInternal { Record = new CardInfoInternal.Cardinfo
                    {
                        Employee = user.Employee.ToString(),
                        Card = card,
                        CardType = credentials.ExOptions.GetCardTypeString(),
                        DoorsForLeaderCard = string.Empty,
                        CheckCard = false,
                        CheckEmployee = false
                    }}, 10000)?.StatusCode <= StatusCodes.OK)
                    {
                        newCards.Add(card);
                    }
                    else
                    {
                        result = SyncResults.Partial;
                    }
                }
                // The newly created cards are added to the stored list, and it is left
                // alone when none was created.
                if (newCards.Count > 0)
                {
                    // user.Cards already reflects the deletions above, so the new cards are
                    // appended to the cards that remain.
                    user.Cards = string.Join(",", (user.Cards ?? string.Empty)
                        .Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Concat(newCards).ToArray());
                    _syncDBContext.SaveChanges();
                }
                return result;
            }
        }

        /// <summary>
        /// Deletes the person's face from the device. It returns Skipped when no photo hash is
        /// stored, since then no face was written, and clears the hash on success.
        /// </summary>
        private SyncResults deleteISAPIPhoto(int sessionUserId, ref SyncDBTerminalUser user)
        {
            if (user == null || user.PhotoHash == null || user.PhotoHash.Length == 0)
            {
                return SyncResults.Skipped;
            }
            var response = ISAPIUtils.ProcessSingle(sessionUserId, ISAPIURLs.PUT_FACE_DELETE_URL,
                new FDLibDeleteHeader(new [] {user.Employee.ToString()}));
            if (response == null || response.StatusCode > StatusCodes.OK)
            {
                return SyncResults.Failed;
            }
            user.PhotoHash = null;
            _syncDBContext.SaveChanges();
            return SyncResults.Full;
        }

        /// <summary>
        /// Sends the person's photo from the photo cache. Without forced, a missing cached photo
        /// deletes the face on the device and an unchanged hash skips the upload. Forced bypasses
        /// both checks.
        /// </summary>
        private SyncResults updateISAPIPhoto(int sessionUserId, string personId, ref SyncDBTerminalUser user,
            bool forced = false)
        {
            if (!forced && !PhotoCacheHelper.IsPersonPhotoExists(personId))
            {
                return deleteISAPIPhoto(sessionUserId, ref user);
            }
            using (var photo = PhotoCacheHelper.GetPersonPhotoData(personId))
            {
                // Photo data that cannot be read is reported as Skipped, not as a failure, and the
                // stored hash stays as it was.
                if (photo == null)
                {
                    Trace.WriteLine(string.Format("hik: isapi spr photo of {0} in {1}. Skipped because no data detected!", personId, CoreId));
                    return SyncResults.Skipped;
                }
                if (!forced && user.PhotoHash != null && user.PhotoHash.Length > 0
                    && user.PhotoHash.SequenceEqual(photo.Hash))
                {
                    return SyncResults.Skipped;
                }
                // The upload is a multi-part request: a JSON part naming the employee and face
                // library, followed by the JPEG bytes.
                List<ISAPIContent> cs = new List<ISAPIContent>();
                cs.Add(new ISAPIJsonContent(new FDLibRecordHeader()
                {
                    Employee = user.Employee.ToString(),
                    FaceLibType = "blackFD",
                    FaceLibraryID = "1"
                }));
                cs.Add(new ISAPIBinaryContent("image/jpeg", photo.DataRaw));
                // A stored photo hash means a face is already on the device, so the modify URL is
                // used. Otherwise the record URL creates one.
                bool putOrPost = user.PhotoHash != null && user.PhotoHash.Length > 0;
                var response = ISAPIUtils.ProcessMultiContent(sessionUserId,
                    putOrPost ? ISAPIURLs.PUT_FACE_MODIFY_URL : ISAPIURLs.POST_FACE_RECORD_URL, cs);
                if (response == null || response.StatusCode > StatusCodes.OK)
                {
                    Trace.WriteLine(string.Format("hik: isapi spr failed by face of {0} in {1}. {2}",
                        personId, CoreId, response == null ? "no response" : response.ToString()));
                    return SyncResults.Failed;
                }
                // ToArray copies the hash before the photo object is disposed at the end of the
                // using block.
                user.PhotoHash = photo.Hash.ToArray();
                _syncDBContext.SaveChanges();
                return SyncResults.Full;
            }
        }

        /// <summary>
        /// Removes the person's fingerprints from every biometric reader under this device. It
        /// returns Skipped when no prints are stored, when the device lacks fingerprint support, or
        /// when there is no biometric reader.
        /// </summary>
        private SyncResults deleteISAPIFingers(int sessionUserId, ref SyncDBTerminalUser user)
        {
            if (user == null || user.FingersHash == null || user.FingersHash.Length == 0
                || !transport.Abilities.FingerprintSupported)
            {
                return SyncResults.Skipped;
            }
            // Reader numbers are passed zero-based, so reader 1 is index 0.
            var bReaders = FindAllChildren<KBaseReader>(r => r.Biometrical, true);
            if (bReaders.Count == 0)
            {
                return SyncResults.Skipped;
            }
            object _tmp;
            if (new ClearFingersDataByEmployeeAction(this,
                bReaders.Select(r => r.Number - 1), user.Employee,
                Resources.EchoClearPersonFingerprints).DoAction(sessionUserId, out _tmp))
            {
                user.FingersHash = null;
                _syncDBContext.SaveChanges();
                return SyncResults.Full;
            }
            return SyncResults.Failed;
        }

        /// <summary>
        /// Writes the person's fingerprints, read from the hik_fingers extended parameter, to every
        /// biometric reader. Returns Full after a write, Skipped when nothing changed or no reader
        /// exists, Failed when the write fails.
        /// </summary>
        private SyncResults updateISAPIFingers(int sessionUserId, PersonCredentials credentials,
            ref SyncDBTerminalUser dbUser, bool forced = false)
        {
            // No door plans, or no prints that parse, means the person should have none on the
            // device, so stored prints are deleted.
            if (credentials.DoorPlans == null)
            {
                return deleteISAPIFingers(sessionUserId, ref dbUser);
            }
            Dictionary<byte, FingerprintOption> fingers;
            if (!FingerprintOption.TryParseOptions(credentials.User.ExtendedParams["hik_fingers"], out fingers)
                || fingers.Count <= 0)
            {
                return deleteISAPIFingers(sessionUserId, ref dbUser);
            }
            var bReaders = FindAllChildren<KBaseReader>(r => r.Biometrical, true);
            if (bReaders.Count == 0)
            {
                return SyncResults.Skipped;
            }
            // The MD5 hash covers all templates joined in the dictionary's enumeration order. It
            // is compared with the stored one to detect change, and an equal hash returns Skipped.
            byte[] hash;
            using (MD5 hasher = MD5.Create())
            {
                hash = hasher.ComputeHash(fingers.SelectMany(f => f.Value.Template).ToArray());
            }
            if (dbUser.FingersHash != null && dbUser.FingersHash.SequenceEqual(hash))
            {
                return SyncResults.Skipped;
            }
            object _tmp;
            // Existing prints are cleared first so no print from the old set remains. The outcome
            // of the clear is not checked.
            if (dbUser.FingersHash != null && dbUser.FingersHash.Length > 0)
            {
                new ClearFingersDataByEmployeeAction(this,
                bReaders.Select(r => r.Number - 1), dbUser.Employee,
                Resources.EchoModifyPersonFingerprints).DoAction(sessionUserId, out _tmp);
            }
            // The write identifies the person by the first credential card and by the employee
            // number. The credentials must therefore hold at least one card here, since First
            // throws on an empty list.
            if (new WriteAcsUserFingersAction(this, fingers.Values,
                bReaders.Select(r => r.Number - 1), credentials.Cards.First(),
                (uint)dbUser.Employee,
                Resources.EchoModifyPersonFingerprints).DoAction(sessionUserId, out _tmp))
            {
                dbUser.FingersHash = hash;
                _syncDBContext.SaveChanges();
                return SyncResults.Full;
            }
            return SyncResults.Failed;
        }

        /// <summary>
        /// Removes a person from the device: face, fingerprints and cards first, then the user
        /// record. Any step that does not return Full, Skipped included, makes the result Partial,
        /// so this method returns only Full or Partial.
        /// </summary>
        private SyncResults deleteISAPIUserFull(int sessionUserId, ref SyncDBTerminalUser dbUser)
        {
            SyncResults result = SyncResults.Full;
            if (deleteISAPIPhoto(sessionUserId, ref dbUser) != SyncResults.Full)
            {
                result = SyncResults.Partial;
            }
            if (deleteISAPIFingers(sessionUserId, ref dbUser) != SyncResults.Full)
            {
                result = SyncResults.Partial;
            }
            if (!string.IsNullOrWhiteSpace(dbUser.Cards))
            {
                // The stored list is split as is; blank entries pass on to the delete request.
                string[] cards = dbUser.Cards.Split(new[] {','});
                if (deleteISAPICards(sessionUserId, cards, ref dbUser) != SyncResults.Full)
                {
                    result = SyncResults.Partial;
                }
            }
            // The database row and the map entry are removed only when the device confirms the
            // user deletion. Otherwise the row stays and still names the employee number.
            var response = ISAPIUtils.ProcessSingle(sessionUserId, ISAPIURLs.PUT_USER_DELETE_URL,
                new UserInfoDelCondInternal(dbUser.Employee.ToString()));
            if (response == null || response.StatusCode > StatusCodes.OK)
            {
                result = SyncResults.Partial;
            }
            else
            {
                _syncDBContext.Users.Remove(dbUser);
                _syncDBContext.SaveChanges();
                Guid _tmp;
                _employeeToUserGuid.TryRemove(dbUser.Employee, out _tmp);
            }
            return result;
        }

        /// <summary>
        /// Syncs one person, found by guid, as a routine on the transport queue. A person missing
        /// from the people list, or without credentials or door plans, is fully deleted from the
        /// device if the database knows them. If the database does not know them either, there is
        /// nothing to do and true is returned.
        /// </summary>
        private bool superUserActionISAPIDelegate(Guid userGuid, int sessionUserId)
        {
            var dbUser = _syncDBContext.Users.FirstOrDefault(u => u.Guid == userGuid);

            var user = SprParser.Get().FindUserByGuid(userGuid);
            if (user == null)
            {
                return dbUser == null ? true : deleteISAPIUserFull(sessionUserId, ref dbUser) != SyncResults.Failed;
            }
            var credentials = PersonCredentials.Create(user, _cardConverter, getPersonDoorPlans, getUserExOptions);
            if (credentials == null || credentials.DoorPlans == null)
            {
                return dbUser == null ? true : deleteISAPIUserFull(sessionUserId, ref dbUser) != SyncResults.Failed;
            }

            // The record is built once and used for both the create and the update path.
            var isapiUserInfo = getUserISAPIRecord(user, credentials);

            // A person unknown to the database is created first. Cards, face and fingerprints are
            // sent only if that creation returns Full, and the results of those later steps are
            // not checked.
            if (dbUser == null)
            {
                var newUser = new SyncDBTerminalUser
                {
                    Guid = userGuid
                };
                if (createISAPIUser(sessionUserId, ref newUser, ref isapiUserInfo) != SyncResults.Full)
                {
                    return false;
                }
                if (!credentials.CardIsFake)
                {
                    updateISAPIUserCards(sessionUserId, credentials, ref newUser, false);
                }
                if (transport.Abilities.FaceSupported)
                {
                    updateISAPIPhoto(sessionUserId, user.Id, ref newUser, false);
                }
                if (transport.Abilities.FingerprintSupported)
                {
                    if (updateISAPIFingers(sessionUserId, credentials, ref newUser, false) != SyncResults.Full)
                    {
                    }
                }
            }
            else
            {
                // A known person keeps the employee number already stored, so the device record is
                // modified in place. After a Resurrected update the cleared lists make the card,
                // photo and finger steps resend everything.
                isapiUserInfo.Employee = dbUser.Employee.ToString();
                updateISAPIUser(sessionUserId, ref dbUser, ref isapiUserInfo);
                updateISAPIUserCards(sessionUserId, credentials, ref dbUser, true);
                if (transport.Abilities.FaceSupported)
                {
                    updateISAPIPhoto(sessionUserId, user.Id, ref dbUser, false);
                }
                if (transport.Abilities.FingerprintSupported)
                {
                    updateISAPIFingers(sessionUserId, credentials, ref dbUser, false);
                }
            }
            return true;
        }

        /// <summary>
        /// Starts a full sync. Without ISAPI the base implementation runs, and while disconnected
        /// nothing happens. _sprWriting blocks a second start until the queued routine's finally
        /// block clears it.
        /// </summary>
        protected override void writeSpr()
        {
            if (!ISAPISupport)
            {
                base.writeSpr();
                return;
            }
            if (!GetTransport().Connected)
            {
                return;
            }
            if (_sprWriting)
            {
                SendSysMessage(Resources.SprWriteAlreadyInProgress);
                return;
            }
            _sprWriting = true;
            transport.EnqueueAction(
                new ISAPICustomRoutineAction<object>(this, null, allUsersActionISAPIDelegate));
        }

        /// <summary>
        /// Queues a single-person sync when one person changes. An unparsable guid only writes a
        /// trace line.
        /// </summary>
        protected override void doUserDynamic(User actualUser, User previousUser)
        {
            if (!ISAPISupport)
            {
                base.doUserDynamic(actualUser, previousUser);
                return;
            }
            Trace.WriteLine("pdt: plan user dynamic isapi");
            // The guid comes from the current person, or from the previous one when actualUser is
            // null, so a removed person can still be deleted from the device.
            string guidString = actualUser == null
                ? previousUser.ExtendedParams["guid"]
                : actualUser.ExtendedParams["guid"];
            Trace.WriteLine("pdt: plan user dynamic isapi guid " + guidString);
            Guid guid;
            if (Guid.TryParse(guidString, out guid))
            {
                Trace.WriteLine(string.Format("pdt: plan user dynamic isapi guid ok. {0}", guid));
                GetTransport().EnqueueAction(new ISAPICustomRoutineAction<Guid>(this, guid,
                    superUserActionISAPIDelegate));
            }
            else
            {
                Trace.WriteLine("pdt: plan user dynamic isapi guid failed");
            }
        }

        /// <summary>
        /// Full sync run from the transport queue. The order matters: device data is wiped, the
        /// local database is recreated empty, then schedules, users, cards, fingerprints and faces
        /// are written, each stage using what the earlier ones produced. A failure before the user
        /// stage returns false at once.
        /// </summary>
        private bool allUsersActionISAPIDelegate(object fake, int sessionUserId)
        {
            try
            {
                SendSysMessage(Resources.SprCleaning);
                // full stop and clear all readers and sets
                object _tmp;
                if (!new ClearAcsDataAction(this, string.Empty).DoAction(sessionUserId, out _tmp))
                {
                    return false;
                }
                if (transport.Abilities.FaceSupported
                    && !new ClearFaceDataAction(this, string.Empty).DoAction(sessionUserId, out _tmp))
                {
                    return false;
                }
                // Biometric readers are looked up once and used again in the fingerprint stage
                // below. Each reader's prints are cleared using its own number.
                var bReaders = FindAllChildren<KBaseReader>(r => r.Biometrical, true);
                if (transport.Abilities.FingerprintSupported)
                {
                    foreach (var reader in bReaders)
                    {
                        var cleanFPAction = new ClearAllFingersDataAction(reader, (uint)reader.Number,
                            string.Empty);
                        if (!cleanFPAction.DoAction(sessionUserId, out _tmp))
                        {
                            return false;
                        }
                    }
                }
                var needUsers = new Dictionary<User, Tuple<PersonCredentials, SyncDBTerminalUser>>();
                try
                {
                    // The employee map and the database are reset so that both describe the now
                    // empty device.
                    _employeeToUserGuid.Clear();
                    _employeeToUserGuid = new ConcurrentDictionary<int, Guid>();
                    if (_syncDBContext != null)
                    {
                        _syncDBContext.Dispose();
                        _syncDBContext = null;
                    }
                    if (_syncDBConnection != null)
                    {
                        _syncDBConnection.Dispose();
                        _syncDBConnection = null;
                    }
                    // A collection is forced after disposing, so that unreachable connection
                    // objects can be finalized and let go of the database file. The delete is then
                    // tried up to three times, 100 ms apart, and stops at the first success.
                    GC.Collect();
                    string dbPath = buildDbPath();
                    if (File.Exists(dbPath))
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            try
                            {
                                File.Delete(dbPath);
                                Trace.WriteLine("Deletion db success");
                                break;
                            }
                            catch (IOException)
                            {
                                Trace.WriteLine("Deletion db failed");
                                Thread.Sleep(100);
                            }
                        }
                    }
                    _syncDBConnection = new SQLiteConnection(buildSyncDBConnectionString());
                    _syncDBContext = new SyncDBTreminalContext(_syncDBConnection);
                    // With force set, Initialize runs the database initializer even if it already
                    // ran in this process.
                    _syncDBContext.Database.Initialize(true);
                }
                catch (Exception exc)
                {
                    Trace.WriteLine("hik: isapi full spr failed by db problem: " + exc.Message);
                    return false;
                }
                // Both predefined plans are rewritten first, and if any of the four writes fails
                // the sync stops. Each time zone from the people list is then written to the week
                // plan and the plan template numbered two above its own number, e.g. time zone 1
                // goes to 3. Zones that cannot be converted are skipped.
                if (transport.Abilities.SchedulesSupported)
                {
                    // clean predefined always and never plans
                    NET_DVR_WEEK_PLAN_CFG pWeekCfg, nWeekCfg;
                    NET_DVR_PLAN_TEMPLATE pPlan, nPlan;
                    createPredefinedPlan(true, out pWeekCfg, out pPlan);
                    createPredefinedPlan(false, out nWeekCfg, out nPlan);
                    SendSysMessage(Resources.SprBeginSchedules);
                    if (!WriteWeekAction.DoActionDirect(sessionUserId, (uint) PlanPreset.Allow, ref pWeekCfg) ||
                        !WritePlanAction.DoActionDirect(sessionUserId, (uint) PlanPreset.Allow, ref pPlan) ||
                        !WriteWeekAction.DoActionDirect(sessionUserId, (uint) PlanPreset.Deny, ref nWeekCfg) ||
                        !WritePlanAction.DoActionDirect(sessionUserId, (uint) PlanPreset.Deny, ref nPlan))
                    {
                        return false;
                    }
                    foreach (var timezone in SprParser.Get().IntellectTimeZones.Values)
                    {
                        NET_DVR_WEEK_PLAN_CFG wCfg;
                        NET_DVR_PLAN_TEMPLATE pln;
                        if (tryGetWeekAndPlanConfig(timezone, out wCfg, out pln))
                        {
                            if (!WriteWeekAction.DoActionDirect(sessionUserId, (uint) (timezone.Number + 2), ref wCfg)
                                || !WritePlanAction.DoActionDirect(sessionUserId, (uint) (timezone.Number + 2), ref pln))
                            {
                                return false;
                            }
                        }
                    }
                    SendSysMessage(Resources.SprEndSchedules);
                }
                needUsers = new Dictionary<User, Tuple<PersonCredentials, SyncDBTerminalUser>>();
                using (var ra = new ISAPILongAction<UserInfoRecordInternal>(
                    sessionUserId, ISAPIURLs.POST_USER_RECORD_URL))
                {
                    if (!ra.Start())
                    {
                        return false;
                    }
                    SendSysMessage(Resources.SprISAPIBeginUsers);
                    // Employee numbers start at 1 and advance only when the device accepts a
                    // person, so accepted people get consecutive numbers. Example: if the second
                    // person is refused, the third is sent with number 2.
                    Int32 counter = 1;
                    List<SyncDBTerminalUser> added = new List<SyncDBTerminalUser>();
                    foreach (var user in SprParser.Get().IntellectUsers.Values)
                    {
                        Guid userGuid;
                        // People without a parsable guid, or without credentials or door plans,
                        // are not sent.
                        if (!Guid.TryParse(user.ExtendedParams["guid"], out userGuid))
                        {
                            continue;
                        }
                        var credentials = PersonCredentials.Create(user, _cardConverter, getPersonDoorPlans, getUserExOptions);
                        if (credentials == null || credentials.DoorPlans == null)
                        {
                            continue;
                        }
                        var isapiUserInfo = getUserISAPIRecord(user, credentials);
                        var newUser = new SyncDBTerminalUser
                            {
                                Guid = userGuid,
                                Employee = counter
                            };
                        isapiUserInfo.Employee = counter.ToString();
                        var response = ra.SendOne(new UserInfoRecordInternal { Record = isapiUserInfo }, 10000);
                        if (response == null || response.StatusCode > StatusCodes.OK)
                        {
                            // A full device (BAD_CONTENT with deviceUserFull) ends the user stage,
                            // and people already accepted keep their records. Other errors are
                            // logged, and only that person is skipped.
                            if (response != null && response.StatusCode == StatusCodes.BAD_CONTENT
                                && response.SubStatusCode == "deviceUserFull")
                            {
                                SendSysMessage(Resources.SprISAPIUsersLimitReached);
                                break;
                            }
                            else Trace.WriteLine(string.Format("hik: isapi full spr failed by UserInfo of {0} in {1}. {2}.",
                                user.Id, CoreId, response));
                            continue;
                        }
                        // The rows are stored in one batch after the loop. needUsers keeps the
                        // credentials and row of each accepted person for the later stages.
                        // Progress is reported every 1000 people.
                        newUser.ParamsHash = isapiUserInfo.CalcHash();
                        added.Add(newUser);
                        ++counter;
                        needUsers.Add(user, Tuple.Create(credentials, newUser));
                        if (needUsers.Count % 1000 == 0)
                        {
                            SendSysMessage(string.Format(Resources.SprISAPIUsersCounterFmt, needUsers.Count));
                        }
                    }
                    // Once saved, the rows stay tracked, so the card stage's single SaveChanges
                    // stores their card lists. The map is filled only after this save.
                    _syncDBContext.Users.AddRange(added);
                    _syncDBContext.SaveChanges();
                    added.ForEach(u => _employeeToUserGuid[u.Employee] = u.Guid);
                    SendSysMessage(string.Format(Resources.SprISAPIEndUsersFmt, needUsers.Count));
                }
                uint totalAddedCards = 0;
                using (var ra = new ISAPILongAction<CardInfoInternal>(
                    sessionUserId, ISAPIURLs.POST_CARD_RECORD_URL))
                {
                    if (!ra.Start())
                    {
                        return false;
                    }
                    SendSysMessage(Resources.SprISAPIBeginCards);
                    // Cards are sent only for people accepted above who have no fake card. A
                    // refused or throwing request is logged and skipped. Only accepted cards are
                    // stored, and a person with none keeps a null card list.
                    foreach (var user in needUsers)
                    {
                        if (user.Value.Item1.CardIsFake)
                        {
                            continue;
                        }
                        var addedCards = new List<string>();
                        foreach (var card in user.Value.Item1.Cards)
                        {
                            ResponseStatus response = null;
                            try
                            {
                                response = ra.SendOne(new CardInfoInternal { Record = new CardInfoInternal.Cardinfo
                                {
                                    Employee = user.Value.Item2.Employee.ToString(),
                                    Card = card,
                                    CardType = user.Value.Item1.ExOptions.GetCardTypeString(),
                                    DoorsForLeaderCard = string.Empty,
                                    CheckCard = false,
                                    CheckEmployee = false
                                }}, 10000);
                            }
                            catch (Exception exc)
                            {
                                ErrorsEnum hkErr = DalvaTo.DalvaTo.NET_DVR_GetLastError();
                                Trace.WriteLine(string.Format(
                                    "hik: isapi full spr failed by card {0} of {1} in {2}. problem: {3}. hke {4}",
                                    card, user.Key.Id, CoreId, exc, hkErr));
                                continue;
                            }
                            if (response == null || response.StatusCode > StatusCodes.OK)
                            {
                                Trace.WriteLine(string.Format(
                                    "hik: isapi full spr failed by card of {0} in {1}, card: {2}. problem: resp {3}",
                                    user.Key.Id, CoreId, card, response == null ? "is null" : response.StatusCode.ToString()));
                                continue;
                            }

                            totalAddedCards += 1;
                            addedCards.Add(card);
                            // Progress counts cards across all people and is reported every 1000.
                            if (totalAddedCards % 1000 == 0)
                            {
                                SendSysMessage(string.Format(Resources.SprISAPICardsCounterFmt, totalAddedCards));
                            }
                        }
                        if (addedCards.Count > 0)
                        {
                            user.Value.Item2.Cards = string.Join(",", addedCards.ToArray());
                        }
                    }
                    _syncDBContext.SaveChanges();
                    SendSysMessage(string.Format(Resources.SprISAPIEndCardsFmt, totalAddedCards));
                }
                // Fingerprints use the same zero-based reader indexes and first-card identity as
                // updateISAPIFingers. Progress is reported once at least 50 templates were written
                // since the last report: writing 30 and then 25 prints reaches 55 and reports 55.
                if (transport.Abilities.FingerprintSupported)
                {
                    UInt32 finCounter = 0;
                    UInt32 tfinCounter = 0;
                    SendSysMessage(Resources.SprISAPIBeginFingers);
                    foreach (var user in needUsers)
                    {
                        Dictionary<byte, FingerprintOption> fingers;
                        if (!FingerprintOption.TryParseOptions(user.Key.ExtendedParams["hik_fingers"], out fingers)
                            || fingers.Count <= 0)
                        {
                            continue;
                        }
                        var wfa = new WriteAcsUserFingersAction(this, fingers.Values,
                            bReaders.Select(r => r.Number - 1), user.Value.Item1.Cards.First(),
                            (uint)user.Value.Item2.Employee, string.Empty);
                        try
                        {
                            object _wfaResult;
                            if (wfa.DoAction(sessionUserId, out _wfaResult))
                            {
                                tfinCounter += (UInt32)fingers.Count;
                                if (tfinCounter - finCounter >= 50)
                                {
                                    SendSysMessage(string.Format(Resources.SprISAPIFingersCounterFmt, tfinCounter));
                                    finCounter = tfinCounter;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            ErrorsEnum hkErr = DalvaTo.DalvaTo.NET_DVR_GetLastError();
                            Trace.WriteLine(string.Format("hik: isapi full spr failed by fingers of {0} in {1}. problem: {2}. hke {3}",
                                    user.Key.Id, CoreId, exc, hkErr));
                        }
                    }
                    SendSysMessage(string.Format(Resources.SprISAPIEndFingersFmt, tfinCounter));
                }
                // Faces go through updateISAPIPhoto. The fresh rows have no photo hash, so each
                // face is posted as new. Only Full results are counted, and progress is reported
                // every 50 faces.
                if (transport.Abilities.FaceSupported)
                {
                    UInt32 faceCounter = 0;
                    SendSysMessage(Resources.SprISAPIBeginFaces);
                    foreach (var user in needUsers)
                    {
                        try
                        {
                            var dbUser = user.Value.Item2;
                            if (updateISAPIPhoto(sessionUserId, user.Key.Id, ref dbUser, false) != SyncResults.Full)
                            {
                                continue;
                            }
                        }
                        catch (Exception exc)
                        {
                            ErrorsEnum hkErr = DalvaTo.DalvaTo.NET_DVR_GetLastError();
                            Trace.WriteLine(string.Format("hik: isapi full spr failed by face of {0} in {1}. problem: {2}. hke {3}",
                                    user.Key.Id, CoreId, exc.Message, hkErr));
                            continue;
                        }
                        faceCounter += 1;
                        if (faceCounter % 50 == 0)
                        {
                            SendSysMessage(string.Format(Resources.SprISAPIFacesCounterFmt,
                                faceCounter));
                        }
                    }
                    SendSysMessage(string.Format(Resources.SprISAPIEndFacesFmt, faceCounter));
                }
                SendSysMessage(Resources.SprSyncCompleted);
                return true;
            }
            catch (Exception exc)
            {
                // Any exception ends the sync with false after it and its inner exception are
                // logged.
                Trace.WriteLine(string.Format("hik: isapi full common spr failed in {0}. Problem: {1}",
                                    CoreId, exc));
                if (exc.InnerException != null)
                {
                    Trace.WriteLine(string.Format("hik: isapi full common spr failed in {0}. Inner problem: {1}",
                                    CoreId, exc.InnerException));
                }
                return false;
            }
            finally
            {
                // _sprWriting is cleared on every exit, so writeSpr can start another sync.
                _sprWriting = false;
            }
        }
        
        /// <summary>
        /// Runs when a cached photo changes. People absent from the list or unknown to the database
        /// have no record on the device, so true is returned. Otherwise the face is updated, and
        /// only a Failed result gives false.
        /// </summary>
        private bool superPhotoActionISAPIDelegate(string personId, int sessionUserId)
        {
            Guid userGuid;
            User user;
            if (!SprParser.Get().IntellectUsers.TryGetValue(personId, out user)
                    || !Guid.TryParse(user.ExtendedParams["guid"], out userGuid))
            {
                return true; // user not used in controller, no exists
            }
            var dbUser = _syncDBContext.Users.FirstOrDefault(u => u.Guid == userGuid);
            if (dbUser == null)
            {
                return true; // user not used in controller
            }

            return updateISAPIPhoto(sessionUserId, user.Id, ref dbUser, false) != SyncResults.Failed;
        }

        #endregion

        /// <summary>
        /// Marker on the last request of a configuration read. When its result arrives in
        /// preProcessActionResult, the collected configuration is handled.
        /// </summary>
        private class GetCfgEndsServiceData : ActionServiceData
        {
            internal GetCfgEndsServiceData(string echo) : base(echo)
            { }
        }

        /// <summary>
        /// Marker on the last action of a configuration write. It carries the echo text for written
        /// configuration.
        /// </summary>
        private class SetCfgEndsServiceData : ActionServiceData
        {
            internal SetCfgEndsServiceData(string echo) : base(echo)
            { }
        }

        #region IAXXON INTEGRATED

        /// <summary>
        /// Object type names supplied by each device kind. readConfiguration skips inputs when
        /// InputType is blank and groups when CardGroupType is blank.
        /// </summary>
        internal abstract string CardGroupType { get; }
        internal abstract string DoorMCFGType { get; }
        internal abstract string ILockGrpType { get; }
        internal abstract string InputType { get; }
        internal abstract string OutputType { get; }
        internal abstract string ReaderType { get; }

        /// <summary>
        /// Selects the ISAPI paths for sync and for reading outputs and groups. Without it, the
        /// base or SDK paths are used.
        /// </summary>
        internal abstract bool ISAPISupport { get; }

        /// <summary>
        /// The database is not opened here; onDeviceLinkOk opens it on the first link. The photo
        /// cache subscription makes face updates follow file changes.
        /// </summary>
        internal KBase(DRAREREX.Misc.Msg prms)
            : base(prms)
        {
            _cfgHelper = new ConfigHelper();
            PhotoCacheHelper.OnPhotoFsEvent += onPhotoFsEvent;

            _syncDBConnection = null;
            _syncDBContext = null;
            _employeeToUserGuid = new ConcurrentDictionary<int, Guid>();
        }

        /// <summary>
        /// Photo changes are queued as single-face updates only while the transport is connected
        /// and reports face support. Other changes are dropped.
        /// </summary>
        private void onPhotoFsEvent(object sender, PhotoEventArgs e)
        {
            if (transport != null && transport.Connected && transport.Abilities.FaceSupported)
            {
                transport.EnqueueAction(new ISAPICustomRoutineAction<string>(this, e.PersonId, superPhotoActionISAPIDelegate));
            }
        }

        /// <summary>
        /// The transport's status, SDK event and ISAPI event notifications are routed to this
        /// object's handlers.
        /// </summary>
        protected override TransportBase createTransport(string ip, UInt16 port, string login, string pass)
        {
            ACSTransport t = new ACSTransport(ip, port, login, pass);
            t.OnStatusChanged += onStatusChanged;
            t.OnDeviceEvent += onDeviceSDKEvent;
            t.OnDeviceISAPIEvent += onDeviceISAPIEvent;
            return t;
        }

        /// <summary>
        /// Reads the device configuration and turns its serial-number bytes into a string.
        /// </summary>
        internal string GetSerial() { return Utils.ByteArrayToString(GetTransport().GetDeviceConfig().sSerialNumber); }

        /// <summary>
        /// Feeds successful read results into _cfgHelper, casting the payload to the structure each
        /// action returns. Failed results and unlisted actions go to the base class, and handled
        /// results return true.
        /// </summary>
        protected override bool preProcessActionResult(ActionServiceData serviceData, ActionFeedbackData data)
        {

            if (!data.Success)
            {
                return base.preProcessActionResult(serviceData, data);
            }
            switch (data.Action)
            {
                case TransportAction.GetDoorConfig:
                    _cfgHelper.AppendDoor((NET_DVR_DOOR_CFG)data.UserData);
                    break;
                case TransportAction.GetMultiCardConfig:
                    _cfgHelper.AppendMultiGroup((NET_DVR_MULTI_CARD_CFG_V50)data.UserData);
                    break;
                case TransportAction.GetReaderConfig:
                    _cfgHelper.AppendReader((NET_DVR_CARD_READER_CFG_V50)data.UserData);
                    break;
                case TransportAction.GetInputConfig:
                    _cfgHelper.AppendInput((NET_DVR_ALARMIN_PARAM_V50)data.UserData);
                    break;
                case TransportAction.GetOutputConfig:
                    _cfgHelper.AppendOutput((NET_DVR_ALARMOUT_PARAM)data.UserData);
                    break;
                // ISAPI reads return different object types, so the type picks where the result
                // goes. Other types are ignored.
                case TransportAction.ISAPIGet:
                    if (data.UserData is AlarmOutInternal)
                    {
                        _cfgHelper.AppendOutput((data.UserData as AlarmOutInternal).OutCfg);
                    }
                    else if (data.UserData is GroupCfgRoot)
                    {
                        _cfgHelper.AppendGroup((data.UserData as GroupCfgRoot).Cfg);
                    }
                    else if (data.UserData is MCFGRoot)
                    {
                        _cfgHelper.AppendMultiGroup((data.UserData as MCFGRoot).MultiCardCfg);
                    }
                    break;
                case TransportAction.GetReaderAPBConfig:
                    _cfgHelper.AppendReaderAPB((NET_DVR_CARD_READER_ANTI_SNEAK_CFG)data.UserData);
                    break;
                case TransportAction.GetReaderSchedule:
                    _cfgHelper.AppendReaderSchedule((NET_DVR_WEEK_PLAN_CFG)data.UserData);
                    break;
                case TransportAction.GetInterlockConfig:
                    _cfgHelper.SetInterlock((NET_DVR_MULTI_DOOR_INTERLOCK_CFG)data.UserData);
                    break;
                case TransportAction.GetGroupConfig:
                    _cfgHelper.AppendGroup((NET_DVR_GROUP_CFG)data.UserData);
                    break;
                // The APB read is queued last by readConfiguration, so its result carrying
                // GetCfgEndsServiceData closes the collection. In read mode the collected objects
                // are sent as update messages. In write mode the collected state becomes write
                // actions, the last of which carries SetCfgEndsServiceData. Either way the helper
                // returns to Free.
                case TransportAction.GetAPBConfig:
                    _cfgHelper.SetAPB((NET_DVR_ANTI_SNEAK_CFG)data.UserData);
                    if (serviceData is GetCfgEndsServiceData)
                    {
                        if (_cfgHelper.Mode == CollectMode.ReadPending)
                        {
                            _cfgHelper.GetUpdateMessages(this).ForEach(m => JaldeRen.TreeBase.SendMessage(m));
                            SendSysMessage(Resources.ConfigurationRead);
                        }
                        else if (_cfgHelper.Mode == CollectMode.WritePending)
                        {
                            var actions = _cfgHelper.GetConfigurationActions(this);
                            if (actions.Count > 0)
                            {
                                actions.Last().ServiceData = new SetCfgEndsServiceData(
                                    Resources.EchoConfigurationWritten);
                                transport.EnqueueActions(actions);
                                SendSysMessage(Resources.WriteConfigurationCommandsQueued);
                            }
                            else
                            {
                                SendSysMessage(Resources.EmptyConfigurationSkipped);
                            }
                        }
                        _cfgHelper.Clear(CollectMode.Free);
                    }
                    break;
                default:
                    return base.preProcessActionResult(serviceData, data);
            }
            return true;
        }

        /// <summary>
        /// Hands each kind of change to the matching child objects, which compare the states
        /// themselves. A sensor change reaches both doors and cases.
        /// </summary>
        private void onStatusChanged(object sender, StatusChangedArgs e)
        {
            if (e.Changes.ReadersChanged)
            {
                FindAllChildren<KBaseReader>(c => true, true).ForEach(r => r.CheckStates(e));
            }
            if (e.Changes.DoorsChanged || e.Changes.SensorsChanged)
            {
                FindAllChildren<KBaseDoor>(c => true, true).ForEach(r => r.CheckStates(e));
            }
            if (e.Changes.InputsChanged)
            {
                FindAllChildren<KBaseInput>(c => true, false).ForEach(r => r.CheckStates(e));
            }
            if (e.Changes.OutputsChanged)
            {
                FindAllChildren<KBaseOutput>(c => true, false).ForEach(r => r.CheckStates(e));
            }
            if (e.Changes.SensorsChanged)
            {
                FindAllChildren<KBaseCase>(c => true, false).ForEach(r => r.CheckStates(e));
            }
            // A changed battery voltage is published as a single analog value at index 0, with
            // delete_previous set. Low-battery and power-source changes become state names for
            // compareAndSendNewStates. A power source other than AC or battery adds nothing.
            if (e.Changes.MiscChanged)
            {
                if (e.PreviousStatus.wBatteryVoltage != e.ActualStatus.wBatteryVoltage)
                {
                    var analogParamsMsg = new DRAREREX.Misc.Msg(CoreType, CoreId, "ANALOG_PARAMS", string.Empty);
                    analogParamsMsg.SetParamInt("delete_previous", 1);
                    analogParamsMsg.SetParamInt("ANALOG.count", 1);
                    analogParamsMsg.SetParam(string.Format("ANALOG.name.{0}", 0),
                        Resources.AnalogParamName);
                    analogParamsMsg.SetParam(string.Format("ANALOG.value.{0}", 0),
                        e.ActualStatus.wBatteryVoltage);
                    analogParamsMsg.SetParam(string.Format("ANALOG.unit.{0}", 0),
                        Resources.AnalogParamUnit);
                    JaldeRen.TreeBase.SendMessage(analogParamsMsg);
                }
                var diff = new List<string>();
                if (e.PreviousStatus.byBatteryLowVoltage != e.ActualStatus.byBatteryLowVoltage)
                {
                    diff.Add("LOW_BATTERY");
                }
                if (e.PreviousStatus.byPowerSupplyStatus != e.ActualStatus.byPowerSupplyStatus)
                {
                    switch (e.ActualStatus.byPowerSupplyStatus)
                    {
                        case PowerSupplyStatus.ALTERNATING_CURRENT_SUPPLY:
                            diff.Add("ALT_POWER");
                            break;
                        case PowerSupplyStatus.BATTERY_SUPPLY:
                            diff.Add("BAT_POWER");
                            break;
                    }
                }
                compareAndSendNewStates(diff);
            }
        }

        private void dl(SyncDBTerminalUser u)
        {
            _employeeToUserGuid[u.Employee] = u.Guid;
        }

        /// <summary>
        /// The database and employee map are built only when no context exists yet, so later links
        /// reuse them. Initialize without force runs the initializer only if it has not run yet.
        /// </summary>
        protected override void onDeviceLinkOk(object sender, EventArgs e)
        {
            if (_syncDBContext == null)
            {
                _syncDBConnection = new SQLiteConnection(buildSyncDBConnectionString());
                _syncDBContext = new SyncDBTreminalContext(_syncDBConnection);
                _syncDBContext.Database.Initialize(false);
                // The map comes from the stored rows, so events can be tied to people before any
                // sync in this session.
                _employeeToUserGuid = new ConcurrentDictionary<int, Guid>(_syncDBContext.Users
                    .ToDictionary(k => k.Employee, v => v.Guid));
            }

            base.onDeviceLinkOk(sender, e);
            // When the root asks for it, configuration is read on connect in read mode, followed
            // by an abilities request.
            bool readCfg = GetParent<Root>().NeedReadCfgWhenConnected(CoreId);
            if (readCfg)
            {
                SendSysMessage(Resources.ReadConfigurationCommandsQueued);
                _cfgHelper.Clear(CollectMode.ReadPending);
                readConfiguration();
                transport.EnqueueAction(new GetACSAbility(this, Resources.EchoHostAbilityRequest));
            }
        }

        /// <summary>
        /// Putting the helper back to Free drops any half-collected configuration, so a new read or
        /// write is accepted after reconnect.
        /// </summary>
        protected override void onDeviceLinkLost(object sender, DeviceLinkLostArgs e)
        {
            base.onDeviceLinkLost(sender, e);
            _cfgHelper.Clear(CollectMode.Free);
        }

        /// <summary>
        /// True only for MAJOR_EVENT minors listed below, each a pass by some verify method.
        /// Denials and other event classes give false.
        /// </summary>
        private static bool isAccessInOutEvent(SDKLogMajorTypesEnum major, UInt32 minor)
        {
            if (major != SDKLogMajorTypesEnum.MAJOR_EVENT)
            {
                return false;
            }
            switch ((EventMinorEventEnum)minor)
            {
                case EventMinorEventEnum.LEGAL_CARD_PASS:
                case EventMinorEventEnum.CARD_AND_PSW_PASS:
                case EventMinorEventEnum.FINGERPRINT_COMPARE_PASS:
                case EventMinorEventEnum.CARD_FINGERPRINT_VERIFY_PASS:
                case EventMinorEventEnum.CARD_FINGERPRINT_PASSWD_VERIFY_PASS:
                case EventMinorEventEnum.FINGERPRINT_PASSWD_VERIFY_PASS:
                case EventMinorEventEnum.FACE_AND_FP_VERIFY_PASS:
                case EventMinorEventEnum.FACE_AND_PW_VERIFY_PASS:
                case EventMinorEventEnum.FACE_AND_CARD_VERIFY_PASS:
                case EventMinorEventEnum.FACE_AND_PW_AND_FP_VERIFY_PASS:
                case EventMinorEventEnum.FACE_CARD_AND_FP_VERIFY_PASS:
                case EventMinorEventEnum.EMPLOYEENO_AND_FP_VERIFY_PASS:
                case EventMinorEventEnum.EMPLOYEENO_AND_FP_AND_PW_VERIFY_PASS:
                case EventMinorEventEnum.FACE_VERIFY_PASS:
                case EventMinorEventEnum.EMPLOYEENO_AND_FACE_VERIFY_PASS:
                case EventMinorEventEnum.EMPLOYEENO_AND_PW_PASS:
                case EventMinorEventEnum.PEOPLE_AND_ID_CARD_COMPARE_PASS:
                case EventMinorEventEnum.COMBINED_VERIFY_PASS:
                case EventMinorEventEnum.PASSWD_VERIFY_PASS:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The ISAPI path sets no extra info, so exInfoString is always null. Reader 1 of a door
        /// counts as entry and any other reader as exit. Other events get a code made from major
        /// and minor in four hex digits each: major 0x5 with minor 0x4B gives "EVENT0005004B".
        /// </summary>
        private static string getMessageISAPIAction(HikTreeBase eventObject, AccessControllerEventData specData,
            out string exInfoString)
        {
            exInfoString = null;
            if (eventObject != null && eventObject is KBaseReader && isAccessInOutEvent(
                    specData.MajorEventType, specData.SubEventType))
            {
                return ((eventObject as KBaseReader).LocalNumber == 1) ? "ACCESS_IN" : "ACCESS_OUT1";
            }
            return string.Format("EVENT{0:X4}{1:X4}", (UInt32)specData.MajorEventType, specData.SubEventType);
        }

        /// <summary>
        /// Chooses the message action for an SDK event and fills extra parameters, each as a raw
        /// value and an optional display text.
        /// </summary>
        private static string getMessageSDKAction(HikTreeBase eventObject, DeviceEventArgs e,
            out Dictionary<string, Tuple<object, string>> exInfoNameToValue)
        {
            exInfoNameToValue = new Dictionary<string, Tuple<object, string>>();
            switch (e.EventInfo.struAcsEventInfo.byMask)
            {
                case WearMaskEnum.NO:
                    exInfoNameToValue["mask"] = new Tuple<object, string>(0, "Mask: no");
                    break;
                case WearMaskEnum.YES:
                    exInfoNameToValue["mask"] = new Tuple<object, string>(1, "Mask: yes");
                    break;
            }
            bool isReaderEvent = eventObject != null && eventObject is KBaseReader;
            // Temperature is reported only for reader events with the extended block present and a
            // reading of at least 31. Lower readings add nothing.
            if (isReaderEvent && e.EventInfo.byAcsEventInfoExtendV20 == 1)
            {
                NET_DVR_ACS_EVENT_INFO_EXTEND_V20 extData = MarshalUtils.GetStructure
                    <NET_DVR_ACS_EVENT_INFO_EXTEND_V20>(e.EventInfo.pAcsEventInfoExtendV20);
                if (extData.fCurrTemperature >= 31)
                {
                    string tempString;
                    switch (extData.byThermometryUnit)
                    {
                        case ThermometryUnit.CELSIUS:
                            tempString = "°C";
                            break;
                        case ThermometryUnit.FAHRENHEIT:
                            tempString = "°F";
                            break;
                        case ThermometryUnit.KELVIN:
                            tempString = "K";
                            break;
                        default:
                            tempString = string.Empty;
                            break;
                    }
                    exInfoNameToValue["temperature"] = new Tuple<object, string>(extData.fCurrTemperature,
                        string.Format("{0:F1}{1}", extData.fCurrTemperature, tempString));
                    exInfoNameToValue["temp_unit"] = new Tuple<object, string>((byte)extData.byThermometryUnit, string.Empty);
                    exInfoNameToValue["is_abnormal"] = new Tuple<object, string>(
                        extData.byIsAbnomalTemperature == ByteToBoolEnum.YES ? 1 : 0,
                        extData.byIsAbnomalTemperature == ByteToBoolEnum.YES
                        ? "Temp Alarm!" : string.Empty);
                }
            }

            if (isReaderEvent && isAccessInOutEvent(e.EventInfo.dwMajor, e.EventInfo.dwMinor))
            {
                // Check-out, break-out and overtime-out statuses flip the direction, and
                // dir_invert flips it once more. Example: reader 1 with CHECK_OUT gives
                // ACCESS_OUT1, and with dir_invert set to "1" it gives ACCESS_IN again. The
                // attendance codes sent are 1 check-in, 2 check-out, 3 break-out, 4 break-in, 5
                // overtime in, 6 overtime out.
                bool isInbound = (eventObject as KBaseReader).LocalNumber == 1;
                if (e.EventInfo.byAcsEventInfoExtend == 1) // 有部分事件有效
                {
                    NET_DVR_ACS_EVENT_INFO_EXTEND data
                        = MarshalUtils.GetStructure<NET_DVR_ACS_EVENT_INFO_EXTEND>
                            (e.EventInfo.pAcsEventInfoExtend);
                    if (data.byAttendanceStatus == AttendanceStatus.CHECK_IN)
                    {
                        exInfoNameToValue["attendance_status"] = new Tuple<object, string>(1,
                            QuadeDor.veldedor_run.Properties.Resources.AttendanceCheckIn);
                    }
                    else if (data.byAttendanceStatus == AttendanceStatus.CHECK_OUT)
                    {
                        isInbound = !isInbound;
                        exInfoNameToValue["attendance_status"] = new Tuple<object, string>(2,
                            QuadeDor.veldedor_run.Properties.Resources.AttendanceCheckOut);
                    }
                    else if (data.byAttendanceStatus == AttendanceStatus.BREAK_IN)
                    {
                        exInfoNameToValue["attendance_status"] = new Tuple<object, string>(4,
                            QuadeDor.veldedor_run.Properties.Resources.AttendanceBreakIn);
                    }
                    else if (data.byAttendanceStatus == AttendanceStatus.BREAK_OUT)
                    {
                        isInbound = !isInbound;
                        exInfoNameToValue["attendance_status"] = new Tuple<object, string>(3,
                            QuadeDor.veldedor_run.Properties.Resources.AttendanceBreakOut);
                    }
                    else if (data.byAttendanceStatus == AttendanceStatus.OVERTIME_IN)
                    {
                        exInfoNameToValue["attendance_status"] = new Tuple<object, string>(5,
                            QuadeDor.veldedor_run.Properties.Resources.AttendanceOvertimeIn);
                    }
                    else if (data.byAttendanceStatus == AttendanceStatus.OVERTIME_OUT)
                    {
                        exInfoNameToValue["attendance_status"] = new Tuple<object, string>(6,
                            QuadeDor.veldedor_run.Properties.Resources.AttendanceOvertimeOut);
                        isInbound = !isInbound;
                    }
                }
                // direction invert option
                if (isReaderEvent && eventObject.DrarerexParams.GetParam("dir_invert") == "1")
                {
                    isInbound = !isInbound;
                }
                return isInbound ? "ACCESS_IN" : "ACCESS_OUT1";
            }
            return string.Format("EVENT{0:X4}{1:X4}", (UInt32)e.EventInfo.dwMajor, e.EventInfo.dwMinor);
        }

        /// <summary>
        /// Fills a temperature message from ISAPI string fields, using the same parameter names and
        /// unit numbers as the SDK path. Unknown units get no suffix and unit 255. Mask values
        /// other than "yes" and "no" add nothing.
        /// </summary>
        private void fillISAPITempParamsMessage(Msg temperatureEvent, float temperature,
            string thermometryUnit, bool isAbnormal, string mask)
        {
            var exInfoNameToValue = new Dictionary<string, Tuple<object, string>>();
            switch (mask)
            {
                case "no":
                    exInfoNameToValue["mask"] = new Tuple<object, string>(0 /*0 for no*/, "Mask: no");
                    break;
                case "yes":
                    exInfoNameToValue["mask"] = new Tuple<object, string>(1 /*1 for yes*/, "Mask: yes");
                    break;
            }
            string tempString;
            byte tempUnitValue;
            switch (thermometryUnit)
            {
                case "celsius":
                    tempString = "°C";
                    tempUnitValue = 0 /*ThermometryUnit.CELSIUS*/;
                    break;
                case "fahrenheit":
                    tempString = "°F";
                    tempUnitValue = 1 /*ThermometryUnit.FAHRENHEIT*/;
                    break;
                case "kelvin":
                    tempString = "K";
                    tempUnitValue = 2 /*ThermometryUnit.KELVIN*/;
                    break;
                default:
                    tempString = string.Empty;
                    tempUnitValue = 255 /*ThermometryUnit.RESERVE*/;
                    break;
            }
            exInfoNameToValue["temperature"] = new Tuple<object, string>(temperature,
                string.Format("{0:F1}{1}", temperature, tempString));
            exInfoNameToValue["temp_unit"] = new Tuple<object, string>(tempUnitValue, string.Empty);
            exInfoNameToValue["is_abnormal"] = new Tuple<object, string>(isAbnormal ? 1 : 0,
                isAbnormal ? "Temp Alarm!" : string.Empty);
            if (exInfoNameToValue.Count > 0)
            {
                // param0 joins the non-empty display texts with ", ". A reading of 36.6 in celsius
                // that is not abnormal gives the text "36.6°C". Each key is also set with its raw
                // value.
                var sList = exInfoNameToValue
                    .Where(p => !string.IsNullOrWhiteSpace(p.Value.Item2))
                    .Select(p => p.Value.Item2).ToList();
                temperatureEvent.SetParam("param0", string.Join(", ", sList));
                foreach (var infoItem in exInfoNameToValue)
                {
                    temperatureEvent.SetParam(infoItem.Key, infoItem.Value.Item1);
                }
            }
        }

        /// <summary>
        /// Handles ISAPI push events. Temperature measurements become TEMPERATURE_ALARM or
        /// TEMPERATURE_LOG messages on this controller. Access controller events become messages on
        /// the resolved door or reader. Other types are only traced.
        /// </summary>
        private void onDeviceISAPIEvent(object sender, DeviceISAPIEventArgs e)
        {
            Trace.WriteLine(string.Format("hik: ISAPI: {0}", e.EventInfo.EventType));
            JToken temperatureToken, accessControllerToken;
            switch (e.EventInfo.EventType)
            {
                case "FaceTemperatureMeasurementEvent":
                    Trace.WriteLine("hik: ISAPI: FaceTemperatureMeasurementEvent begin");
                    if (e.EventInfo.SpecificEventData.TryGetValue(
                            "FaceTemperatureMeasurementEvent", out temperatureToken) && temperatureToken != null)
                    {
                        Trace.WriteLine("hik: ISAPI: FTM mid " + temperatureToken.ToString());
                        FaceTemperatureMeasurementData data = temperatureToken.ToObject<FaceTemperatureMeasurementData>();
                        if (data != null)
                        {
                            var temperatureEvent = new DRAREREX.Misc.Msg(CoreType, CoreId,
                                data.IsAbnormal ? "TEMPERATURE_ALARM" : "TEMPERATURE_LOG");
                            fillISAPITempParamsMessage(temperatureEvent,
                                data.Temperature, data.ThermometryUnit, data.IsAbnormal, data.Mask);
                            JaldeRen.TreeBase.SendMessage(temperatureEvent);
                        }
                    }
                    break;
                case "AccessControllerEvent":

                    Trace.WriteLine("hik: ISAPI: AccessControllerEvent begin");
                    if (e.EventInfo.SpecificEventData.TryGetValue(
                            "AccessControllerEvent", out accessControllerToken) && accessControllerToken != null)
                    {
                        Trace.WriteLine("hik: ISAPI: AccessControllerEvent begin mid");
                        AccessControllerEventData data = accessControllerToken.ToObject<AccessControllerEventData>();
                        Enum minorEvent;
                        HikTreeBase eventObject;
                        // ISAPI events carry only door and reader numbers, so input, output and
                        // case are passed as 0. A null payload, an unknown major type or an
                        // unknown object drops the event.
                        if (data == null || !tryGetMinorEventType(data.MajorEventType, data.SubEventType, out minorEvent)
                            || !tryGetEventObject(data.MajorEventType, minorEvent, data.DoorNumber,
                                data.CardReaderNumber, 0, 0, 0, out eventObject))
                        {
                            Trace.WriteLine("hik: ISAPI: AccessControllerEvent fail");
                            break;
                        }
                        var extraInfo = new StringBuilder(getCardTypeInfo(data.CardType));
                        // The minor name is sent only if its enum defines the value; otherwise the
                        // text "not defined!" is used.
                        bool isDefinedIgnored = Enum.IsDefined(minorEvent.GetType(), data.SubEventType);
                        string exInfoString;
                        var controllerEvent = new DRAREREX.Misc.Msg(eventObject.CoreType, eventObject.CoreId,
                            getMessageISAPIAction(eventObject, data, out exInfoString));
                        controllerEvent.SetParam("sdk_event_major_type", data.MajorEventType.ToString());
                        controllerEvent.SetParam("sdk_event_minor_type",
                            isDefinedIgnored ? minorEvent.ToString() : "not defined!");
                        if (!string.IsNullOrEmpty(exInfoString))
                        {
                            extraInfo.AppendFormat("{0}({1})", exInfoString);
                        }
                        if (data.Temperature != 0)
                        {
                            extraInfo.AppendFormat(" Temp: {0}", data.Temperature);
                        }
                        if (data.Mask == "no" || data.Mask == "yes")
                        {
                            extraInfo.AppendFormat(" Mask: {0}", data.Mask);
                        }
                        if (extraInfo.Length > 0)
                        {
                            controllerEvent.SetParam("param0", extraInfo.ToString());
                        }
                        // Employee 0 is passed, so the person can be found only through the card
                        // number.
                        checkEventUser(controllerEvent, eventObject, data.MajorEventType, minorEvent, data.Card, 0);
                        controllerEvent.SetParam("date", e.EventInfo.EventDateTime.ToString("dd-MM-yy"));
                        controllerEvent.SetParam("time", e.EventInfo.EventDateTime.ToString("HH:mm:ss"));
                        controllerEvent.SetParam("temperature", data.Temperature);
                        controllerEvent.SetParam("mask", data.Mask);
                        controllerEvent.SetParam("temp_unit", data.ThermometryUnit);
                        controllerEvent.SetParamInt("is_abnormal",
                            data.IsAbnormal ? 1 : 0);

                        JaldeRen.TreeBase.SendMessage(controllerEvent);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Casts the minor code to the enum of its major class. For an unknown major the out value
        /// gets a placeholder, since it must be assigned, and false is returned.
        /// </summary>
        private static bool tryGetMinorEventType(SDKLogMajorTypesEnum major, uint minor, out Enum minorEnum)
        {
            switch (major)
            {
                case SDKLogMajorTypesEnum.MAJOR_ALARM:
                    minorEnum = (AlarmMinorEventEnum)minor;
                    return true;
                case SDKLogMajorTypesEnum.MAJOR_EVENT:
                    minorEnum = (EventMinorEventEnum)minor;
                    return true;
                case SDKLogMajorTypesEnum.MAJOR_EXCEPTION:
                    minorEnum = (ExceptionMinorEventEnum)minor;
                    return true;
                case SDKLogMajorTypesEnum.MAJOR_OPERATION:
                    minorEnum = (OperationMinorEventEnum)minor;
                    return true;
                case SDKLogMajorTypesEnum.MAJOR_INFORMATION:
                    minorEnum = (InformationMinorEventEnum)minor;
                    return true;
                default:
                    minorEnum = AlarmMinorEventEnum.STRESS_ALARM;
                    System.Diagnostics.Trace.WriteLine(
                        string.Format("obvetix_hik: Wrong major event type {0}", (int)major));
                    return false;
            }
        }

        /// <summary>
        /// Picks the event's tree object: a door first, then a reader within that door; otherwise
        /// an input, output or case by number. All numbers zero mean the controller itself. A
        /// number with no matching child is traced and returns false.
        /// </summary>
        private bool tryGetEventObject(SDKLogMajorTypesEnum major, Enum minor,
            uint doorNumber, uint readerNumber, uint alarmInNumber, uint alarmOutNumber, uint caseNumber,
            out HikTreeBase eventObject)
        {
            eventObject = this;
            if (doorNumber > 0)
            {
                eventObject = FindFirstChild<KBaseDoor>(d => d.Number == doorNumber, false);
                if (eventObject == null)
                {
                    System.Diagnostics.Trace.WriteLine(
                        string.Format("obvetix_hik: Unknown event door! Number {0}, major {1}, minor {2}",
                                doorNumber, major, minor.ToString()));
                    return false;
                }
                if (readerNumber > 0)
                {
                    eventObject = eventObject.FindFirstChild<KBaseReader>(r => r.Number == readerNumber, false);
                    if (eventObject == null)
                    {
                        System.Diagnostics.Trace.WriteLine(
                            string.Format("obvetix_hik: Unknown event reader! Door {0}, Reader ({1}), major {2}, minor {3}",
                                    doorNumber, readerNumber, major, minor.ToString()));
                        return false;
                    }
                }
            }
            else if (alarmInNumber > 0)
            {
                eventObject = FindFirstChild<KBaseInput>(d => d.Number == alarmInNumber, false);
                if (eventObject == null)
                {
                    System.Diagnostics.Trace.WriteLine(
                        string.Format("obvetix_hik: Unknown event input! Number {0}, major {1}, minor {2}",
                                alarmInNumber, major, minor.ToString()));
                    return false;
                }
            }
            else if (alarmOutNumber > 0)
            {
                eventObject = FindFirstChild<KBaseOutput>(d => d.Number == alarmOutNumber, false);
                if (eventObject == null)
                {
                    System.Diagnostics.Trace.WriteLine(
                        string.Format("obvetix_hik: Unknown event output! Number {0}, major {1}, minor {2}",
                                alarmOutNumber, major, minor.ToString()));
                    return false;
                }
            }
            else if (caseNumber > 0)
            {
                eventObject = FindFirstChild<KBaseCase>(d => d.Number == caseNumber, false);
                if (eventObject == null)
                {
                    System.Diagnostics.Trace.WriteLine(
                        string.Format("obvetix_hik: Unknown event case! Number {0}, major {1}, minor {2}",
                                caseNumber, major, minor.ToString()));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only special card types get a text. Ordinary cards give an empty string, which callers
        /// treat as no extra info.
        /// </summary>
        private static string getCardTypeInfo(CardTypesEnum cardType)
        {
            switch (cardType)
            {
                case CardTypesEnum.PATROL_CARD:
                    return QuadeDor.veldedor_run.Properties.Resources.CardTypePatrolCard;
                case CardTypesEnum.CLIENT_CARD:
                    return QuadeDor.veldedor_run.Properties.Resources.CardTypeClientCard;
                case CardTypesEnum.DISABLE_CARD:
                    return QuadeDor.veldedor_run.Properties.Resources.CardTypeDisabledCard;
                case CardTypesEnum.STRESS_CARD:
                    return QuadeDor.veldedor_run.Properties.Resources.CardTypeStressCard;
                case CardTypesEnum.SUPER_CARD:
                    return QuadeDor.veldedor_run.Properties.Resources.CardTypeSuperCard;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Puts the person id in param1 and appends the full name to param0. Example: param0 "Temp
        /// Alarm!", name "Name" and surname "Surname" give "Temp Alarm!, Name Surname". An empty
        /// param0 gets just the name.
        /// </summary>
        private static void injectUserData(DRAREREX.Misc.Msg message, User user)
        {
            message.SetParam("param1", user.Id);
            string param0 = message.GetParam("param0");
            string name = user.Name;
            if (!string.IsNullOrWhiteSpace(user.ExtendedParams["surname"]))
            {
                name += (" " + user.ExtendedParams["surname"]);
            }
            if (!string.IsNullOrWhiteSpace(user.ExtendedParams["patronymic"]))
            {
                name += (" " + user.ExtendedParams["patronymic"]);
            }
            message.SetParam("param0", string.IsNullOrWhiteSpace(param0) ? name : param0 + ", " + name);
        }

        /// <summary>
        /// Adds person details to an event message. Null message, object or minor throws. A blank
        /// card makes the employee number the key; number 0, or an employee not in the map, adds
        /// nothing.
        /// </summary>
        private void checkEventUser(DRAREREX.Misc.Msg eventMessage, HikTreeBase eventObject,
            SDKLogMajorTypesEnum major, Enum minor, string cardNumber, UInt32 employee)
        {
            if (eventMessage == null)
            {
                throw new ArgumentNullException("eventMessage");
            }
            if (eventObject == null)
            {
                throw new ArgumentNullException("eventObject");
            }
            if (minor == null)
            {
                throw new ArgumentNullException("minor");
            }
            if (string.IsNullOrWhiteSpace(cardNumber))
            {
                if (employee == 0)
                {
                    return;
                }
                Guid guid;
                if (_employeeToUserGuid.TryGetValue((int)employee, out guid))
                {
                    var user = SprParser.Get().FindUserByGuid(guid);
                    if (user != null)
                    {
                        injectUserData(eventMessage, user);
                        return;
                    }
                }
            }
            else
            {
                // These two fixed card numbers are reported with the superpassword and duress
                // texts instead of a person.
                if (cardNumber == "18446744073709551613")
                {
                    eventMessage.SetParam("param0", QuadeDor.veldedor_run.Properties.Resources.SuperpasswordCode);
                    return;
                }
                else if (cardNumber == "18446744073709551614")
                {
                    eventMessage.SetParam("param0", QuadeDor.veldedor_run.Properties.Resources.DuressCode);
                    return;
                }
                User user = null;
                if (cardNumber.Length == 12)
                {
                    // visitor card
                    ulong cardNum;
                    // Example: "549755813893" parses to 128 shifted left by 32 plus 5, so the high
                    // part is 128 and the id is "5". It matches a person whose key, leading zeros
                    // removed, is "5", such as "0005".
                    if (ulong.TryParse(cardNumber, out cardNum) && (cardNum >> 32) == 128)
                    {
                        string idWithoutLeadingZeros = ((UInt32)(cardNum & 0xFFFFFFFF)).ToString();
                        user = SprParser.Get().IntellectUsers.AsParallel()
                            .FirstOrDefault(u => u.Key.TrimStart('0') == idWithoutLeadingZeros).Value;
                    }
                }
                else
                {
                    // Other card numbers are decoded by the card converter when one is set,
                    // facility and code are attached, and the person is looked up by the card.
                    var card = _cardConverter?.ConvertFrom(cardNumber);
                    if (card != null)
                    {
                        eventMessage.SetParam("facility_code", card.Facility);
                        eventMessage.SetParam("card", card.Code);
                    }
                    user = User.GetUserByCard(card);
                }
                if (user != null)
                {
                    injectUserData(eventMessage, user);
                    return;
                }
                // The unboxing cast holds because tryGetMinorEventType builds every MAJOR_EVENT
                // minor as EventMinorEventEnum. An unknown card on a reader with control_reader
                // "1" sends CARD_READED to the parent door. Otherwise the card, as
                // "(facility)code" or raw, is appended to param0.
                if (eventObject is KBaseReader && major == SDKLogMajorTypesEnum.MAJOR_EVENT 
                    && (EventMinorEventEnum)minor == EventMinorEventEnum.INVALID_CARD)
                {
                    var parsedCard = _cardConverter?.ConvertFrom(cardNumber);
                    if (eventObject.DrarerexParams.GetParam("control_reader") == "1")
                    {
                        var door = eventObject.GetParent<KBaseDoor>();
                        var cardMessage = new Msg(door.CoreType, door.CoreId, "CARD_READED");
                        if (parsedCard == null)
                        {
                            cardMessage.SetParam("param0", "Unrecognized. " + cardNumber);
                        }
                        else
                        {
                            cardMessage.SetParam("facility_code", parsedCard.Facility);
                            cardMessage.SetParam("card", parsedCard.Code);
                        }
                        JaldeRen.TreeBase.SendMessage(cardMessage);
                    }
                    else
                    {
                        string[] strs =
                        {
                            eventMessage.GetParam("param0"),
                            parsedCard == null ? cardNumber : "(" + parsedCard.Facility + ")" + parsedCard.Code
                        };
                        eventMessage.SetParam("param0", string.Join(", ",
                            strs.Where(s => !string.IsNullOrEmpty(s))));
                    }
                }
            }
        }

        /// <summary>
        /// Handles SDK events: it resolves the minor type and the tree object, builds the message,
        /// adds card-type and extra info, fills person data and sets the event time. Unknown majors
        /// or objects drop the event.
        /// </summary>
        private void onDeviceSDKEvent(object sender, DeviceEventArgs e)
        {
            Enum minorEnum;
            if (!tryGetMinorEventType(e.EventInfo.dwMajor, e.EventInfo.dwMinor, out minorEnum))
            {
                return;
            }
            HikTreeBase eventObject;
            if (!tryGetEventObject(e.EventInfo.dwMajor, minorEnum, e.EventInfo.struAcsEventInfo.dwDoorNo,
                e.EventInfo.struAcsEventInfo.dwCardReaderNo, e.EventInfo.struAcsEventInfo.dwAlarmInNo,
                e.EventInfo.struAcsEventInfo.dwAlarmOutNo, e.EventInfo.struAcsEventInfo.dwCaseSensorNo,
                out eventObject))
            {
                return;
            }
            var extraInfo = getCardTypeInfo(e.EventInfo.struAcsEventInfo.byCardType);
            bool isDefinedIgnored = Enum.IsDefined(minorEnum.GetType(), e.EventInfo.dwMinor);
            Dictionary<string, Tuple<object, string>> exInfoNameToValue;
            var controllerEvent = new DRAREREX.Misc.Msg(eventObject.CoreType, eventObject.CoreId,
                getMessageSDKAction(eventObject, e, out exInfoNameToValue));
            controllerEvent.SetParam("sdk_event_major_type", e.EventInfo.dwMajor.ToString());
            controllerEvent.SetParam("sdk_event_minor_type",
                isDefinedIgnored ? minorEnum.ToString() : "not defined!");
            var dt = e.EventInfo.struTime.GetDateTime();
            // The card-type text comes first in param0, then the extra display texts, joined with
            // ", ". Raw values are also set under their own keys.
            if (exInfoNameToValue != null && exInfoNameToValue.Count > 0)
            {
                var sList = exInfoNameToValue.Where(p => !string.IsNullOrWhiteSpace(p.Value.Item2))
                    .Select(p => p.Value.Item2).ToList();
                if (!string.IsNullOrWhiteSpace(extraInfo))
                {
                    sList.Insert(0, extraInfo);
                }
                extraInfo = string.Join(", ", sList);
                foreach (var infoItem in exInfoNameToValue)
                {
                    controllerEvent.SetParam(infoItem.Key, infoItem.Value.Item1);
                }
            }
            if (!string.IsNullOrWhiteSpace(extraInfo))
            {
                controllerEvent.SetParam("param0", extraInfo);
            }
            // Card bytes become a string, and the employee number is used only when that string is
            // blank.
            checkEventUser(controllerEvent, eventObject, e.EventInfo.dwMajor, minorEnum,
                Utils.ByteArrayToString(e.EventInfo.struAcsEventInfo.byCardNo), e.EventInfo.struAcsEventInfo.dwEmployeeNo);

            controllerEvent.SetParam("date", dt.ToString("dd-MM-yy"));
            controllerEvent.SetParam("time", dt.ToString("HH:mm:ss"));
            JaldeRen.TreeBase.SendMessage(controllerEvent);
        }

        /// <summary>
        /// READ_CFG and WRITE_CFG both start by reading the configuration. A write is built only
        /// when the read completes in preProcessActionResult. A request while another is in
        /// progress is refused with a message.
        /// </summary>
        protected override void onCustomMessage(DRAREREX.Misc.Msg message)
        {
            switch (message.Action)
            {
                case "READ_CFG":
                case "WRITE_CFG":
                    if (_cfgHelper.Mode != CollectMode.Free)
                    {
                        SendSysMessage(Resources.ConfigurationInProgress);
                        return;
                    }
                    _cfgHelper.Clear(message.Action == "READ_CFG" ? CollectMode.ReadPending : CollectMode.WritePending);
                    readConfiguration();
                    break;
                case "UPDATE_INFO":
                    // The configuration is refreshed before the abilities text and serial are
                    // read.
                    GetTransport().GetDeviceConfig();
                    base.UpdateObject(new Dictionary<string, object>
                    {
                        { "info_text", GetTransport().GetAbilitiesReadableInfo() },
                        { "info_serial", GetSerial() }
                    });
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Queues reads of every configuration part the abilities report; the results go to
        /// preProcessActionResult. Doors and readers are numbered from 1, inputs and outputs from
        /// 0. Example: 2 doors with 2 readers each give 4 readers, and each reader gets a config,
        /// an APB and a schedule request.
        /// </summary>
        private void readConfiguration()
        {
            transport.GetDeviceConfig();
            DeviceAbilityData abilities = GetTransport().Abilities;
            if (abilities == null)
            {
                return;
            }
            var actions = new List<SDKAction>();
            actions.AddRange(Enumerable.Range(1, abilities.DoorsCount)
                .Select(n => new GetDoorConfig(this, n, Resources.EchoReadingDoorConfiguration)));
            int totalReaders = abilities.ReadersPerDoor * abilities.DoorsCount;
            actions.AddRange(Enumerable.Range(1, totalReaders)
                .Select(n => new GetReaderConfig(this, n, Resources.EchoReadingReaderConfiguration)));
            actions.AddRange(Enumerable.Range(1, totalReaders)
                .Select(n => new GetReaderAPBConfig(this, n, Resources.EchoReadingReaderAPBConfiguration)));
            actions.AddRange(Enumerable.Range(1, totalReaders)
                .Select(n => new GetReaderScheduleAction(this, n, Resources.EchoReadingReaderScheduleAction)));
            if (!string.IsNullOrWhiteSpace(InputType))
            {
                actions.AddRange(Enumerable.Range(0, abilities.InputsCount)
                    .Select(n => new GetInputConfig(this, n, Resources.EchoReadingInputConfiguration)));
            }
            if (abilities.OutputsCount > 0)
            {
                if (ISAPISupport)
                {
                    actions.AddRange(Enumerable.Range(0, abilities.OutputsCount)
                        .Select(n => new ISAPIGet<AlarmOutInternal>(this,
                            string.Format(ISAPIURLs.GET_ALARM_OUT_CFG_SINGLE_URL, n),
                            Resources.EchoReadingOutputConfiguration)));
                }
                else
                {
                    actions.AddRange(Enumerable.Range(0, abilities.OutputsCount)
                        .Select(n => new GetOutputConfig(this, n, Resources.EchoReadingOutputConfiguration)));
                }
            }
            if (abilities.MultiDoorInterlockSupported)
            {
                actions.Add(new GetInterlockConfig(this, Resources.EchoReadingInterlockConfiguration));
            }
            // ISAPI groups are addressed from 1 in the URL, though the range starts at 0. SDK
            // groups are requested from 1 to MaxGroup.
            if (!string.IsNullOrWhiteSpace(CardGroupType) && abilities.MaxGroup > 0)
            {
                if (ISAPISupport)
                {
                    actions.AddRange(Enumerable.Range(0, abilities.MaxGroup)
                        .Select(n => new ISAPIGet<GroupCfgRoot>(this,
                            string.Format(ISAPIURLs.GET_GROUP_CFG_SINGLE_URL, n + 1),
                            Resources.EchoReadingOutputConfiguration)));
                }
                else
                {
                    actions.AddRange(Enumerable.Range(1, abilities.MaxGroup)
                        .Select(n => new GetGroupConfig(this, n, Resources.EchoReadingGroupConfiguration)));
                }
            }
            // The APB request is added last and carries the end marker that preProcessActionResult
            // waits for.
            actions.Add(new GetAPBConfig(this, Resources.EchoReadingAPBConfiguration));
            actions.Last().ServiceData = new GetCfgEndsServiceData(Resources.EchoConfigurationReceived);
            transport.EnqueueActions(actions);
        }
    }
}
