/*
 * Pushes local schedules, access levels, departments and employees with their cards to a remote
 * access-control API through WebAPIClient. Each Set call throws when the API answers with token
 * zero, and otherwise saves the returned token on the local object under "uprox_token" when it
 * differs from the token sent. Later requests take tokens, via GetToken, of schedules, levels and
 * departments found in the SprParser dictionaries, which is why WriteSpr writes the four groups in
 * that order. One shared helper turns access points into door and schedule token pairs for levels,
 * departments and employees. Card tokens are cached by card code, loaded once from the API and
 * dropped whenever the connection state changes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JaldeRen;
using QuadeDor.run.Properties;
using QuadeDor.WebAPI;

namespace QuadeDor
{
    internal class ExportManager
    {
        private readonly WebAPIClient _api;
        private readonly Root _root;
        private readonly ConnectionManager _connectionMgr;

        /// <summary>
        /// Shared core instance, used here only to save the tokens returned by the API back onto
        /// local objects.
        /// </summary>
        private Core Core => Core.Instance;

        /// <summary>
        /// Lookup dictionaries of local timezones, levels and departments, plus access point
        /// resolution for employees.
        /// </summary>
        private SprParser Spr => SprParser.Get();

        /// <summary>
        /// Card code to card token cache, filled lazily by getCardTokensAsync; null means it must
        /// be reloaded from the server.
        /// </summary>
        private volatile ConcurrentDictionary<string, int> _cardTokens;

        internal ExportManager(Root root, WebAPIClient api, ConnectionManager connectionMgr)
        {
            if (root == null)
            {
                throw new ArgumentNullException(nameof(root));
            }
            if (api == null)
            {
                throw new ArgumentNullException(nameof(api));
            }
            if (connectionMgr == null)
            {
                throw new ArgumentNullException(nameof(connectionMgr));
            }

            _root = root;
            _api = api;
            _connectionMgr = connectionMgr;

            // Any connection state change clears the cache, so the next card write or delete
            // fetches the card list again.
            _connectionMgr.StateChanged += (s, e) => _cardTokens = null;
        }

        /// <summary>
        /// Order matters: access rules need schedule tokens, departments need level tokens, and
        /// employees need department and level tokens.
        /// </summary>
        internal async Task WriteSpr(List<Timezone> timezones, List<Level> levels, List<Department> departments, List<User> users, 
            CancellationToken token)
        {
            await WriteSchedules(timezones, token);
            await WriteAccessGroups(levels, token);
            await WriteDepartments(departments, token);
            await WriteEmployees(users, token);
        }

        internal async Task WriteSchedules(IReadOnlyList<Timezone> timezones, CancellationToken token)
        {
            foreach (var timezone in timezones)
            {
                await WriteSchedule(timezone, token);
            }
        }

        /// <summary>
        /// Chooses one of three schedule shapes: a shiftwork period built from shift intervals, a
        /// weekly schedule built from day-masked intervals, or a single empty day when the timezone
        /// has neither.
        /// </summary>
        internal async Task WriteSchedule(Timezone timezone, CancellationToken token)
        {
            var request = new ScheduleSetRequest
            {
                Name        = timezone.ExtendedParams["name"],
                Token        = timezone.GetToken(),
                StartDate   = DateTime.Now.Date,
            };

            // Groups shift intervals by Period and keeps the group with the most entries; among
            // equal counts the last group in GroupBy order wins. Example: periods 4, 4, 4, 7 give
            // the period 4 group with three intervals.
            var group = timezone.ShiftworkIntervals.GroupBy(i => i.Period).OrderBy(g => g.Count()).LastOrDefault();
            if (group != null && group.Any())
            {
                // Day indexes are counted from the earliest start date in the chosen group.
                var startDate = group.Min(i => i.StartDate);
                var intervalsByDays = group.GroupBy(i => i.StartDate).ToDictionary(d => d.Key, d => d.ToList());
                var period = group.Key;

                request.Period    = period;
                request.Days      = new List<DayDetails>(period);
                request.StartDate = startDate.AddDays(2); // А вдруг часы зависнут Т_Т
                request.Weekly    = false;

                for (var d = 0; d < period; d++)
                {
                    var day = new DayDetails();
                    // GetPeriodDay places each interval's start date into one of the period's days
                    // relative to startDate, and day d takes the intervals that land on it.
                    var intervals = group.Where(i => i.StartDate.GetPeriodDay(period, startDate) == d);

                    day.Intervals.AddRange(intervals.Select(i =>
                    {
                        var start = i.BeginDateTime.GetTimeOfDayMinutes();
                        var finish = i.EndDateTime.GetTimeOfDayMinutes();
                        // A finish of 1439 minutes or more is sent as 1440, so an interval ending
                        // at the last minute of the day covers the day to its end. Example: 08:00
                        // to 23:59 becomes Start 480, Finish 1440.
                        return new IntervalInfo { Start = start, Finish = finish >= 1439 ? 1440 : finish };
                    }));

                    // A day with no intervals still gets one default IntervalInfo, so Days always
                    // holds exactly one entry per period day.
                    if (day.Intervals.Count == 0)
                    {
                        day.Intervals.Add(new IntervalInfo());
                    }

                    request.Days.Add(day);
                }
            }
            else if (timezone.Intervals.Any())
            {
                request.Period  = 7;
                request.Weekly  = true;
                request.Days    = new List<DayDetails>(7);

                for (var d = 0; d < 7; d++)
                {
                    var day = new DayDetails();
                    // Day is a bit mask with bit d for week day d. Example: Day = 5 (binary 101)
                    // puts the interval on days 0 and 2.
                    var intervals = timezone.Intervals.Where(i => (i.Day & (1 << d)) > 0);

                    day.Intervals.AddRange(intervals.Select(i =>
                    {
                        var start = i.BeginTime.GetTimeOfDayMinutes();
                        var finish = i.EndTime.GetTimeOfDayMinutes();
                        return new IntervalInfo {Start = start, Finish = finish >= 1439 ? 1440 : finish};
                    }));

                    if (day.Intervals.Count == 0)
                    {
                        day.Intervals.Add(new IntervalInfo());
                    }

                    request.Days.Add(day);
                }
            }
            else
            {
                // With no intervals of either kind, a one-day period is sent with a single default
                // interval.
                request.Period = 1;

                var day = new DayDetails();
                day.Intervals.Add(new IntervalInfo());
                request.Days.Add(day);
            }

            var response = await _api.ScheduleSet(request, token);
            // A zero result token means the server did not store the schedule.
            if (response.ResultToken == 0)
            {
                throw new Exception(string.Format(Resources.ErrorTimezoneWriteFmt, request.Name));
            }

            // Only a changed token is saved, so rewriting an object that already has its token
            // costs no local update.
            if (request.Token != response.ResultToken)
            {
                await Core.UpdateAsync(timezone, new Dictionary<string, object>
                {
                    ["uprox_token"] = response.ResultToken.ToString(),
                }, token);
            }
        }

        /// <summary>
        /// A token of zero means the schedule was never written to the server, so there is nothing
        /// to delete.
        /// </summary>
        internal async Task DeleteSchedule(Timezone timezone, CancellationToken cancellationToken)
        {
            var token = timezone.GetToken();
            if (token != 0)
            {
                var request = new ScheduleDeleteRequest { Tokens = new List<int> {token} };
                await _api.ScheduleDelete(request, cancellationToken);
            }
        }

        internal async Task WriteAccessGroups(IReadOnlyList<Level> levels, CancellationToken token)
        {
            foreach (var level in levels)
            {
                await WriteAccessGroup(level, token);
            }
        }

        /// <summary>
        /// The group's rules come from the level's access points, which getAccessRules filters to
        /// this core's doors and to schedules that already have tokens.
        /// </summary>
        internal async Task WriteAccessGroup(Level level, CancellationToken token)
        {
            var request = new AccessGroupSetRequest
            {
                Token           = level.GetToken(),
                Name            = level.ExtendedParams["name"],
                Rules           = getAccessRules(level.AccessPoints)
            };

            var response = await _api.AccessGroupSet(request, token);
            if (response.ResultToken == 0)
            {
                throw new Exception(string.Format(Resources.ErrorAccessLevelWriteFmt, request.Name));
            }

            if (request.Token != response.ResultToken)
            {
                await Core.UpdateAsync(level, new Dictionary<string, object>
                {
                    ["uprox_token"] = response.ResultToken.ToString()
                }, token);
            }
        }

        internal async Task DeleteAccessGroup(Level level, CancellationToken cancellationToken)
        {
            var token = level.GetToken();
            if (token != 0)
            {
                var request = new AccessGroupDeleteRequest { Tokens = new List<int> {token} };
                await _api.AccessGroupDelete(request, cancellationToken);
            }
        }

        /// <summary>
        /// Walks the tree depth-first from the parent's children, so a parent is always written
        /// before its children and they can use its token. If no department has the given id (the
        /// first call), the departments without an owner (the core's top level) are written at that
        /// level.
        /// </summary>
        internal async Task WriteDepartments(IReadOnlyList<Department> departments,
            CancellationToken token, string parentDepartmentId = "0")
        {
            var parentDepartment = departments.FirstOrDefault(d => d.Id == parentDepartmentId);
            var ownerId = parentDepartment?.Id ?? string.Empty;
            // When no department has the given id, ownerId is empty and the departments with an
            // empty OwnerId are selected. When it exists, its own id is used as the owner to
            // match.
            var childDepartments = departments.Where(d => d.OwnerId == ownerId).ToList();

            foreach (var department in childDepartments)
            {
                await WriteDepartment(department, token);
                // Recursing right after each write means a child's parent already holds its
                // returned token when the child is sent.
                await WriteDepartments(departments, token, department.Id);
            }
        }

        internal async Task WriteDepartment(Department department, CancellationToken token)
        {
            Department idDepartment;
            // A department whose owner is known but has no token is skipped. When the owner is not
            // found, idDepartment stays null and the department is sent with ParentToken 0.
            if (Spr.IntellectDepartments.TryGetValue(department.OwnerId, out idDepartment) && idDepartment.GetToken() == 0)
            {
            	// Перенесена в корень
                return;
            }

            var request = new DepartmentSetRequest
            {
                Token           = department.GetToken(),
                ParentToken     = idDepartment != null ? idDepartment.GetToken() : 0,
                Name            = department.Name
            };

            var departmentLevels = department.LevelList;
            // A single level is mapped to a shared access group: -1 means the always group, a
            // known level with a token uses that level's group, and any other value falls back to
            // the never group.
            if (departmentLevels.Count == 1)
            {
                if (departmentLevels[0] == -1)
                {
                    request.AccessGroupToken = _root.AccessGroupAlways;
                }
                else
                {
                    Level idLevel;
                    if (Spr.IntellectLevels.TryGetValue(departmentLevels[0], out idLevel) && idLevel.GetToken() != 0)
                    {
                        request.AccessGroupToken = idLevel.GetToken();
                    }
                    else
                    {
                        request.AccessGroupToken = _root.AccessGroupNever;
                    }
                }
            }
            else
            {
                // With zero or several levels, the access points of every known level are merged
                // into the department's own rules. Unknown level ids are dropped.
                var accessPoints =
                    departmentLevels
                        .Select(l =>
                        {
                            Level idLevel;
                            return Spr.IntellectLevels.TryGetValue(l, out idLevel) ? idLevel : null;
                        })
                        .Where(l => l != null)
                        .SelectMany(l => l.AccessPoints);

                request.OwnAccessRules = getAccessRules(accessPoints);

                // When no usable rule is left, the never group is set so the department does not
                // end up without any access setting.
                if (request.OwnAccessRules.Count == 0)
                {
                    request.AccessGroupToken = _root.AccessGroupNever;
                }
            }

            var response = await _api.DepartmentSet(request, token);
            if (response.ResultToken == 0)
            {
                throw new Exception(string.Format(Resources.ErrorDepartmentWriteFmt, request.Name));
            }

            if (request.Token != response.ResultToken)
            {
                await Core.UpdateAsync(department, new Dictionary<string, object>
                {
                    ["uprox_token"] = response.ResultToken.ToString()
                }, token);
            }
        }

        internal async Task DeleteDepartment(Department department, CancellationToken cancellationToken)
        {
            var token = department.GetToken();
            if (token != 0)
            {
                var request = new DepartmentDeleteRequest { Tokens = new List<int> {token} };
                await _api.DepartmentDelete(request, cancellationToken);
            }
        }

        internal async Task WriteEmployees(IReadOnlyList<User> employees, CancellationToken token)
        {
            foreach (var employee in employees)
            {
                await WriteEmployee(employee, token);
            }
        }

        internal async Task WriteEmployee(User employee, CancellationToken token)
        {
            // Zero stays the group token unless one of the branches below assigns another.
            const int accessGroupToken = 0;
            Department idDepartment;
            // Unlike departments, an employee is skipped both when its department is unknown and
            // when that department has no token yet.
            if (!Spr.IntellectDepartments.TryGetValue(employee.DepId, out idDepartment) || idDepartment.GetToken() == 0)
            {
                // Перенесен в корень
                return;
            }

            var cardCodes = new List<string>();
            var cardTokens = new List<int>();

            foreach (var card in employee.Cards)
            {
                // Only a FormatException from an invalid card code is logged and the card skipped;
                // any other failure stops the employee write. A code is added only after its card
                // was written, so both lists stay in step.
                try
                {
                    cardTokens.Add(await WriteCard(card, employee, token));

                    cardCodes.Add(card.GetValvafenCode());
                }
                catch (FormatException ex)
                {
                    Trace.TraceWarning("{0}:{1}:WriteCard:{2}", _root.CoreType, _root.CoreId, ex.Message);
                }
            }

            var request = new EmployeeSetRequest
            {
                Token                   = employee.GetToken(),
                Name                    = employee.GetFullName(),
                Post                    = employee.ExtendedParams["post"],
                EmployeeNumber          = employee.ExtendedParams["tabnum"],
                Email                   = employee.ExtendedParams["email"],
                DepartmentToken         = idDepartment.GetToken(),
                AccessGroupToken        = accessGroupToken,
                CardCodes               = cardCodes,
                CardTokens              = cardTokens
            };

            // One inherited level means the employee takes the department's group. One own level
            // maps like a department's single level. Any other count builds own rules from
            // Spr.GetAccessPoints.
            if (employee.IsAccessLevelInherited() && employee.Levels.Count == 1)
            {
                request.AccessGroupInherited = true;
            }
            else if (!employee.IsAccessLevelInherited() && employee.Levels.Count == 1)
            {
                if (employee.IsAlwaysLevel)
                {
                    request.AccessGroupToken = _root.AccessGroupAlways;
                }
                else
                {
                    Level idLevel;
                    if (Spr.IntellectLevels.TryGetValue(employee.Levels[0].Id, out idLevel) && idLevel.GetToken() != 0)
                    {
                        request.AccessGroupToken = idLevel.GetToken();
                    }
                    else
                    {
                        request.AccessGroupToken = _root.AccessGroupNever;
                    }
                }
            }
            else
            {
                var accessPoints = Spr.GetAccessPoints(employee, true);
                request.OwnAccessRules = getAccessRules(accessPoints);

                if (request.OwnAccessRules.Count == 0)
                {
                    request.AccessGroupToken = _root.AccessGroupNever;
                }
            }

            // PhotoChanged follows the SyncPhotos setting, and the photo starts empty, so when
            // syncing is on and the file is missing an empty photo is sent.
            if ((request.PhotoChanged = _root.SyncPhotos))
                request.PhotoBase64 = string.Empty;
            if (request.PhotoChanged && File.Exists(employee.GetPhotoPath()))
            {
                // The stored image is re-encoded as JPEG whatever its file format, which is why
                // the extension is always ".jpg".
                using (var image = Image.FromFile(employee.GetPhotoPath()))
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        image.Save(memoryStream, ImageFormat.Jpeg);
                        request.PhotoBase64 = Convert.ToBase64String(memoryStream.ToArray());
                        request.PhotoFileExt = ".jpg";
                    }
                }
            }

            var response = await _api.EmployeeSet(request, token);
            if (response.ResultToken == 0)
            {
                throw new Exception(string.Format(Resources.ErrorEmployeeWriteFmt, request.Name));
            }

            if (request.Token != response.ResultToken)
            {
                await Core.UpdateAsync(employee, new Dictionary<string, object>
                {
                    ["uprox_token"] = response.ResultToken.ToString()
                }, token);
            }
        }

        internal async Task DeleteEmployee(User employee, CancellationToken cancellationToken)
        {
            var token = employee.GetToken();
            if (token != 0)
            {
                await _api.EmployeeDelete(token, cancellationToken);
            }
        }

        /// <summary>
        /// Returns the server token of the card. The cache supplies the current token for an
        /// existing code, and an unknown code is sent with token 0. Throws FormatException for an
        /// invalid code before any request is made.
        /// </summary>
        internal async Task<int> WriteCard(User.Card card, User employee, CancellationToken token)
        {
            if (card == null)
            {
                throw new ArgumentNullException(nameof(card));
            }
            if (employee == null)
            {
                throw new ArgumentNullException(nameof(employee));
            }

            var cardCode = card.GetValvafenCode();
            if (!cardCode.IsValidCardCode())
            {
                throw new FormatException($"Invalid card code value {card.GetName()}");
            }

            var cardTokens = await getCardTokensAsync(token);
            int cardToken;
            cardTokens.TryGetValue(cardCode, out cardToken);

            var request = new CardSetRequest
            {
                Token                   = cardToken,
                Code                    = cardCode,
                Name                    = card.GetName(),
                UserToken               = employee.GetToken(),
                Email                   = employee.ExtendedParams["email"],
                PIN                     = employee.ExtendedParams["pin"],
                Disalarm                = CoreExtension.GetBoolParam(employee.ExtendedParams["uprox_disalarm"]),
                VIP                     = CoreExtension.GetBoolParam(employee.ExtendedParams["uprox_vip"]),
                Security                = CoreExtension.GetBoolParam(employee.ExtendedParams["uprox_security"]),
                AntipassbackDisabled    = !employee.IsApb,
                IdentifierType          = IdType.Card,
                Status                  = (IdStatus)(employee.IsBlocked ? 2 : 1),
                ValidFrom               = employee.Begin ?? default(DateTime),
                ValidTo                 = employee.Expired ?? default(DateTime)
            };

            var response = await _api.CardSet(request, token);
            if (response.ResultToken == 0)
            {
                throw new Exception(string.Format(Resources.ErrorEmployeeCardWriteFmt, employee.GetFullName(), card.GetName()));
            }

            // Caching the returned token means a later write of the same code sends that token
            // instead of 0.
            return cardTokens[cardCode] = response.ResultToken;
        }

        /// <summary>
        /// Throws FormatException for an invalid code. A valid code that is missing from the cache
        /// causes no request.
        /// </summary>
        internal async Task DeleteCard(User.Card card, CancellationToken token)
        {
            var cardTokens = await getCardTokensAsync(token);

            var cardCode = card.GetValvafenCode();
            if (!cardCode.IsValidCardCode())
            {
                throw new FormatException($"Invalid card code value {card.GetName()}");
            }

            int id;
            if (cardCode.IsValidCardCode() && cardTokens.TryGetValue(cardCode, out id))
            {
            	var request = new CardDeleteRequest
            	{
            	    Tokens = new List<int> {id}
            	};

                await _api.CardDelete(request, token);

                // The code leaves the cache only after the delete call returns, so a failed call
                // keeps the cached token.
                cardTokens.TryRemove(cardCode, out id);
            }
        }

        /// <summary>
        /// Keeps only access points of type "UPROX_DOOR" whose Id begins with this core's CoreId,
        /// and pairs each matching door's token with a schedule token. Points whose schedule token
        /// resolves to 0, or whose door is not found among the root's descendants, are dropped.
        /// Example: TimeZone -1 on a known door gives that door with the always schedule.
        /// </summary>
        private List<AccessRuleDetails> getAccessRules(IEnumerable<Level.AccessPoint> accessPoints)
        {
            var accessRules = new List<AccessRuleDetails>();

            foreach (var ap in accessPoints.Where(ap => ap.Type == "UPROX_DOOR" && ap.Id.StartsWith(_root.CoreId)))
            {
                int scheduleToken;

                switch (ap.TimeZone)
                {
                    case -2:
                        scheduleToken = _root.ScheduleNever;
                        break;
                    case -1:
                        scheduleToken = _root.ScheduleAlways;
                        break;
                    default:
                        Timezone idTimezone;
                        Spr.IntellectTimeZones.TryGetValue(ap.TimeZone, out idTimezone);
                        // An unknown timezone id, or a timezone not yet written, yields 0, which
                        // drops the rule below.
                        scheduleToken = idTimezone != null ? idTimezone.GetToken() : 0;
                        break;
                }

                if (scheduleToken != 0)
                {
                    Door door;
                    if ((door = _root.FindFirstChild<Door>(d => d.CoreId == ap.Id, true)) != null)
                    {
                        accessRules.Add(new AccessRuleDetails
                        {
                            DoorToken     = door.ObjectToken,
                            ScheduleToken = scheduleToken
                        });
                    }
                }
            }

            return accessRules;
        }

        private async Task<ConcurrentDictionary<string, int>> getCardTokensAsync(CancellationToken token)
        {
            // The field is read once into a local, so a clear from a connection state change
            // during the await does not affect this call.
            var tokens = _cardTokens;
            if (tokens == null)
            {
                var request = new CardGetListRequest();
                var response = await _api.CardGetList(request, token);

                // Only card identifiers with a non-empty code are cached. A null card list gives
                // an empty cache.
                tokens = new ConcurrentDictionary<string, int>((response.Card ?? Enumerable.Empty<CardDetails>())
                    .Where(c => (c.IdentifierType == IdType.Card) && (!string.IsNullOrEmpty(c.Code)))
                    .ToDictionary(c => c.Code, c => c.Token));
            }

            // Storing the result makes the following calls reuse the loaded list until the
            // connection state changes again.
            return _cardTokens = tokens;
        }
    }
}
