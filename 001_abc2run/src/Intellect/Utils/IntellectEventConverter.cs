using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DRAREREX.Misc;
using JaldeRen;
using JaldeRen.Storage;
using JaldeRen.Storage.Database;
using abc_2_run.Communication;

namespace abc_2_run.Intellect.Utils
{
    /// <summary>
    /// Turns controller events into core events of a tree object. The event code names the event:
    /// an IntellectConsts.Events name whose AbcProtocol constant of the same name has that code.
    /// A card in the event is named by the person its device card is registered for.
    /// </summary>
    internal static class IntellectEventConverter
    {
        static readonly Dictionary<byte, string> _eventNames = typeof(IntellectConsts.Events)
            .GetFields(BindingFlags.Static | BindingFlags.NonPublic)
            .Select(x => typeof(AbcProtocol).GetField(x.Name, BindingFlags.Static | BindingFlags.NonPublic))
            .Where(x => x != null && x.FieldType == typeof(byte))
            .GroupBy(x => (byte)x.GetValue(null))
            .ToDictionary(x => x.Key, x => x.First().Name);

        /// <summary>Events of a known code, else null.</summary>
        internal static List<Msg> GetMsgEvent(TreeBase obj, AbcEventData data, IDataProvider connection)
        {
            string name;
            if (!_eventNames.TryGetValue(data.EventType, out name))
                return null;

            var msg = new Msg(obj.CoreType, obj.CoreId, name);
            msg.SetParamAsDateTime(data.Time, "date", "time");
            if (data.HasCard)
                setCard(msg, data.CardFacility, data.CardCode, connection);
            return new List<Msg>() { msg };
        }

        internal static Msg GetUnhandledMsgEvent(TreeBase obj, AbcEventData data, IDataProvider connection)
        {
            var msg = new Msg(obj.CoreType, obj.CoreId, "UNHANDLED_EVENT");
            msg.SetParam("param0", data.ToString());
            if (data.HasCard)
                setCard(msg, data.CardFacility, data.CardCode, connection);
            return msg;
        }

        internal static Msg GetUnhandledMsgEvent(TreeBase obj, AbcReaderAccessRequestEventData data, IDataProvider connection)
        {
            var msg = new Msg(obj.CoreType, obj.CoreId, "UNHANDLED_EVENT");
            msg.SetParam("param0", data.ToString());
            setCard(msg, data.CardFacility, data.CardCode, connection);
            return msg;
        }

        internal static Msg GetIntellectEvent(TreeBase obj, string action, User user, int cardIndex)
        {
            var msg = new Msg(obj.CoreType, obj.CoreId, action);
            msg.SetParam("param0", AcsNameGenerator.Card(user, cardIndex));
            msg.SetParam("param1", user.Id);
            if (cardIndex >= 0 && cardIndex < user.Cards.Count)
            {
                msg.SetParam("facility_code", user.Cards[cardIndex].Facility);
                msg.SetParam("card", user.Cards[cardIndex].Code);
            }
            return msg;
        }

        internal static Msg GetIntellectEvent(TreeBase obj, string action, byte facility, ushort code)
        {
            var msg = new Msg(obj.CoreType, obj.CoreId, action);
            msg.SetParam("param0", string.Format("Card:({0}){1}", facility, code));
            msg.SetParam("facility_code", facility.ToString());
            msg.SetParam("card", code.ToString());
            return msg;
        }

        static void setCard(Msg msg, byte facility, ushort code, IDataProvider connection)
        {
            var association = connection.GetTable<CardAssociation>().FindByIndex(new CardDeviceIndex(facility, code));
            var user = association == null ? null : User.GetUserByCard(association.IntellectFacility, association.IntellectCode);
            if (user == null)
            {
                msg.SetParam("param0", string.Format("Card:({0}){1}", facility, code));
                msg.SetParam("facility_code", facility.ToString());
                msg.SetParam("card", code.ToString());
                return;
            }
            var cardIndex = Enumerable.Range(0, user.Cards.Count)
                .FirstOrDefault(i => user.Cards[i].Facility == association.IntellectFacility && user.Cards[i].Code == association.IntellectCode);
            msg.SetParam("param0", AcsNameGenerator.Card(user, cardIndex));
            msg.SetParam("param1", user.Id);
            msg.SetParam("facility_code", association.IntellectFacility);
            msg.SetParam("card", association.IntellectCode);
        }
    }
}
