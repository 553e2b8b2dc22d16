/*
 * Replaces the device's user database and access schedules with data built from the parser. Send
 * converts the non-zero entries of the user map into device records and builds the schedules. It
 * then clears all users and schedule slots 1 to 58 on the device, stores the new schedules, and
 * uploads users in batches of 100 while tracking free space against the enrolled-user status. An
 * exception is traced and returns a Msg with Action WAD_ERROR; success returns null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using QuadeDor.RalsalioLite_run.Properties;
using JaldeRen;
using Thrift.Collections;
using QuadeDor.RalsalioLite_run;

namespace QuadeDor
{
    class CmSetInitUsersAndSchedul : ICommands
    {
        private Dictionary<string, User_DB_record> _users;
        private List<Access_schedule> _schedules;
        private Client _client;
        private bool _enableSimilarFingerCheck;
        private SprParser _spr;
        private Dictionary<string, Int32> _usersandtz;
        private ISendMsg _msgSender;
        private SigmaType _sigmaType;


        internal CmSetInitUsersAndSchedul(Dictionary<string, Int32> usersandtz, Client client , SprParser spr, ISendMsg send,SigmaType sigmaType, bool enableSimilarFingerCheck = false)
        {
            _client = client ;
           _users = new Dictionary<string, User_DB_record>();
            _schedules =new List<Access_schedule>();
            _enableSimilarFingerCheck = enableSimilarFingerCheck;
            _spr = spr;
            _usersandtz = usersandtz;
            _msgSender = send;
            _sigmaType = sigmaType;
        }
        public Msg Send()
        {
            try
            {
                _msgSender.SendMessage("SYSTEM_MESSAGE", Resources.SprNew);
                #region AddUsers
                // Entries whose value is 0 are filtered out before conversion, so those users are
                // neither sent nor counted in _users.
                _usersandtz = _usersandtz.Where(p => p.Value != 0)
                    .ToDictionary(i => i.Key, i => i.Value);
                RalsalioUtils.AddUsers(_usersandtz,_spr,_users, _sigmaType, _msgSender);

                #endregion
                #region AddSchedule
                // Passes null for the time-zone list, whereas the schedule-only command passes its
                // own list.
                RalsalioUtils.AddSchedules(_spr, _schedules, null);

                #endregion
                _client.user_DB_delete_all_records(); 
                // Deletes schedule numbers 1 through 58, each converted to sbyte, before the new
                // set is stored.
                _client.access_schedule_delete(Enumerable.Range(1,58).Select(x=> Convert.ToSByte(x)).ToList());
                Thread.Sleep(500);
                _client.access_schedule_store(_schedules);
                Dictionary<string, User_DB_record> dict = new Dictionary<string, User_DB_record>();
                DB_status state = _client.user_DB_get_status(User_type.enrolled);

                int size = state.Size;
                int capacity = state.Capacity;

                // Worked example: 250 users give batches of 100, 100 and 50 through
                // Skip(i).Take(100); dict is cleared after each batch, so it holds only the
                // current one.
                for (var i = 0; i < _users.Count; i += 100)
                {
                    foreach (var item in _users.Skip(i).Take(100))
                    {
                        dict.Add(item.Key, item.Value);
                    }

                    // Free space is capacity minus the running size. For example, capacity 1000
                    // and size 950 leave 50, so a 100-user batch takes the else branch: only its
                    // first 50 users are sent, the shortage is reported and the loop stops.
                    if (capacity - size > dict.Count)
                    {
                        size += dict.Count;
                        _client.user_DB_set_users(dict, _enableSimilarFingerCheck);
                    }
                    else
                    {
                        _client.user_DB_set_users(dict.Take(capacity - size).ToDictionary(x => x.Key, x => x.Value), _enableSimilarFingerCheck);
                        _msgSender.SendMessage("SYSTEM_MESSAGE", string.Format(Resources.NotEnoughSpace, capacity, _users.Count));
                        break;
                    }
                    dict.Clear();
                }
                _msgSender.SendMessage("SYSTEM_MESSAGE", Resources.SprCmplt);
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio:" + _msgSender.CoreId + "] ICommands CmSetInitUsersAndSchedules: " + ex.Message);
                return new Msg("") { Action = DeviceState.WAD_ERROR };
            }
            return null;
        }
    }
}
