using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using JaldeRen;
using Timer = System.Threading.Timer;

namespace Satel2Run.Satel2Run
{
    class UserTempLevelChangedEventArgs : EventArgs
    {
        internal string PersonId { get; set; }
    }

    /// <summary>
    /// Tracks users with temporary access levels and raises UserTempLevelChanged when one of their
    /// levels starts or ends.
    /// </summary>
    internal class TempLevelsSupport
    {
        private static TempLevelsSupport _inst;
        private Timer _timer;
        // Внутренний список, где храним id пользователей с временными уровнями
        private readonly HashSet<string> _personsWithTempLevels = new HashSet<string>(); 
        // Время последней проверки уровней
        private DateTime _lastCheckTime = DateTime.Now;
        internal event EventHandler<UserTempLevelChangedEventArgs> UserTempLevelChanged;

        internal static TempLevelsSupport Inst
        {
            get { return _inst ?? (_inst = new TempLevelsSupport()); }
        }

        internal void Init()
        {
            // Обрабатываем всех пользователей, которые на данный момент есть в справочнике    
            foreach (var person in SprParser.Get().IntellectUsers.Values)
            {
                foreach (var levelInfo in person.Levels)
                {
                    if (levelInfo.Temporary)
                    {
                        _personsWithTempLevels.Add(person.Id);
                        break;
                    }
                }
            }
            // Runs at once and then every 10 seconds on a thread-pool thread.
            _timer = new Timer(checkLevels, null, 0, 10000);
        }

        // Обработчик события изменения пользователя в справочнике
        internal void OnUserDynamic(object sender, DynamicArgs<User> e)
        {
            lock (_personsWithTempLevels)
            {
                if (e.ObjNew == null)
                {
                    // пользователь удален из справочника
                    _personsWithTempLevels.Remove(e.ObjOld.Id);
                    return;
                }
                // пользователь добавлен или отредактирован
                foreach (var levelInfo in e.ObjNew.Levels)
                {
                    if (levelInfo.Temporary)
                    {
                        _personsWithTempLevels.Add(e.ObjNew.Id);
                        return;
                    }
                }
            }
        }

        // Проверяем, в одном из последних интервалов начались или закончились временные уровни для закэшированных
        // пользователей т.е. надо вызывать эвенты, чтобы получить list_update и пересчитать уровни
        internal void checkLevels(object state)
        {
            var now = DateTime.Now;
            lock (_personsWithTempLevels)
            {
                foreach (var personId in _personsWithTempLevels)
                {
                    User user;
                    if (!SprParser.Get().IntellectUsers.TryGetValue(personId, out user)) 
                        continue;
                    foreach (var levelInfo in user.Levels)
                    {
                        if (!levelInfo.Temporary) 
                            continue;
                        
                        // Нужно проверить, начинал или заканчивался в рассматриваемый интервал
                        if ((!levelInfo.Begin.HasValue || levelInfo.Begin.Value <= _lastCheckTime ||
                             levelInfo.Begin.Value >= now) &&
                            (!levelInfo.End.HasValue || levelInfo.End.Value <= _lastCheckTime ||
                             levelInfo.End.Value >= now)) 
                            continue;
                        // Нужно обновить уровни доступа у пользователя
                        var handler = UserTempLevelChanged;
                        if (handler != null)
                            handler(this, new UserTempLevelChangedEventArgs { PersonId = user.Id });
                        // One event per user per check is enough, since the handler recalculates
                        // all of the user's levels.
                        break;
                    }
                }
            }
            // Set after the scan so the next interval starts exactly where this one ended and no
            // boundary is missed.
            _lastCheckTime = now;
        }
    }
}
