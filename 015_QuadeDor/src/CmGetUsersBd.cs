/*
 * Imports all device users into the object tree under a new department. It reports a start
 * message, reads every user's name, first name and templates in batches of 100, and creates a
 * DEPARTMENT named after the device and source. It then sends one PERSON update per user, parented
 * to that department, and ends with a finish message. On success it returns an empty Msg; on any
 * failure it sends an error message and returns DISCONNECTED.
 */
using DRAREREX.Misc;
using static MA5G_generic_commands;
using Newtonsoft.Json;
using QuadeDor.Interfaces;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Thrift.Collections;

namespace QuadeDor
{
    internal class CmGetUsersBd : ICommands
    {
        private Client _client;
        private string _sourceType;
        private string _sourceId;
        private SprParser _prParser;
        private ISendMsg _sendMsg;
        private string _name;
        
        internal CmGetUsersBd(Client client, string name, string sourceType, string sourceId, SprParser spr, ISendMsg send)
        {
            _client = client;
            _sourceType = sourceType;
            _sourceId = sourceId;
            _prParser = spr;
            _sendMsg = send;
            _name = name;
        }

        public Msg Send()
        {
            try
            {
                _sendMsg.SendMessage("SYSTEM_MESSAGE", RalsalioLite_run.Properties.Resources.GetUsersStart);
                THashSet<string> userIds = _client.user_DB_get_user_IDs(User_type.all);
                Dictionary<string, User_DB_record> result = new Dictionary<string, User_DB_record>();
                THashSet<string> tmpUserIds = new THashSet<string>();
                THashSet<User_DB_fields> tmpFields = new THashSet<User_DB_fields>();

                tmpFields.Add(User_DB_fields.name);
                tmpFields.Add(User_DB_fields.first_name);
                tmpFields.Add(User_DB_fields.templates);

                // The batching works as in CmGetUsers: it relies on a stable enumeration order of
                // the ID set, with slices of 100 and a final smaller slice.
                for (int i = 0; i < userIds.Count; i = i + 100)
                {
                    foreach (string Id in userIds.Skip(i).Take(100))
                    {
                        tmpUserIds.Add(Id);
                    }
                    var users = _client.user_DB_get_users(tmpUserIds, tmpFields);

                    result = result.Concat(users).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                    tmpUserIds.Clear();
                }

                // The department must be sent before the persons, because each person's parent_id
                // refers to maxId.
                var updDepartment = new Msg("CORE", "", "UPDATE_OBJECT");

                updDepartment.SetParam("objtype", "DEPARTMENT");

                // The new department id is the largest existing numeric key plus one, or 1 when
                // there are none yet. Convert.ToInt32 throws on a non-numeric key.
                int maxId = _prParser.IntellectDepartments.Select(kvp => Convert.ToInt32(kvp.Key)).DefaultIfEmpty(0).Max() + 1;

                updDepartment.SetParam("objid", maxId);
                // The department is named after the device with the source ID in brackets, for
                // example a name "Hall" and source "3" give "Hall[3]".
                updDepartment.SetParam("name", _name + "[" + _sourceId + "]");
                TreeBase.SendMessage(updDepartment);

                // One UPDATE_OBJECT is sent per user. The record's First_name_UTF8 goes into the
                // surname parameter.
                foreach (KeyValuePair<string, User_DB_record> pair in result)
                {
                    var updPerson = new Msg("CORE", "", "UPDATE_OBJECT");
                    updPerson.SetParam("objtype", "PERSON");
                    updPerson.SetParam("name", pair.Value.Name_UTF8);
                    updPerson.SetParam("surname", pair.Value.First_name_UTF8);
                    updPerson.SetParam("parent_id", maxId);

                    // Users with no templates are sent without the fingerprint parameter. For the
                    // others, the templates are converted, serialized to JSON, encoded as UTF-8
                    // and then as Base64.
                    if (pair.Value.Templates != null)
                    {
                        string temp = JsonConvert.SerializeObject(RalsalioUtils.createTemplates(pair.Value.Templates));
                        updPerson.SetParam("morpholite_fingerprint", Convert.ToBase64String(
                            System.Text.Encoding.UTF8.GetBytes(temp)));
                    }

                    TreeBase.SendMessage(updPerson);
                }
                _sendMsg.SendMessage("SYSTEM_MESSAGE", RalsalioLite_run.Properties.Resources.GetUsersEnd);
                return new Msg("");
            }
            catch (Exception ex)
            {
                _sendMsg.SendMessage("SYSTEM_MESSAGE", RalsalioLite_run.Properties.Resources.GetUsersError);
                Trace.TraceError("[ralsalio:" + _sendMsg.CoreId + "] ICommands CmGetUsersBd: " + ex.Message);
                return new Msg("") { Action = "DISCONNECTED" };
            }
        }
    }
}
