/*
 * Builds an in-memory model of an access-control database: event types and categories, a device
 * tree, authorizations, profiles, person classes, persons, visitors and cards. LoadAsync runs load
 * through the API's AccessEngine. load validates the configured sync field first and then fills
 * every lookup dictionary in dependency order: device types, then the device tree with its
 * authorizations, then profiles, persons and cards. Each person and card is subscribed to its
 * Modified event, so later Created and Deleted notifications keep the dictionaries in step. A
 * failed load discards everything through reset.
 */
namespace RalroFen.ACE
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using JaldeRen;
    using JaldeRen.Collections;
    using JaldeRen.Extensions;

    internal class AceObjectModel
    {
        /// <summary>
        /// Source of the AccessEngine used by load and of the configured sync field name.
        /// </summary>
        internal readonly AceAPI API;

        /// <summary>
        /// Set by updateSyncField during load. It is null after reset, so nothing that reads
        /// SyncField.Id may run before that step.
        /// </summary>
        internal AceSyncField SyncField { get; private set; }
        
        private ConcurrentDictionary<string, AceEventType>       _eventTypes;
        /// <summary>
        /// Holds the same event type instances as _eventTypes, keyed by their Number instead of
        /// their EventTypeId.
        /// </summary>
        private ConcurrentDictionary<string, AceEventType>       _eventTypesByNum;
        private ConcurrentDictionary<string, AceEventCategory>   _eventCategories;
        private ConcurrentDictionary<string, AceAuthorization>   _authorizations;
        private ConcurrentDictionary<string, AceDeviceType>      _deviceTypes;
        private ConcurrentDictionary<string, AceDMSDevice>       _dmss;
        private ConcurrentDictionary<string, AceMACDevice>       _macs;
        private ConcurrentDictionary<string, AceAMCDevice>       _amcs;
        private ConcurrentDictionary<string, AceAMCIODevice>     _amcIODevs;
        private ConcurrentDictionary<string, AceDeviceGroup>     _devGroups;
        private ConcurrentDictionary<string, AceSubGroupDevice>  _groupSubDevices;
        private ConcurrentDictionary<string, AcePersonClass>     _personClasses;
        private ConcurrentDictionary<string, AceAuthProfile>     _profiles;
        /// <summary>
        /// Holds both AC persons and visitors keyed by PersId. Visitors are also stored in
        /// _visitors under VisId, and every person is stored in _personsByGuid under its Guid.
        /// </summary>
        private ConcurrentDictionary<string, IAcePerson>         _persons;
        private ConcurrentDictionary<string, AceVisitor>         _visitors;
        private ConcurrentDictionary<Guid,   IAcePerson>         _personsByGuid;
        private ConcurrentDictionary<string, AceCard>            _cards;
        /// <summary>
        /// Holds the same cards as _cards, keyed by CodeData instead of CardId.
        /// </summary>
        private ConcurrentDictionary<string, AceCard>            _cardsByCode;

        /// <summary>
        /// Read-only views for callers. All mutation goes through the private init methods and the
        /// Modified handlers.
        /// </summary>
        internal IReadOnlyDictionary<string, AceEventType>       EventTypes       => _eventTypes.AsReadOnly();
        internal IReadOnlyDictionary<string, AceEventType>       EventTypesByNumber => _eventTypesByNum.AsReadOnly();
        internal IReadOnlyDictionary<string, AceEventCategory>   EventCategories  => _eventCategories.AsReadOnly();
        internal IReadOnlyDictionary<string, AceAuthorization>   Authorizations   => _authorizations.AsReadOnly();
        internal IReadOnlyDictionary<string, AceDeviceType>      DeviceTypes      => _deviceTypes.AsReadOnly();
        internal IReadOnlyDictionary<string, AceDMSDevice>       DMSs             => _dmss.AsReadOnly();
        internal IReadOnlyDictionary<string, AceMACDevice>       MACs             => _macs.AsReadOnly();
        internal IReadOnlyDictionary<string, AceAMCDevice>       AMCs             => _amcs.AsReadOnly();
        internal IReadOnlyDictionary<string, AceAMCIODevice>     AMCIODevices     => _amcIODevs.AsReadOnly();
        internal IReadOnlyDictionary<string, AceDeviceGroup>     DeviceGroups     => _devGroups.AsReadOnly();
        internal IReadOnlyDictionary<string, AceSubGroupDevice>  GroupSubDevices  => _groupSubDevices.AsReadOnly();
        internal IReadOnlyDictionary<string, AcePersonClass>     PersonClasses    => _personClasses.AsReadOnly();
        internal IReadOnlyDictionary<string, AceAuthProfile>     Profiles         => _profiles.AsReadOnly();
        internal IReadOnlyDictionary<string, IAcePerson>         Persons          => _persons.AsReadOnly();
        internal IReadOnlyDictionary<string, AceVisitor>         Visitors         => _visitors.AsReadOnly();
        internal IReadOnlyDictionary<string, AceCard>            Cards            => _cards.AsReadOnly();
        internal IReadOnlyDictionary<string, AceCard>            CardsByCode      => _cardsByCode.AsReadOnly();

        /// <summary>
        /// Calls reset so every dictionary exists and is empty before the first load.
        /// </summary>
        internal AceObjectModel(AceAPI aceAPI)
        {
            if (aceAPI == null)
            {
                throw new ArgumentNullException(nameof(aceAPI));
            }

            API = aceAPI;
            reset();
        }

        /// <summary>
        /// Swaps in fresh dictionaries and clears SyncField. The constructor uses it to start
        /// empty, and LoadAsync uses it to drop a partly built model after a failure.
        /// </summary>
        private void reset()
        {
            SyncField = null;
            _eventTypes      = new ConcurrentDictionary<string, AceEventType>();
            _eventTypesByNum = new ConcurrentDictionary<string, AceEventType>();
            _eventCategories = new ConcurrentDictionary<string, AceEventCategory>();
            _deviceTypes     = new ConcurrentDictionary<string, AceDeviceType>();
            _authorizations  = new ConcurrentDictionary<string, AceAuthorization>();
            _dmss            = new ConcurrentDictionary<string, AceDMSDevice>();
            _macs            = new ConcurrentDictionary<string, AceMACDevice>();
            _amcs            = new ConcurrentDictionary<string, AceAMCDevice>();
            _amcIODevs       = new ConcurrentDictionary<string, AceAMCIODevice>();
            _devGroups       = new ConcurrentDictionary<string, AceDeviceGroup>();
            _groupSubDevices = new ConcurrentDictionary<string, AceSubGroupDevice>();
            _profiles        = new ConcurrentDictionary<string, AceAuthProfile>();
            _personClasses   = new ConcurrentDictionary<string, AcePersonClass>();
            _persons         = new ConcurrentDictionary<string, IAcePerson>();
            _visitors        = new ConcurrentDictionary<string, AceVisitor>();
            _personsByGuid   = new ConcurrentDictionary<Guid,   IAcePerson>();
            _cards           = new ConcurrentDictionary<string, AceCard>();
            _cardsByCode     = new ConcurrentDictionary<string, AceCard>();
        }

        /// <summary>
        /// Checks cancellation once before starting, then runs load inside API.ExecuteAsync. If the
        /// awaited call throws, the half-filled model is discarded before the exception is
        /// rethrown.
        /// </summary>
        internal async Task LoadAsync(CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                await API.ExecuteAsync(ace => { load(ace, cancellationToken); }, nameof(LoadAsync));
            }
            catch
            {
                reset();
                throw;
            }
        }

        /// <summary>
        /// The order of steps matters. The sync field must exist before additional fields are
        /// filtered by its Id. Device types must be loaded before devices are matched to them.
        /// Authorizations must exist before profiles and persons look them up, and persons must
        /// exist before cards are attached to them.
        /// </summary>
        private void load(AccessEngine ace, CancellationToken cancellationToken)
        {
            updateSyncField(ace, cancellationToken);

            // Materialized once and grouped both ways. Example: rows (C1,T1), (C1,T2), (C2,T1)
            // give categories {C1:[T1,T2], C2:[T1]} and types {T1:[C1,C2], T2:[C1]}.
            var eventCategoryTypesFromDb = ace.Query<AceDbEventTypeToCategory>().ToList();

            var eventCategoryTypes = eventCategoryTypesFromDb .GroupBy(e => e.EventCategoryId).ToDictionary(g => g.Key, g => g.Select(e => e.EventTypeId).ToList());
            var eventTypeCategories = eventCategoryTypesFromDb.GroupBy(e => e.EventTypeId   ).ToDictionary(g => g.Key, g => g.Select(e => e.EventCategoryId).ToList());

            // Only categories that have at least one type link are created, and only types that
            // have at least one category link.
            ace.Query<AceDbEventCategory>().ToList().Where(c => eventCategoryTypes.ContainsKey(c.EventCategoryId)).ForEach(c => initEventCategory(c, eventCategoryTypes[c.EventCategoryId]));
            ace.Query<AceDbEventType>().ToList().Where(t => eventTypeCategories.ContainsKey(t.EventTypeId)).ForEach(t => initEventType(t, eventTypeCategories[t.EventTypeId]));

            var dbDeviceTypes   = ace.Query<AceDbDeviceType>(cancellationToken).Where(dt => dt.SystemType == "AC" || dt.Type == "DMS").ToList();
            var dbDevices       = ace.Query<AceDbDevice>(cancellationToken).Where(d => d.DateDeleted == null && (d.SystemType == "AC" || d.Type == "DMS")).ToList();
            var dbDeviceGroups  = ace.Query<AceDbDeviceGroup>(cancellationToken).Where(d => d.DateDeleted == null).ToList();
            var devicesToGroups = ace.Query<AceDbDevicesInGroup>(cancellationToken).Where(d => d.DateDeleted == null).ToList();
            // Person classes whose PersClassType is "W" are left out, matching the "W" filter on
            // persons below.
            var personClasses   = ace.Query<AceDbPersClass>(cancellationToken).Where(d => d.PersClassType != "W").ToList();
            var auths           = ace.Query<AceDbAuthorization>(cancellationToken).ToList();
            
            var visitorIdToPermIds = ace.Query<AceDbAuthPerVisitor>(cancellationToken).GroupBy(a => a.VisId).ToDictionary(g => g.Key, g => g.OrderBy(a => a.AuthId).Select(a => a.AuthId).ToList()); //sort is needed due to problems in BIS ACE database
            var personIdToPermIds  = ace.Query<AceDbAuthPerPerson>(cancellationToken).GroupBy(a  => a.PersId).ToDictionary(g => g.Key, g => g.OrderBy(a => a.AuthId).Select(a => a.AuthId).ToList());  //sort is needed due to problems in BIS ACE database
            // ToDictionary throws on a duplicate ProfileId. This also applies to PersId at the
            // additional-field map and to DevId at the group map, and any such exception aborts
            // the load.
            var profileIdToProfile = ace.Query<AceDbAuthProfile>(cancellationToken).ToDictionary(p => p.ProfileId);
            var profileIdToPermIds = ace.Query<AceDbAuthPerProfile>(cancellationToken).GroupBy(p => p.ProfileId).ToDictionary(g => g.Key, g => g.ToList());

            var persons         = (
                                   ace.Query<AceDbAcPerson>().Join<AceDbPerson>((a, p) => a.PersId == p.PersId).Where(p => p.PersClass != "V" && p.PersClass != "W" && p.DateDeleted == null).Cast<AceDbPerson>()
                                   .Union(
                                   ace.Query<AceDbVisitor>().Join<AceDbAcPerson>((v, a) => v.PersId == a.PersId).Join<AceDbPerson>((v, p) => v.PersId == p.PersId).Where(v => v.DateDeleted == null).Cast<AceDbPerson>())
                                  ).ToList();

            // Keeps only values of the sync field, keyed by person, so each person's Guid can be
            // taken from it below.
            var personToAdditionalFields = ace.Query<AceDbAdditionalField>(cancellationToken).Where(f => f.FieldDescId == SyncField.Id).ToDictionary(f => f.PersId);

            dbDeviceTypes  .ForEach(dt => initDeiceType(dt));
            personClasses  .ForEach(pc => initPersonClass(pc));

            // Maps each grouped device id to its group row. The value is null when the group id is
            // not among the non-deleted groups, which is why the null check further down is
            // needed.
            var devGroups  =  devicesToGroups .ToDictionary(dg => dg.DevId, dg => dbDeviceGroups.FirstOrDefault(g => g.DevGroupId == dg.DevGroupId));

            var macIdToAuths = auths.GroupBy(a => a.MacId).ToDictionary(g => g.Key, g => g.ToList());
            
            // Select is lazy, so each initDMS, initMAC and initAMC runs as its loop reaches it. A
            // parent is therefore registered before its children are enumerated. At every level,
            // devices whose Type is not in DeviceTypes are skipped.
            foreach (var dms in dbDevices.Where(d => AceDMSDevice.IsDMS(d) && DeviceTypes.ContainsKey(d.Type)).Select(d => initDMS(d, DeviceTypes[d.Type])))
            {
                foreach (var mac in dbDevices.Where(d => AceMACDevice.IsMAC(d) && d.ParentDevice == dms.Id && DeviceTypes.ContainsKey(d.Type)).Select(d => initMAC(d, DeviceTypes[d.Type], dms)))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // Authorizations are created per MAC. An authorization whose MacId matches no
                    // loaded MAC is never added to Authorizations.
                    if (macIdToAuths.TryGetValue(mac.Id, out var permittedDbDevs))
                    {
                        permittedDbDevs.ForEach(a => initAuth(a, mac));
                    }
                    
                    foreach (var amc in dbDevices.Where(d => d.ParentDevice == mac.Id && DeviceTypes.ContainsKey(d.Type))
                                           .Where(d => AceAMCDevice.IsAMC(d, DeviceTypes[d.Type]))
                                           .Select(d => initAMC(d, mac, DeviceTypes[d.Type])))
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        // Selects the devices whose ParentMAC is this MAC and whose ParentDevice
                        // is this AMC, and also requires the two parent ids to differ. Each one
                        // becomes either an IO device or a member of a device group.
                        foreach (var dbDev in dbDevices.Where(d => d.ParentDevice != d.ParentMAC).Where(d => d.ParentMAC == mac.Id && d.ParentDevice == amc.Id && DeviceTypes.ContainsKey(d.Type)))
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            
                            if (AceAMCIODevice.IsAMCIO(dbDev, DeviceTypes[dbDev.Type]))
                            {
                                initAMCIODevice(dbDev, amc, DeviceTypes[dbDev.Type]);
                            }
                            else if(devGroups.TryGetValue(dbDev.Id, out var dbDeviceGroup) && dbDeviceGroup != null)
                            {
                                AceDeviceGroup @group;
                                // Looks in this AMC's Groups first, so a group that is already
                                // initialized here is reused for its later member devices instead
                                // of being initialized again.
                                if (!amc.Groups.TryGetValue(dbDeviceGroup.DevGroupId, out @group))
                                {
                                    @group = initDeviceGroup(dbDeviceGroup, amc);
                                }

                                initSubGroupDevice(dbDev, @group, DeviceTypes[dbDev.Type]);
                            }
                        }
                    }
                }
            }

                // Builds each profile from its permission rows. Ids missing from Authorizations
                // are dropped without error. Example: permIds A1 and A2 with only A1 loaded give a
                // profile holding just A1. A profile with no rows gets an empty list.
                foreach (var kv in profileIdToProfile)
                {
                    var auths1 = new List<AceAuthorization>();

                    if (profileIdToPermIds.TryGetValue(kv.Key, out var permIds))
                    {
                        foreach (var a in permIds)
                        {
                            if (Authorizations.TryGetValue(a.AuthId, out var authorization))
                            {
                                auths1.Add(authorization);
                            }
                        }
                    }

                    initProfile(kv.Value, auths1);
                }

                foreach (var person in persons)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    
                    // The person's Guid is replaced only when a sync field value exists and parses
                    // as a Guid. Otherwise the Guid from the record stays and is used as the
                    // _personsByGuid key.
                    if (personToAdditionalFields.TryGetValue(person.PersId, out var additionalField) && Guid.TryParse(additionalField.Value, out var guid))
                    {
                        person.Guid = guid;
                    }

                    var acPerson = person as AceDbAcPerson;
                    
                    // An AC person with a profile id that resolves in Profiles takes the profile
                    // path. Everyone else, including visitors, receives a direct list of
                    // authorizations.
                    if(acPerson != null && !string.IsNullOrWhiteSpace(acPerson.AuthProfileId) && Profiles.TryGetValue(acPerson.AuthProfileId, out var profile))
                    {
                        initPerson(person, profile);
                    }
                    else
                    {
                        var auths1 = new List<AceAuthorization>();
                        List<string> permIds;
                        var visitor = person as AceDbVisitor;

                        // Visitors look up their permissions by VisId, other persons by PersId.
                        if (visitor == null)
                        {
                            personIdToPermIds.TryGetValue(person.PersId, out permIds);
                        }
                        else
                        {
                            visitorIdToPermIds.TryGetValue(visitor.VisId, out permIds);
                        }

                        // A person with no permission rows leaves permIds null and gets an empty
                        // authorization list.
                        foreach (var a in permIds ?? new List<string>())
                        {
                            if (Authorizations.TryGetValue(a, out var authorization))
                            {
                                auths1.Add(authorization);
                            }
                        }

                        initPerson(person, auths1);
                    }
                }

                foreach (var dbCard in ace.Query<AceDbCard>(cancellationToken).Where(c => c.DateDeleted == null))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // A card is linked to its owner only when PersId is present and resolves in
                    // Persons. Otherwise it is created without a person.
                    if (dbCard.PersId != null && Persons.TryGetValue(dbCard.PersId, out var pers))
                    {
                        initCard(dbCard, pers);
                    }
                    else
                    {
                        initCard(dbCard);
                    }
                }
        }

        /// <summary>
        /// The lookup key is the event type's Number, not its EventTypeId.
        /// </summary>
        internal bool TryGetEventType(string msgId, out AceEventType eventType)
        {
            return EventTypesByNumber.TryGetValue(msgId, out eventType);
        }

        /// <summary>
        /// Rejects a missing name, a missing field, a type that is not STRING(n) with n of at least
        /// 36 (the length of a Guid in its standard hyphenated text form), and a non-unique field.
        /// Example: STRING(50) passes, while STRING(20) and a non-STRING type both throw.
        /// </summary>
        private void updateSyncField(AccessEngine ace, CancellationToken token)
        {
            var fieldName = API.SyncFieldName;

            if(string.IsNullOrWhiteSpace(fieldName))
            {
                throw new InvalidOperationException(run.Properties.Resources.ErrorAceFieldIsNotSpecified);
            }

            var field = ace.Query<AceDbAdditionalFieldDescriptor>(token).Where(f => f.Label == fieldName).FirstOrDefault();

            if(field == null)
            {
                throw new InvalidOperationException(string.Format(run.Properties.Resources.ErrorAceFieldDoesNotExistFmt, fieldName));
            }

            var match = Regex.Match(field.DataType, @"STRING\((?<len>[0-9]+)\)");

            // A digit run too long for int fails TryParse and is rejected the same way as a short
            // length.
            if(!match.Success || !int.TryParse(match.Groups["len"].Value, out var len) || len < 36)
            {
                throw new InvalidOperationException(string.Format(run.Properties.Resources.ErrorAceFieldIsNotSuitableFor36LetterStringsFmt, fieldName));
            }

            if(!field.IsUnique)
            {
                throw new InvalidOperationException(string.Format(run.Properties.Resources.ErrorAceFieldIsNotUniqueFmt, fieldName));
            }

            SyncField = AceSyncField.Initialize(this, field);
        }
        
        private AceEventCategory initEventCategory(AceDbEventCategory info, List<string> eventTypeIds)
        {
            return _eventCategories[info.EventCategoryId] = AceEventCategory.Initialize(this, info, eventTypeIds);
        }

        private AceEventType initEventType(AceDbEventType info, List<string> categoryIds)
        {
            // The chained assignment stores one instance under both keys. A later type with the
            // same Number replaces the earlier one in the number map only.
            return _eventTypes[info.EventTypeId] = _eventTypesByNum[info.Number] = AceEventType.Initialize(this, info, categoryIds);
        }

        private AceDMSDevice initDMS(AceDbDevice deviceInfo, AceDeviceType deviceType)
        {
            return _dmss[deviceInfo.Id] = AceDMSDevice.Initialize(this, deviceInfo, deviceType);
        }

        private AceMACDevice initMAC(AceDbDevice deviceInfo, AceDeviceType deviceType, AceDMSDevice dms)
        {
            return _macs[deviceInfo.Id] = dms.InitializeMAC(deviceInfo, deviceType);
        }

        private AceAMCDevice initAMC(AceDbDevice deviceInfo, AceMACDevice mac, AceDeviceType deviceType)
        {
            return _amcs[deviceInfo.Id] = mac.InitializeAMC(deviceInfo, deviceType);
        }

        private AceAMCIODevice initAMCIODevice(AceDbDevice deviceInfo, AceAMCDevice amc, AceDeviceType deviceType)
        {
            return _amcIODevs[deviceInfo.Id] = amc.InitializeIODevice(deviceInfo, deviceType);
        }

        private AceDeviceGroup initDeviceGroup(AceDbDeviceGroup deviceGroupInfo, AceAMCDevice amc)
        {
            return _devGroups[deviceGroupInfo.DevGroupId] = amc.InitializeGroup(deviceGroupInfo);
        }

        private AceSubGroupDevice initSubGroupDevice(AceDbDevice deviceInfo, AceDeviceGroup group, AceDeviceType deviceType)
        {
            return _groupSubDevices[deviceInfo.Id] = group.InitializeDevice(deviceInfo, deviceType);
        }

        private AceDeviceType initDeiceType(AceDbDeviceType dbDeviceType)
        {
            return _deviceTypes[dbDeviceType.Type] = AceDeviceType.Initialize(this, dbDeviceType);
        }

        private AcePersonClass initPersonClass(AceDbPersClass dbPersonClasses)
        {
            return _personClasses[dbPersonClasses.PersClassId] = AcePersonClass.Initialize(this, dbPersonClasses);
        }

        
        private AceAuthorization initAuth(AceDbAuthorization dbAuth, AceMACDevice mac)
        {
            return _authorizations[dbAuth.AuthId] = mac.CreateAuthorization(dbAuth);
        }

        private AceAuthProfile initProfile(AceDbAuthProfile dbAuthProfile, IReadOnlyList<AceAuthorization> auths)
        {
            return _profiles[dbAuthProfile.ProfileId] = AceAuthProfile.Initilaize(this, dbAuthProfile, auths);
        }

        private IAcePerson initPerson(AceDbPerson aceDbPerson, AceAuthProfile profile)
        {
            // Visitors are built from the visitor record and also stored under VisId. Any other
            // record is built as an AC person.
            IAcePerson pers = aceDbPerson is AceDbVisitor aceDbVisitor ? _visitors[aceDbVisitor.VisId] = AceVisitor.Initialize(this, aceDbVisitor, profile) : (IAcePerson)AceAcPerson.Initialize(this, aceDbPerson as AceDbAcPerson, profile);

            pers.Modified += person_Modified;

            // Subscribing before storing means a later Deleted notification removes the person
            // from all three maps.
            return _persons[aceDbPerson.PersId] = _personsByGuid[aceDbPerson.Guid] = pers;
        }

        private IAcePerson initPerson(AceDbPerson aceDbPerson, IReadOnlyList<AceAuthorization> authorizations)
        {
            IAcePerson pers = aceDbPerson is AceDbVisitor aceDbVisitor ? _visitors[aceDbVisitor.VisId] = AceVisitor.Initialize(this, aceDbVisitor, authorizations) : (IAcePerson)AceAcPerson.Initialize(this, aceDbPerson as AceDbAcPerson, authorizations);

            pers.Modified += person_Modified;

            return _persons[aceDbPerson.PersId] = _personsByGuid[aceDbPerson.Guid] = pers;
        }

        private AceCard initCard(AceDbCard dbCard, IAcePerson person)
        {
            // The owner creates the card, and the card is stored under both CardId and CodeData.
            var card = _cards[dbCard.CardId] = _cardsByCode[dbCard.CodeData] = person.InitializeCard(dbCard);
            card.Modified += card_Modified;
            return card;
        }

        private AceCard initCard(AceDbCard dbCard)
        {
            var card = _cards[dbCard.CardId] = _cardsByCode[dbCard.CodeData] = AceCard.Initialize(this, dbCard, null);
            card.Modified += card_Modified;
            return card;
        }

        /// <summary>
        /// Only "V" yields a visitor; any other value, including null, yields an AC person. The new
        /// object is not stored in any map until it raises a Created modification.
        /// </summary>
        internal IAcePerson CreatePerson(string personClass)
        {
            var pers = personClass == "V" ? (IAcePerson)AceVisitor.Create(this) : AceAcPerson.Create(this);

            pers.Modified += person_Modified;

            return pers;
        }

        /// <summary>
        /// Like CreatePerson, the card only subscribes here and enters _cards and _cardsByCode when
        /// its Created notification arrives.
        /// </summary>
        internal AceCard CreateCard()
        {
            var card = AceCard.Create(this);

            card.Modified += card_Modified;

            return card;
        }

        /// <summary>
        /// Returns null for an unknown Guid instead of throwing.
        /// </summary>
        internal IAcePerson GetPerson(Guid guid)
        {
            if(!_personsByGuid.TryGetValue(guid, out var person))
            {
                return null;
            }

            return person;
        }

        private void person_Modified(object sender, ModifiedEventArgs e)
        {
            // PersId and Guid are read before the switch, because the TryRemove calls overwrite
            // the person variable through their out arguments.
            var person   = (IAcePerson)sender;
            var persId   = person.PersId;
            var guid     = person.Guid;
            var visitor  = person as AceVisitor;

            switch (e.Modification)
			{
			// Created registers the person under PersId and Guid, and a visitor also under VisId.
			// Modifications other than Created and Deleted are ignored.
			case Modification.Created:
                if(visitor != null)  _visitors[visitor.VisId] = visitor;
                _persons[persId]  = person;
                _personsByGuid[guid] = person;
                break;
            case Modification.Deleted:
                // Unsubscribes first, so a deleted person no longer affects the maps.
                person.Modified -= person_Modified;
                if(visitor != null) _visitors.TryRemove(visitor.VisId, out visitor);
                _persons.TryRemove(persId, out person);
                _personsByGuid.TryRemove(guid, out person);
                break;
			}
        }

        private void card_Modified(object sender, ModifiedEventArgs e)
        {
            var card = (AceCard)sender;
            switch (e.Modification)
            {
                // A created card is stored under both keys, mirroring initCard.
                case Modification.Created:
                    _cards[card.CardId] = card;
                    _cardsByCode[card.CodeData] = card;
                    break;
                case Modification.Deleted:
                    // Unsubscribes and then removes the card by CardId and CodeData.
                    card.Modified -= card_Modified;
                    _cards.TryRemove(card.CardId, out card);
                    _cardsByCode.TryRemove(card.CodeData, out card);
                    break;
                default:
                    break;
            }
        }
    }
}
