/*
 * Removes a list of user records from the device's user database in one call. It returns null on
 * success and a DISCONNECTED message if the device call throws.
 */
using System;
using System.Collections.Generic;
using QuadeDor.Interfaces;
using DRAREREX.Misc;
using System.Diagnostics;
using static MA5G_generic_commands;
using Thrift.Collections;

namespace QuadeDor
{
    class CmDeleteUsers : QuadeDor.Interfaces.ICommands
    {
        List<string> _usersid;
        THashSet<string> _userIds;
        private Client _client;

        internal CmDeleteUsers(List<string> usersid, Client client)
        {
            _userIds = new THashSet<string>();
            _client = client;
            _usersid = usersid;
        }

        public Msg Send()
        {
            // The IDs are copied into a Thrift set, so duplicates in the list collapse into one.
            // The set is created once in the constructor, so a second Send call still holds the
            // IDs from the first.
            foreach (string id in _usersid)
            {
                _userIds.Add(id);
            }

            try
            {
               _client.user_DB_delete_records(_userIds);
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio] ICommands CmDeleteUsers: {0}", ex.Message);
                return new Msg("") { Action = "DISCONNECTED" };
            }
            return null;
        }
    }
}
