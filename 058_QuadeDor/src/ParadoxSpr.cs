/*
 * Keeps a panel-side copy of access data built from the parser's IntellectTimeZones,
 * IntellectLevels and IntellectUsers, and raises change events for each slot it alters. Time zones
 * and levels sit in fixed slots given by the available-number arrays, and users sit in card slots
 * tracked by a CardStorage file next to the assembly. Initialize and UpdateAccessInfo run a full
 * comparison pass, while the three dynamic handlers apply single changes as the parser reports
 * them. Both paths share _pdxSpr, the slot arrays and the card storage. Time zone and level slots
 * are reported 1-based; user slots are reported with NUM_OF_PRESERVED added.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using JaldeRen;
using PdxResources = QuadeDor.paradox_run.Properties.Resources;

namespace QuadeDor
{
    internal class ParadoxSpr
    {
        private readonly Root _root;
        private readonly SprParser _spr;
        private readonly CardStorage _cards;

        private readonly PdxSprData _pdxSpr;

        /// <summary>
        /// Panel user numbers start after this many reserved numbers: panel user n maps to card
        /// slot n - 2, and slot i is reported as user i + 2.
        /// </summary>
        internal const int NUM_OF_PRESERVED = 2;
        internal const int NUM_OF_USERS = 998;

        internal const int NUM_OF_TIMEZONES = 15;
        internal const int NUM_OF_LEVELS = 15;

        /// <summary>
        /// Slot i holds the parser number used for panel slot i + 1. Lookups use Array.IndexOf, so
        /// a number that appears twice only ever matches its first slot.
        /// </summary>
        private int[] _availableTimeZones;
        private int[] _availableLevels;

        /// <summary>
        /// Set when a user cannot get a card slot; only a dynamic removal clears it.
        /// </summary>
        internal bool UserLimitReached { get; private set; }

        internal event NoticeEventHandler Notice;

        internal event SprChangeEvent<PdxTimeZone> TimeZoneChanged;

        internal event SprChangeEvent<PdxLevel> LevelChanged;

        internal event SprChangeEvent<PdxUser> UserChanged;

        /// <summary>
        /// The card file name includes id, so instances with different ids keep separate files
        /// beside the executing assembly. The handlers are subscribed here, so dynamic changes are
        /// handled from construction on, even before Initialize.
        /// </summary>
        internal ParadoxSpr(Root root, SprParser spr, string id)
        {
            var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                string.Format("ParadoxStore({0},{1}).cdb", "PARADOX", id));

            _root = root;

            _spr = spr;
            _cards = new CardStorage(path, NUM_OF_USERS);

            _pdxSpr = new PdxSprData();

            _availableTimeZones = new int[NUM_OF_TIMEZONES];
            _availableLevels = new int[NUM_OF_LEVELS];

            _spr.OnTimeZoneDynamic += spr_OnTimeZoneDynamic;
            _spr.OnLevelDynamic += spr_OnLevelDynamic;
            _spr.OnUserDynamic += spr_OnUserDynamic;
        }

        /// <summary>
        /// Runs the full pass with raiseChangeEvent false, so building the initial state fires no
        /// change events. UpdateAccessInfo runs the same pass with events raised.
        /// </summary>
        internal void Initialize(int[] availableTimezones, int[] availableLevels)
        {
            _availableTimeZones.CopyOrDefault(availableTimezones);
            _availableLevels.CopyOrDefault(availableLevels);

            _pdxSpr.Users.CopyOrDefault(null);

            updateAccessInfo(availableTimezones, availableLevels, false);
        }

        internal void UpdateAccessInfo(int[] availableTimezones, int[] availableLevels)
        {
            updateAccessInfo(availableTimezones, availableLevels, true);
        }

        /// <summary>
        /// Panel user 5 reads card slot 3, for example, and gets back whatever id CardStorage holds
        /// for that slot.
        /// </summary>
        internal uint GetIntellectUserId(int paradoxUserNumber)
        {
            return _cards.GetCardSpace((uint)(paradoxUserNumber - NUM_OF_PRESERVED));
        }

        /// <summary>
        /// Hands out the result of Clone rather than the live object.
        /// </summary>
        internal PdxSprData GetFullSpr()
        {
            return _pdxSpr.Clone() as PdxSprData;
        }

        /// <summary>
        /// The available-number arrays are copied first because both slot passes and
        /// tryGetParadoxUser read them while placing users.
        /// </summary>
        private void updateAccessInfo(int[] availableTimezones, int[] availableLevels, bool raiseChangeEvent)
        {
            _availableTimeZones.CopyOrDefault(availableTimezones);
            _availableLevels.CopyOrDefault(availableLevels);

            workThroughTimezoneChanges(_availableTimeZones, _pdxSpr.TimeZones, _spr.IntellectTimeZones, raiseChangeEvent);
            workThroughLevelChanges(_availableLevels, _pdxSpr.Levels, _spr.IntellectLevels, raiseChangeEvent);
            updateUserAccess(raiseChangeEvent);
        }

        /// <summary>
        /// For each slot, looks up the parser time zone for the slot's number and compares it with
        /// == to the one the slot now wraps; a match, including both null, skips the slot.
        /// Otherwise the slot is rebuilt and reported as Create when it was empty, Remove when the
        /// parser object is gone, and Modify in all other cases.
        /// </summary>
        private void workThroughTimezoneChanges(int[] sprEx, PdxTimeZone[] pdxTimezones, IDictionary<int, Timezone> intellectTimezones, bool raiseChangeEvent)
        {
            var change = raiseChangeEvent ? TimeZoneChanged : null;

            for (var i = 0; i < sprEx.Length; ++i)
            {
                var b = sprEx[i];

                Timezone stz;
                intellectTimezones.TryGetValue(b, out stz);

                if (stz == (pdxTimezones[i] != null ? pdxTimezones[i].Ref : null)) continue;

                var ctype = ChangeType.Modify;
                if (pdxTimezones[i] == null && stz != null)
                {
                    ctype = ChangeType.Create;
                }
                else if (pdxTimezones[i] != null && stz == null)
                {
                    ctype = ChangeType.Remove;
                }

                pdxTimezones[i] = PdxTimeZone.Create(stz);
                // Reported 1-based: array index 0 is panel time zone 1.
                change.Raise(this, i + 1, pdxTimezones[i], ctype);
            }
        }

        /// <summary>
        /// Same pass as for time zones, except that each rebuilt level also receives every
        /// DeviceDoor found under the root.
        /// </summary>
        private void workThroughLevelChanges(int[] sprEx, PdxLevel[] pdxLevels, IDictionary<int, Level> intellectLevels, bool raiseChangeEvent)
        {
            var change = raiseChangeEvent ? LevelChanged : null;

            for (var i = 0; i < sprEx.Length; ++i)
            {
                var b = sprEx[i];

                Level sl;
                intellectLevels.TryGetValue(b, out sl);

                if (sl == (pdxLevels[i] != null ? pdxLevels[i].Ref : null)) continue;

                var ctype = ChangeType.Modify;
                if (pdxLevels[i] == null && sl != null)
                {
                    ctype = ChangeType.Create;
                }
                else if (pdxLevels[i] != null && sl == null)
                {
                    ctype = ChangeType.Remove;
                }

                // Doors are searched through the whole tree (true): READ_CFG puts them under their devices.
                pdxLevels[i] = PdxLevel.Create(sl, _root.FindAllChildren<DeviceDoor>(true));
                change.Raise(this, i + 1, pdxLevels[i], ctype);
            }
        }

        /// <summary>
        /// Runs in two passes. The first re-checks users already in slots: it frees the card slot
        /// of any user that no longer qualifies and replaces entries whose level or time zone
        /// changed. The second places every qualifying parser user with a numeric id.
        /// </summary>
        private void updateUserAccess(bool raiseChangeEvent)
        {
            var change = raiseChangeEvent ? UserChanged : null;

            for (var i = 0; i < _pdxSpr.Users.Length; ++i)
            {
                if (_pdxSpr.Users[i] == null) continue;

                //проверка внутренних пользователей
                PdxUser pu;
                if (!tryGetParadoxUser(_pdxSpr.Users[i].Ref, out pu))
                {
                    // Users only enter slots with ids that passed uint.TryParse, so uint.Parse
                    // gets a numeric id here.
                    _cards.RemoveCardSpace(uint.Parse(_pdxSpr.Users[i].Ref.Id));
                    _pdxSpr.Users[i] = null;
                    // Events here add NUM_OF_PRESERVED to the slot index, as the live handler
                    // does.
                    change.Raise(this, i + NUM_OF_PRESERVED, null, ChangeType.Remove);
                }
                else if (_pdxSpr.Users[i].Level != pu.Level || _pdxSpr.Users[i].TimeZone != pu.TimeZone)
                {
                    _pdxSpr.Users[i] = pu;
                    change.Raise(this, i + NUM_OF_PRESERVED, pu, ChangeType.Modify);
                }
            }

            foreach (var su in _spr.IntellectUsers.Values)
            {
                //пропуск невалидных пользователей интеллекта
                uint id;
                if (!uint.TryParse(su.Id, out id)) continue;

                //валидация пользователя
                PdxUser pu;
                if (!tryGetParadoxUser(su, out pu)) continue;

                //новый или существующий пользователь?
                uint index;
                // An existing mapping is preferred over a free slot, so a user keeps its card slot
                // across passes. Every user placed here is reported as Create, even if it was
                // already present.
                if (_cards.TryGetCardIndexById(id, out index) || _cards.TryGetFreeCardSpace(out index))
                {
                    _cards.SetCardSpace(id, index);
                    _pdxSpr.Users[index] = pu;
                    change.Raise(this, (int)index + NUM_OF_PRESERVED, pu, ChangeType.Create);
                    continue;
                }

                //переполнение
                if (!_cards.TryGetFreeCardSpace(out index))
                {
                    // Hitting the limit ends the whole pass, so users later in the enumeration
                    // stay unplaced, and the notice is raised once.
                    UserLimitReached = true;
                    Notice.Raise(this, PdxResources.RootDynRej);
                    return;
                }
            }
        }

        /// <summary>
        /// Maps the changed time zone's number to its panel slot and ignores numbers the panel does
        /// not use. On removal ObjNew is null, so the number comes from ObjOld and the slot is
        /// rebuilt from null.
        /// </summary>
        private void spr_OnTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
        {
            var i = Array.IndexOf(_availableTimeZones, (e.ObjNew ?? e.ObjOld).Number);
            if (i == -1) return;

            _pdxSpr.TimeZones[i] = PdxTimeZone.Create(e.ObjNew);
            // Events carry 1-based slot numbers, as in the bulk pass.
            TimeZoneChanged.Raise(this, i + 1, _pdxSpr.TimeZones[i], getDynamicChangeType(e.ObjOld, e.ObjNew));
        }

        /// <summary>
        /// Same as the time zone handler, except that doors are gathered again for the rebuilt
        /// level.
        /// </summary>
        private void spr_OnLevelDynamic(object sender, DynamicArgs<Level> e)
        {
            var i = Array.IndexOf(_availableLevels, (e.ObjNew ?? e.ObjOld).Number);
            if (i == -1) return;

            _pdxSpr.Levels[i] = PdxLevel.Create(e.ObjNew, _root.FindAllChildren<DeviceDoor>(true));
            LevelChanged.Raise(this, i + 1, _pdxSpr.Levels[i], getDynamicChangeType(e.ObjOld, e.ObjNew));
        }

        /// <summary>
        /// Chooses Create, Modify or Remove from the old/new pair, from whether the id already owns
        /// a card slot, and from whether the user still qualifies. A qualifying user without a slot
        /// becomes Create and needs a free slot; a user that no longer qualifies becomes Remove.
        /// </summary>
        private void spr_OnUserDynamic(object sender, DynamicArgs<User> e)
        {
            //пропуск невалидных пользователей интеллекта
            uint id;
            if (!uint.TryParse((e.ObjNew ?? e.ObjOld).Id, out id)) return;

            //определение состояния
            uint index;
            var su = e.ObjNew ?? e.ObjOld;
            var ctype = getDynamicChangeType(e.ObjOld, e.ObjNew);
            // When true, index is the user's existing slot, which Modify and Remove reuse.
            var flag = _cards.TryGetCardIndexById(id, out index);

            //валидация пользователя
            PdxUser pu = null;
            if (ctype != ChangeType.Remove)
            {
                //проверка подходящих пользователей
                if (tryGetParadoxUser(su, out pu))
                {
                    //новый или существующий пользователь?
                    if (ctype == ChangeType.Create || !flag)
                    {
                        ctype = ChangeType.Create;

                        //переполнение
                        if (!_cards.TryGetFreeCardSpace(out index))
                        {
                            // On overflow nothing is stored and no change event is raised; only
                            // the notice reports it.
                            UserLimitReached = true;
                            Notice.Raise(this, PdxResources.RootDynRej);
                            return;
                        }
                    }
                }
                else ctype = ChangeType.Remove;
            }

            //нет кандидатов на удаление - выход
            if (ctype == ChangeType.Remove && !flag) return;

            //постобработка
            switch (ctype)
            {
                // Create binds the id to the chosen slot. Remove frees the slot and clears
                // UserLimitReached, since one slot is now free. Modify keeps the existing binding.
                case ChangeType.Create: _cards.SetCardSpace(id, index); break;
                case ChangeType.Remove:
                    _cards.RemoveCardSpace(id);
                    UserLimitReached = false;
                    break;
            }
            // On Remove pu is still null, so the slot is emptied.
            _pdxSpr.Users[index] = pu;
            UserChanged.Raise(this, (int)index + NUM_OF_PRESERVED, pu, ctype);
        }

        /// <summary>
        /// A user qualifies only if it is not blocked, is not on a Never level, and has a PIN or a
        /// nonzero card. Unless it is on an Always level, it must also hold an available level with
        /// an access point on this root's core object whose time zone is -1 or available. On
        /// failure pdxUser is null.
        /// </summary>
        private bool tryGetParadoxUser(User user, out PdxUser pdxUser)
        {
            pdxUser = new PdxUser(user);

            //проверка валидности базовых параметров
            if (user.IsBlocked || user.IsNeverLevel)
            {
                Trace.TraceInformation("paradox spr: user {0} is blocked or has not level or level is 'Never'", user.Id);
                pdxUser = null;
                return false;
            }
            if (string.IsNullOrEmpty(pdxUser.Pin) && pdxUser.Card == 0)
            {
                Trace.TraceInformation("paradox spr: user {0} unuseful pin and card.", user.Id);
                pdxUser = null;
                return false;
            }
            // Always-level users skip the level, time zone, area and template setup and keep
            // PdxUser's defaults for them.
            if (user.IsAlwaysLevel) return true;

            //получение доступных Level и AccessPoint
            var levels = user.ActiveLevelIds
                .Intersect(_availableLevels).Where(_spr.IntellectLevels.ContainsKey)
                .Select(n => _spr.IntellectLevels[n])
                .ToList();
            if (levels.Count == 0)
            {
                pdxUser = null;
                return false;
            }
            // Access points from every qualifying level, not only the first, feed the time zone,
            // area and template lookups below; areas are capped at eight numbers.
            var userAps = levels.SelectMany(l => l.AccessPoints);

            //установка Level
            pdxUser.Level = Array.IndexOf(_availableLevels, levels.First().Number) + 1;

            //получение и установка доступных TimeZone
            var aps = userAps.Where(ap => ap.Type == _root.CoreType && ap.Id == _root.CoreId)
                .Where(ap => ap.TimeZone == -1 || Array.IndexOf(_availableTimeZones, ap.TimeZone) != -1);
            if (!aps.Any())
            {
                pdxUser = null;
                return false;
            }
            // If any matching point has time zone -1, TimeZone keeps its default; otherwise the
            // first point's time zone is mapped to its 1-based slot.
            if (!aps.Any(vap => vap.TimeZone == -1))
            {
                pdxUser.TimeZone = Array.IndexOf(_availableTimeZones, aps.First().TimeZone) + 1;
            }

            //получение доступных Area
            pdxUser.Areas = _root.FindAllChildren<Area>(a => userAps.Any(ap => ap.Id == a.CoreId && ap.Type == a.CoreType), false)
                .Select(a => a.Number).Take(8).ToArray();

            //установка параметров шаблона доступа
            var template = _root.FindFirstChild<AcsTemplate>(t =>
                userAps.Any(ap => ap.Id == t.CoreId && ap.Type == t.CoreType), false);
            // Without a matching AcsTemplate the options and remote template stay at PdxUser's
            // defaults.
            if (template != null)
            {
                pdxUser.Options = CommonOptions.FromMsg(template.DrarerexParams);
                pdxUser.CardOptions = CardOptions.FromMsg(template.DrarerexParams);
                pdxUser.RemoteTemplate = template.DrarerexParams.GetParamAsByte("rbt");
            }

            return true;
        }

        /// <summary>
        /// A missing old object means Create, a missing new object means Remove, and both present
        /// means Modify.
        /// </summary>
        private static ChangeType getDynamicChangeType(object objOld, object objNew)
        {
            if (objOld == null) return ChangeType.Create;
            if (objNew == null) return ChangeType.Remove;
            return ChangeType.Modify;
        }
    }
}
