/*
 * Singleton that tracks persons locked after wrong PIN entries and unlocks them when their
 * reader's settings allow it. OnReact keeps the latest INIT or SET_PARAMS message of each
 * MELSANIA_READER, and Initialize and OnUserDynamic fill the set of locked user ids. The
 * IEvent8041Counter implementation counts wrong entries per reader and user and reports when the
 * reader's limit is reached. A thread started in the constructor scans the set and sends the
 * unlock update plus a notification, but it does nothing until Initialize has supplied the sender.
 * All shared collections are read and written under _lockObj.
 */
using DRAREREX.Misc;
using log4net;
using JaldeRen;
using SharpHandlers;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;

namespace MelsaNia.MelsaNiaRun.Objects
{
    class BlockedPersonsCache : IEvent8041Counter
    {
        private static BlockedPersonsCache _inst;
        MessageSenderWrapper _messageSender;
        HashSet<string> _blockedIds = new HashSet<string>();
        Object _lockObj = new Object();
        private Thread _thread;
        private volatile bool _needToStopThread;
        Dictionary<string, DRAREREX.Misc.Msg> _readersSettings = new Dictionary<string, DRAREREX.Misc.Msg>();
        DateTime _lastCheckTime = DateTime.Now;
        private const int CHECK_INTERVAL_SEC = 1;
        /// <summary>
        /// Wrong-PIN counts keyed first by reader id, then by user id.
        /// </summary>
        Dictionary<string, Dictionary<string, int>> _readerToPersonCount = new Dictionary<string, Dictionary<string, int>>();
  
        private BlockedPersonsCache()
        {
            _thread = new Thread(new ParameterizedThreadStart(threadFunc));
            // A new Thread is a foreground thread by default, so it keeps running, and keeps the
            // process alive, until Stop is called.
            _thread.Start();
        }

        internal static BlockedPersonsCache Inst
        {
            get
            {
                if (_inst == null)
                    _inst = new BlockedPersonsCache();
                return _inst;
            }
        }

        /// <summary>
        /// Rebuilds the blocked set from the users storage, keeping only blocked users with a
        /// cyrovex_locked_time value.
        /// </summary>
        internal void Initialize(MessageSenderWrapper messageSender)
        {
            _messageSender = messageSender;
            lock (_lockObj)
            {
                // A fresh set replaces the old one, so ids of users who are no longer blocked are
                // dropped.
                _blockedIds = new HashSet<string>();
                var users = SprParser.Get().IntellectUsers.Values;
                foreach (var user in users)
                {
                    if (user.IsBlocked && !string.IsNullOrEmpty(user.ExtendedParams["cyrovex_locked_time"]))
                        _blockedIds.Add(user.Id);
                }
            }
        }

        internal void Stop()
        {
            _needToStopThread = true;
        }

        internal void OnReact(Msg msg)
        {
            lock (_lockObj)
            {
                // Only reader messages matter: INIT and SET_PARAMS replace the stored settings of
                // that reader, DELETE forgets its settings and counters, and other actions are
                // ignored.
                if (msg.SourceType != "MELSANIA_READER")
                    return;
                switch (msg.Action)
                {
                    case "INIT":
                    case "SET_PARAMS":
                        _readersSettings[msg.SourceId] = msg;
                        return;
                    case "DELETE":
                        _readersSettings.Remove(msg.SourceId);
                        _readerToPersonCount.Remove(msg.SourceId);
                        return;
                }
            }
        }

        internal void OnUserDynamic(User user)
        {
            var lockedTime = user.ExtendedParams["cyrovex_locked_time"];
            // Users who become unblocked are not removed from the set here; the scanning thread
            // skips them.
            if (!user.IsBlocked || string.IsNullOrEmpty(lockedTime))
                return;
            lock (_lockObj)
            {
                foreach (var id in _blockedIds)
                {
                    if (user.Id == id)
                        return;
                }
                _blockedIds.Add(user.Id);
            }
        }

