/*
 * Chooses the Child type from the message's source type: exactly "HID_ENTRANCE" yields an
 * Entrance, and any other value a plain Child, both given the same map and sender.
 */
using DRAREREX.Misc;
using JaldeRen;
using System.Collections.Generic;

namespace WinPak.WinPakRun.Objects
{
    class ChildBuilder
    {
        internal Child Create(Msg msg, Dictionary<int, string> states, MyEventSender eventSender)
        {
            var intType = msg.SourceType;
            if (intType == "HID_ENTRANCE")
                return new Entrance(msg, states, eventSender);
            else
                return new Child(msg, states, eventSender);
        }

    }
}
