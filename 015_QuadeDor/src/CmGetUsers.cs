/*
 * Loads the stored templates for a given set of user IDs in batches of 100. It hands the combined
 * records to RalsalioUtils.LevelDynamic and returns that call's result, or DISCONNECTED if any
 * step throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using QuadeDor.RalsalioLite_run;
using Thrift.Collections;

namespace QuadeDor
{
    class CmGetUsers : ICommands
    {
        Msg _mess;
        string _coreid;
        THashSet<string> _userId;
        ISendMsg _msgSender;
        Client _client;
        private SigmaType _sigmaType;

        internal CmGetUsers(THashSet<string> userid, Client client, Msg mess, string coreid, ISendMsg msgSender, SigmaType sigmaType)
        {
            _coreid = coreid;
            _mess = mess;
            _userId = userid;
            _client = client;
            _msgSender = msgSender;
            _sigmaType = sigmaType;
        }

        public Msg Send()
        {
            try
            {
                Dictionary<string, User_DB_record> result = new Dictionary<string, User_DB_record>();
                THashSet<string> userIds = new THashSet<string>();
                THashSet<User_DB_fields> tmp = new THashSet<User_DB_fields>();

                // Only the templates field is requested for each user.
                tmp.Add(User_DB_fields.templates);

                // Each pass takes the next 100 IDs in the set's enumeration order, so the set must
                // not change during the loop. With 250 IDs, the batches are 100, 100 and 50.
                for (int i = 0; i < _userId.Count; i = i + 100)
                {
                    foreach (string Id in _userId.Skip(i).Take(100))
                    {
                        userIds.Add(Id);
                    }
                    var users = _client.user_DB_get_users(userIds, tmp);

                    // Batches are merged by building a new dictionary each time. Because the IDs
                    // come from a set, no key appears twice and ToDictionary does not throw.
                    result = result.Concat(users).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                    // The batch set is reused, so it is cleared before the next 100 IDs are added.
                    userIds.Clear();
                }
                return RalsalioUtils.LevelDynamic(result, _coreid, _client, _msgSender, _sigmaType);
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio] ICommands CmGetUsers: {0}", ex.Message);
                return new Msg("") { Action = "DISCONNECTED" };
            }
        }
    }
}