        private void threadFunc(object obj)
        {
            while (true)
            {
                // The flag is checked once per pass, so the thread notices Stop at the start of
                // its next pass.
                if (_needToStopThread)
                    return;
                Thread.Sleep(500);
                if (_messageSender == null)
                    continue;
                if ((DateTime.Now - _lastCheckTime).TotalSeconds < CHECK_INTERVAL_SEC)
                    continue;
                lock (_lockObj)
                {
                    foreach (var id in _blockedIds)
                    {
                        Thread.Sleep(1);
                        User user;
                        if (!SprParser.Get().IntellectUsers.TryGetValue(id, out user))
                            continue;
                        if (!user.IsBlocked)
                            continue;
                        var lockedTimeStr = user.ExtendedParams["cyrovex_locked_time"];
                        if (string.IsNullOrEmpty(lockedTimeStr))
                            continue;
                        // A value not in the yyyy-MM-dd HH-mm-ss form makes ParseExact throw a
                        // FormatException.
                        var lockedTime = DateTime.ParseExact(lockedTimeStr, "yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture);
                        var readerId = user.ExtendedParams["cyrovex_locked_by_reader"];
                        // A person locked by a reader with no stored settings stays locked until
                        // that reader's INIT or SET_PARAMS arrives.
                        if (!_readersSettings.ContainsKey(readerId))
                            continue;
                        // A limit of zero or less means locking is off for that reader, so the
                        // person is unlocked at once.
                        if (_readersSettings[readerId].GetParamAsInt32("_pin_lock_count") <= 0)
                        {
                            UnlockPerson(user, readerId);
                            continue;
                        }
                        if (_readersSettings[readerId].GetParamAsInt32("_pin_lock_permanent") == 1)
                            continue;
                        var blockedTime = _readersSettings[readerId].GetParamAsInt32("_pin_lock_time");
                        // Example: locked at 10:00:00 with _pin_lock_time 60, the first pass after
                        // 10:01:00 unlocks the person, while a permanent lock never times out.
                        if ((DateTime.Now - lockedTime).TotalSeconds > blockedTime)
                            UnlockPerson(user, readerId);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the lock flag, lock time and locking reader on the PERSON object in the core,
        /// then reports the unlock from the reader that locked the person. The id stays in
        /// _blockedIds, and later passes skip it only through the checks in threadFunc.
        /// </summary>
        private void UnlockPerson(User user, string readerId)
        {
            Dictionary<string, object> attrs = new Dictionary<string, object>
            {
                { "is_locked", 0 },
                { "cyrovex_locked_time", string.Empty },
                { "cyrovex_locked_by_reader", string.Empty }
            };
            _messageSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage("PERSON", user.Id, attrs));

            //фомируем уведомление для пользователя
            var notif = new Msg("MELSANIA_READER", readerId, "UNLOCKED_AFTER_WRONG_PIN");
            notif.SetParam("param0", user.ToNiceString());
            notif.SetParam("param1", user.Id);
            _messageSender.SendEvent(notif);
        }

        /// <summary>
        /// Counts one wrong entry for the user on this reader and returns true when the count
        /// reaches the reader's _pin_lock_count, resetting the count to 0. With a limit of 3 the
        /// calls return false, false, true, and the fourth call starts again at 1. An unknown
        /// reader or a limit of zero or less returns false without counting.
        /// </summary>
        bool IEvent8041Counter.Increase(string readerId, string userId)
        {
            //проверяем количество неверных вводов
            lock (_lockObj)
            {
                if (!_readersSettings.ContainsKey(readerId))
                    return false;
                var wrongPinCount = _readersSettings[readerId].GetParamAsInt32("_pin_lock_count");
                if (wrongPinCount <= 0)
                    return false;
                if (!_readerToPersonCount.ContainsKey(readerId))
                    _readerToPersonCount.Add(readerId, new Dictionary<string, int>());
                if (_readerToPersonCount[readerId].ContainsKey(userId))
                    _readerToPersonCount[readerId][userId]++;
                else
                    _readerToPersonCount[readerId].Add(userId, 1);
                if (_readerToPersonCount[readerId][userId] >= wrongPinCount)
                {
                    _readerToPersonCount[readerId][userId] = 0;
                    return true;
                }
            }
            return false;
        }
    }
}
