/*
 * Fetches every user ID on the device and passes them to CmGetUsers, which loads the users'
 * templates. It returns whatever CmGetUsers returns, or DISCONNECTED if fetching the IDs throws.
 */
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using System;
using System.Diagnostics;
using QuadeDor.RalsalioLite_run;
using Trace = System.Diagnostics.Trace;
using Thrift.Collections;

namespace QuadeDor
{
    class CmGetIdUsers : QuadeDor.Interfaces.ICommands
    {
        ISendMsg _msgSender;
        Client _client;
        string _coreId;
        SigmaType _sigmaType;

        internal CmGetIdUsers(Client client, string coreid, ISendMsg send, SigmaType sigmaType)
        {
            _coreId = coreid;
            _client = client;
            _msgSender = send;
            _sigmaType = sigmaType;
        }

        public Msg Send()
        {
            try
            {
                THashSet<string> userid = _client.user_DB_get_user_IDs(User_type.all);
                Msg _mess = new Msg("");
                // A new empty Msg is created for each call because CmGetUsers needs one in its
                // constructor. Exceptions thrown inside CmGetUsers.Send are caught there and do
                // not reach this catch.
                var cmGetUsers = new CmGetUsers(userid, _client, _mess, _coreId, _msgSender, _sigmaType);
                return cmGetUsers.Send();
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio] ICommands CmGetIdUsers: {0}", ex.Message);
                return new Msg("") { Action = "DISCONNECTED" };
            }
        }
    }
}
