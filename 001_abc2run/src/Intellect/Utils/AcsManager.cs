/*
 * Converts the platform's schedules, access levels and users into controller records and wraps
 * them in AcsCommand objects. The dataProvider tables keep the mapping from platform numbers and
 * card strings to controller addresses. WriteAll rebuilds everything. It clears the three mapping
 * tables, then places schedules, then levels, then cards, because each stage looks up the mappings
 * the stage before it wrote. The Add, Update and Remove methods change one item: they look up or
 * allocate its address, build a command, and store or drop the mapping only when a command was
 * produced. UpdateTimeZone and UpdateAccessLevel also recheck dependent levels and cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tuple = System.Tuple;
using Timezone = JaldeRen.Timezone;
using Level = JaldeRen.Level;
using User = JaldeRen.User;
using IV7Options = abc_2_run.Communication.IAbcOptions;
using Resources = abc_2_run.abc_2_run.Properties.Resources;

namespace abc_2_run.Intellect.Utils
{
    /// <summary>
    /// Instances hold no state besides WriteExpiredCard. All address mappings live in the
    /// dataProvider tables passed to each call, and the full platform collections are read from
    /// JaldeRen.SprParser.Get() on each call.
    /// </summary>
    internal class AcsManager
    {
        /// <summary>
        /// Stride of day-schedule addresses per schedule. createEmptyDayScheduleList,
        /// createDayScheduleArray and createTimeZone use a literal 7 for the same stride, so all of
        /// them must change together with this constant.
        /// </summary>
        private const int DAY_IN_WEEK = 7;
        /// <summary>
        /// Cap on how many weekly schedules are assigned controller addresses. With seven
        /// day-schedule slots per schedule, 18 schedules use addresses 0..125, which fits the
        /// 128-entry day-schedule table.
        /// </summary>
        private const int REAL_NUMBER_TIME_ZONE = 18;

        /// <summary>
        /// Запись карточек с истёкшей датой активации
        /// </summary>
        internal bool WriteExpiredCard { get; set; }

        public AcsManager()
        {
            WriteExpiredCard = false;
        }

        /// <summary>
        /// Builds one AcsWriteAllCommand that describes the whole controller image: schedules,
        /// access levels and cards, padded with empty entries up to the table sizes. The mapping
        /// tables are rebuilt from scratch as a side effect. The list returned always holds exactly
        /// that one command, even when nothing was placed.
        /// </summary>
        public List<AcsCommand> WriteAll(
            List<Objects.ArcReaderIntellectObject> arcReaderIntellectObjectList,
            Byte ramMap,
            IV7Options abcOptions,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            if (arcReaderIntellectObjectList == null)
            {
               throw new  ArgumentNullException("arcReaderIntellectObjectList");
            }

            if (abcOptions == null)
            {
                 throw new ArgumentNullException("abcOptions");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }

            var acsCommandList = new List<AcsCommand>();

            // A single AbcAcs object collects every table. It is handed to the command at the end,
            // so the lists set on it below are its only content.
            var acs = new Communication.AbcAcs();

            var timeAssociationList = new List<TimeZoneAssociation>();
            var levelAssociationList = new List<AccessLevelAssociation>();
            var cardAssociationList = new List<CardAssociation>();

            // Clearing all three tables first means the later lookups in createAbcAccessLevel and
            // createAbcCard see only mappings made during this call. It also lets the address
            // generators start from an empty table.
            dataProvider.GetTable<TimeZoneAssociation>().RemoveAll();
            dataProvider.GetTable<AccessLevelAssociation>().RemoveAll();
            dataProvider.GetTable<CardAssociation>().RemoveAll();

            //Добавление расписаний расписаний доступа
            acs.DayScheduleList = new List<Communication.AbcDaySchedule>();
            // Starts with 256 entries all set to 128. Only the entries for placed schedules are
            // overwritten below; every other entry keeps 128.
            acs.DayScheduleArray = Enumerable.Range(0, 256).Select(x => (byte)128).ToList();
            acs.TimeZoneList = new List<Communication.AbcTimeZone>();
            acs.TimeZoneCorrectList = new List<Communication.AbcTimeZoneCorrect>();
            // Advances only when a schedule is actually stored, so a skipped schedule leaves its
            // slot for the next one. Example: platform schedule A has no intervals and schedule B
            // has some; B gets address 0 and day schedules 0..6.
            int timeZoneAddress = 0;
            if (abcOptions.SupportTimeZones)
            {
                foreach (var timeZone in JaldeRen.SprParser.Get().IntellectTimeZones.Values)
                {
                    // Stops once 18 schedules are placed. Any further schedules in the platform
                    // data are left out of the controller and get no association.
                    if (timeZoneAddress >= REAL_NUMBER_TIME_ZONE)
                    {
                        break;
                    }

                    // Null means no weekday of the schedule has any interval. Such a schedule gets
                    // no address and no mapping, so any level point that uses it later resolves to
                    // Never.
                    List<Communication.AbcDaySchedule> dayScheduleList = createDayScheduleList(timeZone, (byte)timeZoneAddress);
                    if (dayScheduleList != null)
                    {
                        var arrayInfo = createDayScheduleArray((byte)timeZoneAddress);
                        var timeZoneAbc = createTimeZone((byte)timeZoneAddress);
                        var timeAssociation = new TimeZoneAssociation(timeZone.Number, (byte)timeZoneAddress);

                        // The controller records are added only when the table accepts the
                        // mapping. A rejected mapping leaves both the lists and timeZoneAddress
                        // unchanged.
                        if (dataProvider.GetTable<TimeZoneAssociation>().Add(timeAssociation))
                        {
                            acs.DayScheduleList.AddRange(dayScheduleList);
                            // Copies the seven day-schedule indices into the array at the
                            // schedule's base. Example: address 2 writes values 14..20 into
                            // entries 14..20.
                            for (int i = 0; i < arrayInfo.Item2.Count; i++)
                            {
                                acs.DayScheduleArray[arrayInfo.Item1 + i] = arrayInfo.Item2[i];
                            }

                            acs.TimeZoneList.Add(timeZoneAbc);

                            timeAssociationList.Add(timeAssociation);

                            timeZoneAddress++;
                        }
                    }
                }

                // Pads the day-schedule list so that every address 0..127 has a record. Addresses
                // that no placed schedule uses get four blank intervals.
                for (int address = 0; address < 128; address++)
                {
                    if (!acs.DayScheduleList.Any(x => x.Address == address))
                    {
                        acs.DayScheduleList.Add(createEmptyDaySchedule((byte)address));
                    }
                }

                // Pads the schedule list to 64 records. Addresses 0..17 may already be taken by
                // placed schedules; the rest get the fixed empty values from createEmptyTimeZone.
                for (int address = 0; address < 64; address++)
                {
                    if (!acs.TimeZoneList.Any(x => x.Address == address))
                    {
                        acs.TimeZoneList.Add(createEmptyTimeZone((byte)address));
                    }
                }

                // Nothing adds correction records before this loop, so all 64 records are empty
                // ones. When SupportTimeZones is false, this list, the schedule list and the
                // day-schedule list all stay empty.
                for (int address = 0; address < 64; address++)
                {
                    if (!acs.TimeZoneCorrectList.Any(x => x.Address == address))
                    {
                        acs.TimeZoneCorrectList.Add(createEmptyTimeZoneCorrect((byte)address));
                    }
                }
            }

            //Добавление уровней доступа
            acs.AccessLevelList = new List<Communication.AbcAccessLevel>();
            acs.LiftAccessLevelList = new List<Communication.AbcLiftAccessLevel>();
            int accessLevelAddress = 0;
            // Levels are placed after schedules because createAbcAccessLevel resolves each point's
            // schedule through the TimeZoneAssociation table filled above.
            foreach (var accessLevel in JaldeRen.SprParser.Get().IntellectLevels.Values)
            {
                // Caps levels at 256 so the byte cast below cannot wrap. Any later levels are left
                // off the controller, and cards that depend only on them will find no level
                // mapping.
                if (accessLevelAddress >= 256)
                {
                    break;
                }

                // Null means no access point of this level grants access, either Always or through
                // a placed schedule. The level is then skipped without using an address.
                var accessLevelAbc = createAbcAccessLevel(accessLevel, (byte)accessLevelAddress, arcReaderIntellectObjectList, abcOptions, dataProvider);
                if (accessLevelAbc != null)
                {
                    AccessLevelAssociation levelAssociation = new AccessLevelAssociation(accessLevel.Number, (byte)accessLevelAddress);
                    if (dataProvider.GetTable<AccessLevelAssociation>().Add(levelAssociation))
                    {
                        acs.AccessLevelList.Add(accessLevelAbc);
                        levelAssociationList.Add(levelAssociation);

                        accessLevelAddress++;
                    }
                }
            }

            // Fills every level address not taken with a Nowhere level, so the controller always
            // receives 256 level records.
            for (int address = 0; address < 256; address++)
            {
                if (!acs.AccessLevelList.Any(x => x.Address == address))
                {
                    acs.AccessLevelList.Add(Communication.AbcAccessLevel.CreateNowhere((byte)address));
                }
            }

            // Nothing adds lift levels elsewhere, so all 256 lift levels are created as Never.
            for (int address = 0; address < 256; address++)
            {
                if (!acs.LiftAccessLevelList.Any(x => x.Address == address))
                {
                    acs.LiftAccessLevelList.Add(Communication.AbcLiftAccessLevel.createNever((byte)address));
                }
            }

            acs.CardList = new List<Tuple<byte, byte, Communication.AbcCard>>();
            // Bank count for this RAM layout. The card placement generator uses it to choose a
            // bank and record for each card.
            int cardAvailableToBank = abcOptions.GetNumberOfBanksCards(ramMap);

            // Cards go last because createAbcCard looks up the user's levels in the
            // AccessLevelAssociation table built just above.
            foreach (var user in JaldeRen.SprParser.Get().IntellectUsers.Values)
            {
                for (int cardIndex = 0; cardIndex < user.Cards.Count; cardIndex++)
                {
                    // Null when a card string does not parse, the user is expired (unless
                    // WriteExpiredCard), never-level, blocked, or has no mapped level. Such a card
                    // is simply not written.
                    Communication.AbcCard abcCard = createAbcCard(user, cardIndex, dataProvider);
                    if (abcCard != null)
                    {
                        // The generator reads the card table as filled so far, so earlier cards of
                        // this loop are visible to it when it picks a position. Null means the
                        // card could not be placed and it is skipped.
                        CardPositionDeviceIndex deviceIndex = AcsDeviceIdGenerator.CardPositionDevice(
                            dataProvider.GetTable<CardAssociation>(),
                            abcCard.Code,
                            cardAvailableToBank);

                        if (deviceIndex != null)
                        {
                            // Each mapping keeps both the platform strings, used as the lookup
                            // index, and the parsed device facility and code, used later to
                            // address removals.
                            var cardAssociation = new CardAssociation(
                                user.Id,
                                user.Cards[cardIndex].Facility,
                                user.Cards[cardIndex].Code,
                                abcCard.Facility,
                                abcCard.Code,
                                deviceIndex.DeviceBank,
                                deviceIndex.DeviceRecord,
                                AcsNameGenerator.Card(user, cardIndex));

                            // A card reaches the controller only if its mapping is accepted. The
                            // tuple keeps the bank and record next to the card record.
                            if (dataProvider.GetTable<CardAssociation>().Add(cardAssociation))
                            {
                                acs.CardList.Add(Tuple.Create(deviceIndex.DeviceBank, deviceIndex.DeviceRecord, abcCard));
                                cardAssociationList.Add(cardAssociation);
                            }
                        }
                    }
                }
            }

            // The summary counts only items whose mappings were stored. Padding entries are not
            // counted.
            string message = String.Format(
                Resources.WriteUsersInfo,
                timeAssociationList.Count,
                levelAssociationList.Count,
                cardAssociationList.Count);
            acsCommandList.Add(new AcsWriteAllCommand(message, acs, timeAssociationList, levelAssociationList, cardAssociationList));

            return acsCommandList;
        }

        #region TimeZone

        /// <summary>
        /// Adds a schedule, or refreshes it in place when the schedule is already mapped. Returns
        /// an empty list when schedules are unsupported or no command could be built.
        /// </summary>
        public List<AcsCommand> AddTimeZone(
            Timezone timeZone,
            Communication.IAbcOptions abcOptions,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            if (timeZone == null)
            {
                throw new ArgumentNullException("timeZone");
            }

            if (abcOptions == null)
            {
                throw new ArgumentNullException("abcOptions");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("associationStorage");
            }

            var acsCommandList = new List<AcsCommand>();

            if (abcOptions.SupportTimeZones)
            {
                // Found means the schedule already has a controller address. It is rewritten at
                // that same address instead of receiving a new one.
                TimeZoneAssociation association =
                    dataProvider.GetTable<TimeZoneAssociation>().FindByIndex(new TimeZoneIntellectIndex(timeZone.Number));

                if (association == null)
                {
                    // The address is reserved only by storing the mapping after a successful
                    // build. A null command (no free address or no intervals) leaves the table
                    // unchanged.
                    AcsAddTimeZoneCommand commandAdd = addTimeZone(timeZone, dataProvider);
                    if (commandAdd != null && dataProvider.GetTable<TimeZoneAssociation>().Add(commandAdd.Association))
                    {
                        acsCommandList.Add(commandAdd);
                    }
                }
                else
                {
                    // If the updated schedule now has no intervals, updateTimeZone returns null.
                    // No command is produced in that case, and the existing mapping stays.
                    AcsUpdateTimeZoneCommand commandUpdate = updateTimeZone(timeZone, association.DeviceId, dataProvider);
                    if (commandUpdate != null)
                    {
                        acsCommandList.Add(commandUpdate);
                    }
                }
            }

            return acsCommandList;
        }

        /// <summary>
        /// Rewrites a schedule and ripples the change into levels and cards. Only newTimeZone is
        /// used after the null checks; oldTimeZone is only validated.
        /// </summary>
        public List<AcsCommand> UpdateTimeZone(
            Timezone oldTimeZone,
            Timezone newTimeZone,
            List<Objects.ArcReaderIntellectObject> arcReaderIntellectObjectList,
            byte ramMap,
            Communication.IAbcOptions options,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            if (oldTimeZone == null)
            {
                throw new ArgumentNullException("oldTimeZone");
            }

            if (newTimeZone == null)
            {
                throw new ArgumentNullException("newTimeZone");
            }

            if (arcReaderIntellectObjectList == null)
            {
                throw new ArgumentNullException("arcReaderIntellectObjectList");
            }

            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }

            var acsCommandList = new List<AcsCommand>();

            if (options.SupportTimeZones)
            {
                // A mapped schedule is either rewritten or removed. An unmapped one is offered as
                // a new schedule.
                TimeZoneAssociation association =
                    dataProvider.GetTable<TimeZoneAssociation>().FindByIndex(new TimeZoneIntellectIndex(newTimeZone.Number));
                if (association != null)
                {
                    // Success means the schedule still has intervals and keeps its address.
                    AcsUpdateTimeZoneCommand updateCommand = updateTimeZone(newTimeZone, association.DeviceId, dataProvider);
                    if (updateCommand != null)
                    {
                        acsCommandList.Add(updateCommand);
                    }
                    else
                    {
                        // Reached when the schedule no longer has any interval. Its day schedules
                        // are blanked and the mapping is dropped, so later level builds no longer
                        // find it.
                        AcsRemoveTimeZoneCommand removeCommand = removeTimeZone(newTimeZone, association.DeviceId, dataProvider);
                        if (removeCommand != null &&
                            dataProvider.GetTable<TimeZoneAssociation>().RemoveByIndex(removeCommand.IntellectIndex) != null)
                        {
                            acsCommandList.Add(removeCommand);

                            // Once the mapping is gone, levels that relied only on this schedule
                            // stop qualifying and are removed together with their mappings.
                            var levelCommandList = checkAndRemoveAccessLevels(
                                arcReaderIntellectObjectList,
                                options,
                                dataProvider);

                            // Cards are rechecked only when some level was actually removed,
                            // because otherwise no card can have lost its level.
                            if (levelCommandList.Count > 0)
                            {
                                acsCommandList.AddRange(levelCommandList);

                                acsCommandList.AddRange(checkAndRemoveCards(
                                    options.GetNumberOfBanksCards(ramMap),
                                    dataProvider));
                            }
                        }
                    }
                }
                else
                {
                    // The schedule may now have intervals where before it had none, so it is added
                    // with a freshly allocated address.
                    AcsAddTimeZoneCommand addCommand = addTimeZone(newTimeZone, dataProvider);
                    if (addCommand != null &&
                        dataProvider.GetTable<TimeZoneAssociation>().Add(addCommand.Association))
                    {
                        acsCommandList.Add(addCommand);

                        // Levels that previously had no usable point may now qualify through the
                        // new schedule, so every unmapped level is tried again.
                        var levelCommandList = checkAndAddAccessLevels(
                            arcReaderIntellectObjectList,
                            options,
                            dataProvider);

                        // Cards are rechecked only when some level was added, since only then can
                        // a card newly find a mapped level.
                        if (levelCommandList.Count > 0)
                        {
                            acsCommandList.AddRange(levelCommandList);
                            acsCommandList.AddRange(checkAndAddCards(
                                options.GetNumberOfBanksCards(ramMap),
                                options,
                                dataProvider));
                        }
                    }
                }
            }

            return acsCommandList;
        }

        /// <summary>
        /// Drops the mapping before the command is built and uses the removed mapping's address.
        /// Levels and cards that referred to the schedule are not rechecked here.
        /// </summary>
        public List<AcsCommand> RemoveTimeZone(
            Timezone timeZone,
            Communication.IAbcOptions options,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            if (timeZone == null)
            {
                throw new ArgumentNullException("timeZone");
            }

            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }

            var acsCommandList = new List<AcsCommand>();

            if (options.SupportTimeZones)
            {
                // RemoveByIndex returns the removed mapping, or null when the schedule was never
                // placed, in which case nothing is emitted.
                TimeZoneAssociation association =
                    dataProvider.GetTable<TimeZoneAssociation>().RemoveByIndex(new TimeZoneIntellectIndex(timeZone.Number));
                if (association != null)
                {
                    AcsRemoveTimeZoneCommand removeCommand = removeTimeZone(timeZone, association.DeviceId, dataProvider);
                    if (removeCommand != null)
                    {
                        acsCommandList.Add(removeCommand);
                    }
                }
            }

            return acsCommandList;
        }

        #endregion TimeZone

        #region AccessLevel

        /// <summary>
        /// Adds a level, or rebuilds it at its existing address when it is already mapped.
        /// Dependent cards are not touched here.
        /// </summary>
        public List<AcsCommand> AddAccessLevel(
            Level accessLevel,
            List<Objects.ArcReaderIntellectObject> arcReaderIntellectObjectList,
            Communication.IAbcOptions abcOptions,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            if (accessLevel == null)
            {
                throw new ArgumentNullException("accessLevel");
            }

            if (arcReaderIntellectObjectList == null)
            {
                throw new ArgumentNullException("arcReaderIntellectObjectList");
            }

            if (abcOptions == null)
            {
                throw new ArgumentNullException("abcOptions");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("associationStorage");
            }

            var acsCommandList = new List<AcsCommand>();

            // Lookup by the platform level number decides between allocating a new address and
            // reusing the mapped one.
            AccessLevelAssociation association =
                dataProvider.GetTable<AccessLevelAssociation>().FindByIndex(new AccessLevelIntellectIndex(accessLevel.Number));

            if (association == null)
            {
                // The mapping is stored only after a command is built. A level that grants
                // nothing, or finds no free address, leaves the table unchanged.
                AcsAddAccessLevelCommand commandAdd = addAccessLevel(accessLevel, arcReaderIntellectObjectList, abcOptions, dataProvider);
                if (commandAdd != null &&
                    dataProvider.GetTable<AccessLevelAssociation>().Add(commandAdd.Association))
                {
                    acsCommandList.Add(commandAdd);
                }
            }
            else
            {
                // A null result means the rebuilt level no longer grants anything. Nothing is
                // emitted and the mapping stays in place.
                AcsUpdateAccessLevelCommand commandUpdate = updateAccessLevel(
                        accessLevel,
                        association.DeviceId,
                        arcReaderIntellectObjectList,
                        abcOptions,
                        dataProvider);
                if (commandUpdate != null)
                {
                    acsCommandList.Add(commandUpdate);
                }
            }

            return acsCommandList;
        }

        /// <summary>
        /// Rebuilds a level and cascades into cards. The lookup and rebuild use newAccessLevel; the
        /// removal command and its index are built from oldAccessLevel.
        /// </summary>
        public List<AcsCommand> UpdateAccessLevel(
            Level oldAccessLevel,
            Level newAccessLevel,
            List<Objects.ArcReaderIntellectObject> arcReaderIntellectObjectList,
            byte ramMap,
            Communication.IAbcOptions options,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            if (oldAccessLevel == null)
            {
                throw new ArgumentNullException("oldAccessLevel");
            }

            if (newAccessLevel == null)
            {
                throw new ArgumentNullException("newAccessLevel");
            }

            if (arcReaderIntellectObjectList == null)
            {
                throw new ArgumentNullException("arcReaderIntellectObjectList");
            }

            if (options == null)
            {
                throw new ArgumentNullException("abcOptions");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }

            var acsCommandList = new List<AcsCommand>();

            // A mapped level is rebuilt or removed. An unmapped one is offered as a new level.
            AccessLevelAssociation association =
                dataProvider.GetTable<AccessLevelAssociation>().FindByIndex(new AccessLevelIntellectIndex(newAccessLevel.Number));

            if (association != null)
            {
                AcsUpdateAccessLevelCommand updateCommand = updateAccessLevel(
                    newAccessLevel,
                    association.DeviceId,
                    arcReaderIntellectObjectList,
                    options,
                    dataProvider);
                if (updateCommand != null)
                {
                    acsCommandList.Add(updateCommand);
                }
                else
                {
                    // Reached when the level no longer grants access at any point. Its address is
                    // overwritten with a Nowhere level.
                    AcsRemoveAccessLevelCommand removeCommand = removeAccessLevel(
                        oldAccessLevel,
                        association.DeviceId,
                        dataProvider);
                    if (removeCommand != null &&
                        dataProvider.GetTable<AccessLevelAssociation>().RemoveByIndex(removeCommand.IntellectIndex) != null)
                    {
                        acsCommandList.Add(removeCommand);

                        // After the mapping is removed, cards whose only mapped level was this one
                        // fail to build and are removed as well.
                        acsCommandList.AddRange(checkAndRemoveCards(options.GetNumberOfBanksCards(ramMap), dataProvider));
                    }
                }
            }
            else
            {
                // The level may now grant access where before it did not, so it is added and cards
                // without a mapping are retried.
                AcsAddAccessLevelCommand addCommand = addAccessLevel(newAccessLevel, arcReaderIntellectObjectList, options, dataProvider);
                if (addCommand != null &&
                    dataProvider.GetTable<AccessLevelAssociation>().Add(addCommand.Association))
                {
                    acsCommandList.Add(addCommand);
                    acsCommandList.AddRange(checkAndAddCards(options.GetNumberOfBanksCards(ramMap), options, dataProvider));
                }
            }

            return acsCommandList;
        }

        /// <summary>
        /// Drops the mapping and sends a Nowhere level to the mapped address. Cards pointing at
        /// that address are not rechecked here.
        /// </summary>
        public List<AcsCommand> RemoveAccessLevel(Level accessLevel, JaldeRen.Storage.IDataProvider dataProvider)
        {
            if (accessLevel == null)
            {
                throw new ArgumentNullException("accessLevel");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("associationStorage");
            }

            var acsCommandList = new List<AcsCommand>();

            // Returns null when the level was never mapped; no command is emitted then.
            AccessLevelAssociation association =
                dataProvider.GetTable<AccessLevelAssociation>().RemoveByIndex(new AccessLevelIntellectIndex(accessLevel.Number));
            if (association != null)
            {
                AcsRemoveAccessLevelCommand removeCommand = removeAccessLevel(accessLevel, association.DeviceId, dataProvider);
                if (removeCommand != null)
                {
                    acsCommandList.Add(removeCommand);
                }
            }

            return acsCommandList;
        }

        #endregion AccessLevel

        #region User

        /// <summary>
        /// Adds every card of the user that is not yet mapped. Already mapped cards are left as
        /// they are, so calling this twice adds nothing the second time.
        /// </summary>
        public List<AcsCommand> AddPerson(
            User user,
            byte ramMap,
            Communication.IAbcOptions abcOptions,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            if (abcOptions == null)
            {
                throw new ArgumentNullException("abcOptions");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("associationStorage");
            }

            var acsCommandList = new List<AcsCommand>();

            // The bank count depends on the RAM layout and is computed once for all of the user's
            // cards.
            int numberOfBanksCards = abcOptions.GetNumberOfBanksCards(ramMap);
            for (int i = 0; i < user.Cards.Count; i++)
            {
                // The index is the raw platform facility and code strings. It is not the parsed
                // device values.
                if (dataProvider.GetTable<CardAssociation>().FindByIndex(new CardIntellectIndex(user.Cards[i].Facility, user.Cards[i].Code)) == null)
                {
                    AcsAddCardCommand commandAdd = addCard(user, i, numberOfBanksCards, dataProvider);
                    if (commandAdd != null && dataProvider.GetTable<CardAssociation>().Add(commandAdd.Association))
                    {
                        acsCommandList.Add(commandAdd);
                    }
                }
            }

            return acsCommandList;
        }

        /// <summary>
        /// Replaces the user's cards by removing all of oldUser's cards and then adding all of
        /// newUser's. abcOptions is checked only inside AddPerson, after the removals have already
        /// changed the card table.
        /// </summary>
        public List<AcsCommand> UpdatePerson(
            User oldUser,
            User newUser,
            byte ramMap,
            Communication.IAbcOptions abcOptions,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            if (oldUser == null)
            {
                throw new ArgumentNullException("oldUser");
            }

            if (newUser == null)
            {
                throw new ArgumentNullException("newUser");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }

            var acsCommandList = new List<AcsCommand>();

            // Removing first frees the card table positions and indices, so an unchanged card is
            // removed and then added again.
            acsCommandList.AddRange(RemovePerson(oldUser, dataProvider));
            acsCommandList.AddRange(AddPerson(newUser, ramMap, abcOptions, dataProvider));

            return acsCommandList;
        }

        /// <summary>
        /// Removes each mapped card of the user. Cards without a mapping produce no command.
        /// </summary>
        public List<AcsCommand> RemovePerson(User user, JaldeRen.Storage.IDataProvider dataProvider)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }

            var acsCommandList = new List<AcsCommand>();
            for (int i = 0; i < user.Cards.Count; i++)
            {
                // The removed mapping supplies the device facility and code that were written to
                // the controller. These can differ from the user's current card strings.
                CardAssociation association =
                    dataProvider.GetTable<CardAssociation>().RemoveByIndex(new CardIntellectIndex(user.Cards[i].Facility, user.Cards[i].Code));
                if (association != null)
                {
                    // The removal addresses the controller card by its stored device values, not
                    // by reparsing the user's card strings.
                    AcsRemoveCardComamnd removeCommand = removeCard(
                        user,
                        i,
                        association.DeviceFacility,
                        association.DeviceCode,
                        dataProvider);
                    if (removeCommand != null)
                    {
                        acsCommandList.Add(removeCommand);
                    }
                }
            }

            return acsCommandList;
        }

        #endregion User

        #region Private methods

        /// <summary>
        /// Builds an add command for a schedule at a newly chosen address. It does not store the
        /// mapping; callers store it only when they keep the command.
        /// </summary>
        private AcsAddTimeZoneCommand addTimeZone(
            Timezone timeZone,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            // Schedule addresses are limited to the same 18 slots used in the full write.
            byte? deviceAddress =
                AcsDeviceIdGenerator.TimeZoneAddress(dataProvider.GetTable<TimeZoneAssociation>(), REAL_NUMBER_TIME_ZONE);
            // No free schedule slot among the 18, so the schedule cannot be placed.
            if (deviceAddress == null)
            {
                return null;
            }

            List<Communication.AbcDaySchedule> dayScheduleList = createDayScheduleList(timeZone, deviceAddress.Value);
            // A schedule with no interval on any day is never given an address.
            if (dayScheduleList == null)
            {
                return null;
            }

            Tuple<byte, List<byte>> dayScheduleArray = createDayScheduleArray(deviceAddress.Value);
            Communication.AbcTimeZone timeZoneAbc = createTimeZone(deviceAddress.Value);
            // This mapping is carried in the command so that the caller can add it to the table.
            TimeZoneAssociation associationNew = new TimeZoneAssociation(timeZone.Number, deviceAddress.Value);

            return new AcsAddTimeZoneCommand(
                AcsNameGenerator.TimeZone(timeZone),
                dayScheduleList,
                dayScheduleArray,
                timeZoneAbc,
                associationNew);
        }

        /// <summary>
        /// Rebuilds a schedule's records at its existing address. Returns null when no day has
        /// intervals, which callers take as a signal to remove the schedule.
        /// </summary>
        private AcsUpdateTimeZoneCommand updateTimeZone(
            Timezone timeZone,
            byte address,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            List<Communication.AbcDaySchedule> dayScheduleList = createDayScheduleList(timeZone, address);
            if (dayScheduleList == null)
            {
                return null;
            }

            Tuple<byte, List<byte>> dayScheduleArray = createDayScheduleArray(address);
            Communication.AbcTimeZone timeZoneAbc = createTimeZone(address);

            return new AcsUpdateTimeZoneCommand(
                AcsNameGenerator.TimeZone(timeZone),
                dayScheduleList,
                dayScheduleArray,
                timeZoneAbc);
        }

        /// <summary>
        /// Blanks the seven day schedules at the address. The schedule record itself is still built
        /// with createTimeZone, so it keeps its period, start date and day-schedule index.
        /// </summary>
        private AcsRemoveTimeZoneCommand removeTimeZone(
            Timezone timeZone,
            byte address,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            // Empty day schedules overwrite whatever intervals were written at these seven
            // addresses before.
            List<Communication.AbcDaySchedule> dayScheduleList = createEmptyDayScheduleList(address);
            Tuple<byte, List<byte>> dayScheduleArray = createDayScheduleArray(address);
            Communication.AbcTimeZone timeZoneAbc = createTimeZone(address);

            return new AcsRemoveTimeZoneCommand(
                AcsNameGenerator.TimeZone(timeZone),
                dayScheduleList,
                dayScheduleArray,
                timeZoneAbc,
                new TimeZoneIntellectIndex(timeZone.Number));
        }

        /// <summary>
        /// Builds an add command for a level at a newly chosen address, without storing the
        /// mapping. Callers store it only when they keep the command.
        /// </summary>
        private AcsAddAccessLevelCommand addAccessLevel(
            Level accessLevel,
            List<Objects.ArcReaderIntellectObject> arcReaderIntellectObjectList,
            Communication.IAbcOptions options,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            // Null when all 256 level addresses are taken according to the generator.
            byte? deviceAddress = AcsDeviceIdGenerator.AccessLevelAddress(dataProvider.GetTable<AccessLevelAssociation>(), 256);
            if (deviceAddress == null)
            {
                return null;
            }

            Communication.AbcAccessLevel accessLevelAbc = createAbcAccessLevel(
                accessLevel,
                deviceAddress.Value,
                arcReaderIntellectObjectList,
                options,
                dataProvider);
            if (accessLevelAbc == null)
            {
                return null;
            }

            return new AcsAddAccessLevelCommand(
                AcsNameGenerator.AccessLevel(accessLevel),
                accessLevelAbc,
                new AccessLevelAssociation(accessLevel.Number, deviceAddress.Value));
        }

        /// <summary>
        /// Rebuilds a level at its existing address. Null means no point of the level grants access
        /// any more.
        /// </summary>
        private AcsUpdateAccessLevelCommand updateAccessLevel(
            Level accessLevel,
            byte adress,
            List<Objects.ArcReaderIntellectObject> arcReaderIntellectObjectList,
            Communication.IAbcOptions options,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            Communication.AbcAccessLevel accessLevelAbc = createAbcAccessLevel(
                accessLevel,
                adress,
                arcReaderIntellectObjectList,
                options,
                dataProvider);
            if (accessLevelAbc == null)
            {
                return null;
            }

            return new AcsUpdateAccessLevelCommand(AcsNameGenerator.AccessLevel(accessLevel), accessLevelAbc);
        }

        /// <summary>
        /// Produces a Nowhere level for the address plus the platform index, so the caller can drop
        /// the mapping after the command is built.
        /// </summary>
        private AcsRemoveAccessLevelCommand removeAccessLevel(
            Level accessLevel,
            byte address,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            return new AcsRemoveAccessLevelCommand(
                AcsNameGenerator.AccessLevel(accessLevel),
                Communication.AbcAccessLevel.CreateNowhere(address),
                new AccessLevelIntellectIndex(accessLevel.Number));
        }

        /// <summary>
        /// Builds an add command for one card, choosing its bank and record. The mapping travels in
        /// the command and is stored by the caller.
        /// </summary>
        private AcsAddCardCommand addCard(
            User user,
            int cardIndex,
            int numberOfBanks,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            // The name is computed before the checks, so the command and its mapping carry the
            // same name.
            string name = AcsNameGenerator.Card(user, cardIndex);

            Communication.AbcCard abcCard = createAbcCard(user, cardIndex, dataProvider);
            if (abcCard == null)
            {
                return null;
            }

            // Placement depends on the parsed card code and the bank count. Null means no position
            // was available.
            CardPositionDeviceIndex deviceIndex = AcsDeviceIdGenerator.CardPositionDevice(dataProvider.GetTable<CardAssociation>(), abcCard.Code, numberOfBanks);
            if (deviceIndex == null)
            {
                return null;
            }

            // The mapping keeps the platform strings for lookup, and the device facility, code,
            // bank and record for later removal.
            return new AcsAddCardCommand(
                name,
                deviceIndex.DeviceBank,
                deviceIndex.DeviceRecord,
                abcCard,
                new CardAssociation(
                    user.Id,
                    user.Cards[cardIndex].Facility,
                    user.Cards[cardIndex].Code,
                    abcCard.Facility,
                    abcCard.Code,
                    deviceIndex.DeviceBank,
                    deviceIndex.DeviceRecord,
                    name));
        }

        /// <summary>
        /// The controller card is addressed by the device facility and code passed in. The index
        /// uses the user's current card strings to find the mapping.
        /// </summary>
        private AcsRemoveCardComamnd removeCard(
            User user, 
            int cardIndex, 
            byte facility, 
            ushort code,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            return new AcsRemoveCardComamnd(
                AcsNameGenerator.Card(user, cardIndex),
                facility,
                code,
                new CardIntellectIndex(user.Cards[cardIndex].Facility, user.Cards[cardIndex].Code));
        }

        /// <summary>
        /// Tries every unmapped level and returns add commands for those that now qualify. Mappings
        /// are stored as it goes.
        /// </summary>
        private List<AcsCommand> checkAndAddAccessLevels(
            List<Objects.ArcReaderIntellectObject> arcReaderIntellectObjectList,
            Communication.IAbcOptions options,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            var acsCommandList = new List<AcsCommand>();

            foreach (var accessLevel in JaldeRen.SprParser.Get().IntellectLevels.Values)
            {
                // Only levels without a mapping are considered; mapped ones keep their address.
                if (dataProvider.GetTable<AccessLevelAssociation>().FindByIndex(new AccessLevelIntellectIndex(accessLevel.Number)) == null)
                {
                    // Checks for a free address before building. addAccessLevel asks the generator
                    // again and uses its own answer.
                    byte? deviceAddress = AcsDeviceIdGenerator.AccessLevelAddress(dataProvider.GetTable<AccessLevelAssociation>(), 256);
                    if (deviceAddress != null)
                    {
                        // Each stored mapping is in the table before the next level is tried, so
                        // the generator sees earlier picks from this loop.
                        AcsAddAccessLevelCommand commandAdd = addAccessLevel(accessLevel, arcReaderIntellectObjectList, options, dataProvider);
                        if (commandAdd != null &&
                            dataProvider.GetTable<AccessLevelAssociation>().Add(commandAdd.Association))
                        {
                            acsCommandList.Add(commandAdd);
                        }
                    }
                }
            }

            return acsCommandList;
        }

        /// <summary>
        /// Rechecks every mapped level and removes those that no longer build. The loop variable
        /// holds a level despite its name.
        /// </summary>
        private List<AcsCommand> checkAndRemoveAccessLevels(
            List<Objects.ArcReaderIntellectObject> arcReaderIntellectObjectList,
            Communication.IAbcOptions options,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            var acsCommandList = new List<AcsCommand>();

            foreach (var timeZone in JaldeRen.SprParser.Get().IntellectLevels.Values)
            {
                AccessLevelAssociation association =
                    dataProvider.GetTable<AccessLevelAssociation>().FindByIndex(new AccessLevelIntellectIndex(timeZone.Number));
                if (association != null)
                {
                    // The add command is built only as a test and is otherwise discarded. It is
                    // null when no address is free or when no point of the level grants access.
                    AcsAddAccessLevelCommand addCommand = addAccessLevel(timeZone, arcReaderIntellectObjectList, options, dataProvider);
                    if (addCommand == null)
                    {
                        AcsRemoveAccessLevelCommand removeCommand = removeAccessLevel(timeZone, association.DeviceId, dataProvider);
                        if (removeCommand != null &&
                            dataProvider.GetTable<AccessLevelAssociation>().RemoveByIndex(removeCommand.IntellectIndex) != null)
                        {
                            acsCommandList.Add(removeCommand);
                        }
                    }
                }
            }

            return acsCommandList;
        }

        /// <summary>
        /// Tries every unmapped card of every user and stores mappings for those that can now be
        /// built and placed.
        /// </summary>
        private List<AcsCommand> checkAndAddCards(
            int numberOfBanks,
            Communication.IAbcOptions options,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            var acsCommandList = new List<AcsCommand>();

            foreach (JaldeRen.User user in JaldeRen.SprParser.Get().IntellectUsers.Values)
            {
                for (int cardIndex = 0; cardIndex < user.Cards.Count; cardIndex++)
                {
                    // Skips cards already mapped, so a card's bank and record never change here.
                    if (dataProvider.GetTable<CardAssociation>().FindByIndex(new CardIntellectIndex(user.Cards[cardIndex].Facility, user.Cards[cardIndex].Code)) == null)
                    {
                        AcsAddCardCommand commandAdd = addCard(user, cardIndex, numberOfBanks, dataProvider);
                        if (commandAdd != null &&
                            dataProvider.GetTable<CardAssociation>().Add(commandAdd.Association))
                        {
                            acsCommandList.Add(commandAdd);
                        }
                    }
                }
            }

            return acsCommandList;
        }

        /// <summary>
        /// Rechecks every mapped card of every user and removes those that can no longer be built
        /// or placed.
        /// </summary>
        private List<AcsCommand> checkAndRemoveCards(int numberOfBanks, JaldeRen.Storage.IDataProvider dataProvider)
        {
            var acsCommandList = new List<AcsCommand>();

            foreach (JaldeRen.User user in JaldeRen.SprParser.Get().IntellectUsers.Values)
            {
                for (int cardIndex = 0; cardIndex < user.Cards.Count; cardIndex++)
                {
                    CardAssociation association =
                        dataProvider.GetTable<CardAssociation>().FindByIndex(new CardIntellectIndex(user.Cards[cardIndex].Facility, user.Cards[cardIndex].Code));
                    if (association != null)
                    {
                        // As with levels, the add command is built only as an eligibility test. A
                        // card that can no longer be built or placed gets a removal command, and
                        // its mapping is removed from the table.
                        AcsAddCardCommand addCommand = addCard(user, cardIndex, numberOfBanks, dataProvider);
                        if (addCommand == null)
                        {
                            AcsRemoveCardComamnd removeCommand = removeCard(
                                user,
                                cardIndex,
                                association.DeviceFacility,
                                association.DeviceCode, 
                                dataProvider);
                            // The mapping is removed by the card's platform strings, and the
                            // command is kept only when that removal found a mapping.
                            if (removeCommand != null &&
                                dataProvider.GetTable<CardAssociation>().RemoveByIndex(new CardIntellectIndex(user.Cards[cardIndex].Facility, user.Cards[cardIndex].Code)) != null)
                            {
                                acsCommandList.Add(removeCommand);
                            }
                        }
                    }
                }
            }

            return acsCommandList;
        }

        /// <summary>
        /// Builds the seven day schedules for a schedule address. It returns null when no day has
        /// any interval, which every caller treats as nothing to place.
        /// </summary>
        private List<Communication.AbcDaySchedule> createDayScheduleList(Timezone timeZone, byte timeZoneAddress)
        {
            var dayScheduleList = new List<Communication.AbcDaySchedule>();
            bool needTimeZone = false;

            for (int dayOfWeek = 0; dayOfWeek < DAY_IN_WEEK; dayOfWeek++)
            {
                // Each schedule owns seven consecutive day-schedule addresses, Monday..Sunday
                // style by bit order. Schedule 5 uses 35..41, and schedule 17 ends at 125, which
                // still fits in the day-schedule table.
                byte address = (byte)(timeZoneAddress * DAY_IN_WEEK + dayOfWeek);

                // Day n is selected by bit n of an interval's Day mask; for example, n = 3 selects
                // intervals whose Day includes 8.
                Communication.AbcDaySchedule daySchedule = createDaySchedule(timeZone.Intervals, address, 1 << dayOfWeek);
                if (daySchedule != null)
                {
                    dayScheduleList.Add(daySchedule);
                    needTimeZone = true;
                }
                else
                {
                    // Days without intervals still get a blank record, so the list always covers
                    // all seven addresses when it is returned.
                    dayScheduleList.Add(createEmptyDaySchedule(address));
                }
            }

            // One day with at least one interval is enough to keep the whole schedule.
            if (!needTimeZone)
            {
                return null;
            }

            return dayScheduleList;
        }

        /// <summary>
        /// Seven blank day schedules at the schedule's addresses. Example: address 3 covers 21..27.
        /// </summary>
        private List<Communication.AbcDaySchedule> createEmptyDayScheduleList(byte timeZoneAddress)
        {
            return Enumerable.Range(0, 7).Select(x => createEmptyDaySchedule((byte)(timeZoneAddress * 7 + x))).ToList();
        }

        /// <summary>
        /// Builds one day schedule with exactly four intervals taken in list order from those
        /// matching the day bit. A fifth or later matching interval is ignored.
        /// </summary>
        private Communication.AbcDaySchedule createDaySchedule(
            IReadOnlyList<Timezone.Interval> intervalList,
            byte address,
            int intellectDay)
        {
            var daySchedule = new Communication.AbcDaySchedule();
            daySchedule.Address = address;

            // Matches when all bits of intellectDay are set in Day. intellectDay always has a
            // single bit here, so any interval that includes this day matches.
            var enumerator = intervalList.Where(x => (x.Day & intellectDay) == intellectDay).GetEnumerator();
            bool needDaySchedule = false;
            for (int i = 0; i < 4; i++)
            {
                var interval = new Communication.AbcInterval();
                if (enumerator.MoveNext())
                {
                    interval.StartTime = enumerator.Current.BeginTime;
                    interval.StopTime = enumerator.Current.EndTime;
                    needDaySchedule = true;
                }
                else
                {
                    // Unused slots are filled with DateTime.MinValue for both start and stop, the
                    // same value that blank day schedules use.
                    interval.StartTime = DateTime.MinValue;
                    interval.StopTime = DateTime.MinValue;
                }

                daySchedule.Intervals.Add(interval);
            }

            // No matching interval for this day means null, and the caller substitutes a blank
            // record.
            if (!needDaySchedule)
            {
                return null;
            }

            return daySchedule;
        }

        /// <summary>
        /// Four intervals, all at DateTime.MinValue. Used both for padding WriteAll and for
        /// blanking removed schedules.
        /// </summary>
        private Communication.AbcDaySchedule createEmptyDaySchedule(byte timeZoneAddress)
        {
            var daySchedule = new Communication.AbcDaySchedule();
            daySchedule.Address = timeZoneAddress;
            for (int i = 0; i < 4; i++)
            {
                var interval = new Communication.AbcInterval();
                interval.StartTime = DateTime.MinValue;
                interval.StopTime = DateTime.MinValue;
                daySchedule.Intervals.Add(interval);
            }

            return daySchedule;
        }

        /// <summary>
        /// Returns the schedule's base index and its seven consecutive day indices. Example:
        /// address 4 gives base 28 and list 28..34, which WriteAll copies into the array starting
        /// at 28.
        /// </summary>
        private Tuple<byte, List<byte>> createDayScheduleArray(byte timeZoneAddress)
        {
            List<byte> daySchedules =
                Enumerable.Range(0, 7).Select(x => (byte)(timeZoneAddress * 7 + x)).ToList();
            return Tuple.Create<byte, List<byte>>((byte)(timeZoneAddress * 7), daySchedules);
        }

        /// <summary>
        /// A seven-day cycle starting at the most recent Monday. IndexDaySchedule points at the
        /// first of the schedule's seven day schedules, matching createDayScheduleList.
        /// </summary>
        private Communication.AbcTimeZone createTimeZone(byte timeZoneAddress)
        {
            return new Communication.AbcTimeZone
            {
                Address = timeZoneAddress,
                Period = 7,
                StartDate = getLastMonday(),
                IndexDaySchedule = (byte)(timeZoneAddress * 7)
            };
        }

        /// <summary>
        /// Fixed values for unused schedule slots. They are written for every padding address in
        /// WriteAll.
        /// </summary>
        private Communication.AbcTimeZone createEmptyTimeZone(byte address)
        {
            return new Communication.AbcTimeZone
            {
                Address = address,
                Period = 0,
                StartDate = DateTime.MinValue,
                IndexDaySchedule = 255
            };
        }

        /// <summary>
        /// Returns the most recent Monday, or today when today is Monday. The current time of day
        /// is kept.
        /// </summary>
        private DateTime getLastMonday()
        {
            DateTime today = DateTime.Now;
            // DayOfWeek numbers Sunday as 0. Wednesday (3) gives -(9) % 7 = -2, Monday gives 0,
            // Sunday gives -6, because C#'s remainder keeps the sign of the negative operand.
            return today.AddDays(-((int)today.DayOfWeek + 6) % 7);
        }

        /// <summary>
        /// Eight unused correction entries per address, all disabled with a minimum date and day
        /// schedule 0.
        /// </summary>
        private Communication.AbcTimeZoneCorrect createEmptyTimeZoneCorrect(byte address)
        {
            var timeZoneCorrect = new Communication.AbcTimeZoneCorrect();
            timeZoneCorrect.Address = address;
            for (int i = 0; i < 8; i++)
            {
                var timeCorrect = new Communication.AbcDaySheduleCorrect();
                timeCorrect.Use = false; 
                timeCorrect.Date = DateTime.MinValue; 
                timeCorrect.DaySchedule = 0; 
                timeZoneCorrect.DaySheduleCorrects.Add(timeCorrect);
            }

            return timeZoneCorrect;
        }

        /// <summary>
        /// Builds a level with one point for each hardware address 0..63, in that order, so a
        /// point's index equals the reader's hardware address. Returns null unless some point
        /// grants access.
        /// </summary>
        private Communication.AbcAccessLevel createAbcAccessLevel(
            Level accessLevel, 
            byte address,
            List<Objects.ArcReaderIntellectObject> arcReaderIntellectObjectList,
            Communication.IAbcOptions abcOptions,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            var accessLevelAbc = new Communication.AbcAccessLevel();
            accessLevelAbc.Address = address;
            bool needAccessLevel = false;
            // Example: a level whose only point is the reader at hardware address 3, with TimeZone
            // -1, yields 64 points where index 3 is Always and every other index is Never.
            for (int hardwareAddress = 0; hardwareAddress < 64; hardwareAddress++)
            {
                var point = new Communication.AbcAccessPoint();
                // List.Find returns the first reader with this hardware address. No reader means
                // the point denies access.
                Objects.ArcReaderIntellectObject arcReaderIntellectObject =
                    arcReaderIntellectObjectList.Find(x => x.GetHardwareAddress() == hardwareAddress);
                if (arcReaderIntellectObject == null)
                {
                    accessLevelAbc.AccessPoints.Add(Communication.AbcAccessPoint.CreateNever());
                    continue;
                }

                // The level's point is matched to the reader by platform type and id. A reader the
                // level doesn't list denies access.
                Level.AccessPoint intellectPoint = accessLevel.AccessPoints.FirstOrDefault(
                        x => x.Type == arcReaderIntellectObject.CoreType && x.Id == arcReaderIntellectObject.CoreId);
                if (intellectPoint == null)
                {
                    accessLevelAbc.AccessPoints.Add(Communication.AbcAccessPoint.CreateNever());
                    continue;
                }

                // Negative values are fixed modes. Any other value is a platform schedule number,
                // resolved through the schedule mapping table.
                switch (intellectPoint.TimeZone)
                {
                    //Никогда 
                    case -2:
                        accessLevelAbc.AccessPoints.Add(Communication.AbcAccessPoint.CreateNever());
                        break;
                    //Всегда
                    case -1:
                        accessLevelAbc.AccessPoints.Add(Communication.AbcAccessPoint.CreateAlways());
                        needAccessLevel = true;
                        break;
                    default:
                        // Without schedule support, a schedule-based point becomes Never rather
                        // than Always.
                        if (!abcOptions.SupportTimeZones)
                        {
                            accessLevelAbc.AccessPoints.Add(Communication.AbcAccessPoint.CreateNever());
                        }
                        else
                        {
                            // The lookup uses the platform schedule number and returns the
                            // controller address that WriteAll or AddTimeZone stored for it.
                            TimeZoneAssociation intellectTimeZone =
                                dataProvider.GetTable<TimeZoneAssociation>().FindByIndex(new TimeZoneIntellectIndex(intellectPoint.TimeZone));
                            // A schedule that couldn't be placed on the controller (no intervals,
                            // or over the 18-slot cap) makes that point deny access.
                            if (intellectTimeZone == null)
                            {
                                accessLevelAbc.AccessPoints.Add(Communication.AbcAccessPoint.CreateNever());
                            }
                            else
                            {
                                // Only this branch uses the freshly created point object. Every
                                // other branch adds one of the factory-built points instead.
                                point.AlwaysOrNever = false;
                                point.TimeZone = intellectTimeZone.DeviceId;
                                needAccessLevel = true;
                                accessLevelAbc.AccessPoints.Add(point);
                            }
                        }
                        break;
                }
            }

            // A level whose points are all Never is not placed, and callers treat null as grounds
            // to skip or remove it.
            if (!needAccessLevel)
            {
                return null;
            }

            return accessLevelAbc;
        }

        /// <summary>
        /// Converts one platform card into a controller card. Null means the card must not be
        /// written; callers then skip it, or remove it when it was mapped before.
        /// </summary>
        private Communication.AbcCard createAbcCard(
            User user,
            int cardIndex,
            JaldeRen.Storage.IDataProvider dataProvider)
        {
            var abcCard = new Communication.AbcCard();

            byte facility;
            // The facility string must parse as 0..255. For example, "300", an empty string or
            // null all yield null here.
            if (!Byte.TryParse(user.Cards[cardIndex].Facility, out facility))
            {
                return null;
            }

            abcCard.Facility = facility;

            ushort code;
            // The code string must parse as 0..65535. For example, "70000" is rejected.
            if (!UInt16.TryParse(user.Cards[cardIndex].Code, out code))
            {
                return null;
            }

            abcCard.Code = code;

            // Any expiry date turns on date checking on the controller, even when that date is
            // still in the future.
            if (user.Expired != null)
            {
                abcCard.UseLastDate = true;

                // A past expiry drops the card unless WriteExpiredCard is set, in which case it is
                // written with the past date.
                if (user.Expired.Value < DateTime.Now)
                {
                    if (!WriteExpiredCard)
                    {
                        return null;
                    }
                }

                abcCard.LastDate = user.Expired.Value;
            }

            abcCard.Guest = false;
            abcCard.Lost = false;
            abcCard.Antipassback = false;

            // Never-level users get no card at all, instead of a card without access.
            if (user.IsNeverLevel)
            {
                return null;
            }

            // Always skips the level lookup, so such cards don't depend on any level mapping.
            if (user.IsAlwaysLevel)
            {
                abcCard.Always = true;
            }
            else
            {
                var levelTable = dataProvider.GetTable<AccessLevelAssociation>();
                // Takes the first active level, in the user's order, that has a controller
                // mapping. Unmapped levels are skipped. A card holds a single level on the device.
                AccessLevelAssociation accessLevel =
                    user.ActiveLevelIds.Select(l => levelTable.FindByIndex(new AccessLevelIntellectIndex(l)))
                    .FirstOrDefault(a => a != null);
                // None of the user's levels is on the controller, so the card would grant nothing
                // and is dropped.
                if (accessLevel == null)
                {
                    return null;
                }

                abcCard.Always = false;
                abcCard.AccessLevel = accessLevel.DeviceId;
            }

            abcCard.Active = true;
            abcCard.GrcBriefProcedure = false;
            // CurrentZone, LiftAccessLevel and CardGuardLevel are fixed values for every card
            // written here.
            abcCard.CurrentZone = 255;

            // Blocked users are dropped after the other fields are set, so their cards are never
            // written and a mapped one gets a removal command.
            if (user.IsBlocked)
            {
                return null;
            }

            // The PIN is copied from the user unchanged, with no parsing or range check.
            abcCard.PinCode = user.PinCode;
            abcCard.LiftAccessLevel = 0;
            abcCard.CardGuardLevel = 0;

            return abcCard;
        }

        #endregion Private methods
    }
}
