/*
 * Updates individual users on the device. Each user converted from the parser is first deleted by
 * key and then stored again only if its record has a nonzero Schedule_nb, so a user whose
 * Schedule_nb is 0 ends up removed. Free space is tracked from the enrolled-user status read once
 * before the loop; when it runs out, the remaining users are skipped and a SYSTEM_MESSAGE reports
 * the capacity. An exception is traced and returns a Msg with Action WAD_ERROR.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using QuadeDor.RalsalioLite_run.Properties;
using JaldeRen;
using Thrift.Collections;
using QuadeDor.RalsalioLite_run;

namespace QuadeDor
{
    class CmSetUser : ICommands
    {
        private Dictionary<string, User_DB_record> _users;
        private ISendMsg _msgSender;
        private SigmaType _sigmaType;
        private Client _client;
        private bool _enableSimilarFingerCheck;
        private SprParser _spr;
        private Dictionary<string, Int32> _usersandtz;

        internal CmSetUser(Dictionary<string, Int32> usersandtz,Client client,SprParser spr, ISendMsg send,SigmaType sigmaType, bool enableSimilarFingerCheck = false)
        {
            _msgSender = send;
            _sigmaType = sigmaType;
            _client = client;
            _users = new Dictionary<string, User_DB_record>();
            _enableSimilarFingerCheck = enableSimilarFingerCheck;
            _spr = spr;
            _usersandtz = usersandtz;
        }
        public Msg Send()
        {
            // Declared outside the try so the catch can put the most recently queued user's name
            // into param0.
            User_DB_record user = null;
            try
            {
                RalsalioUtils.AddUsers(_usersandtz,_spr,_users, _sigmaType, _msgSender);
                Dictionary<string, User_DB_record> dict = new Dictionary<string, User_DB_record>();
                THashSet<string> hash = new THashSet<string>();
                DB_status state = _client.user_DB_get_status(User_type.enrolled);
                int size = state.Size;
                int capacity = state.Capacity;
                // Handles one user per iteration: Skip(i).Take(1) yields the i-th entry, and dict
                // and hash are cleared at the end, so each delete and set call covers only that
                // user.
                for (var i = 0; i < _users.Count; i++)
                {
                    foreach (var item in _users.Skip(i).Take(1))
                    {
                        if (item.Value.Schedule_nb != 0)
                        {
                            user = item.Value;
                            dict.Add(item.Key, item.Value);
                        }
                        hash.Add(item.Key);
                    }
                    // Deletion runs before the capacity check, so a user that then does not fit
                    // has already been removed.
                    _client.user_DB_delete_records(hash);
                    if (capacity - size > dict.Count)
                    {
                        size += dict.Count;
                        _client.user_DB_set_users(dict, _enableSimilarFingerCheck);
                    }
                    else
                    {
                        _client.user_DB_set_users(dict.Take(capacity - size).ToDictionary(x => x.Key, x => x.Value),_enableSimilarFingerCheck);
                        _msgSender.SendMessage("SYSTEM_MESSAGE",string.Format(Resources.NotEnoughSpace,capacity, _users.Count));
                        break;
                    }
                    dict.Clear();
                    hash.Clear();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio:" + _msgSender.CoreId + "] ICommands CmSetUser: " + ex.Message);
                Msg msg = new Msg("") {Action = DeviceState.WAD_ERROR };
                if(user != null) msg.SetParam("param0",user.Name_UTF8);
                return msg;
            }
            return null;
        }
    }
}
