/*
 * Timer object in the Intellect object model. Its number, type and duration are filled from a
 * message's parameters and shown as a comma-separated line.
 */
using System;
using DRAREREX.Misc;
using Lorroto.Intellect;

namespace Lorroto {
  class HidTimer : IntellectObject {

    internal string Number { get; private set; }

    internal string Duration { get; private set; }

    internal string Type { get; private set; }

    internal HidTimer(string intellectID, string intellectType) : base() {
      IntellectId = intellectID;
      IntellectType = intellectType;
    }

    public override string ToString() {
      return String.Format("{0}, {1}, {2}", Number, Duration, Type);
    }

    /// <summary>
    /// Reads the number, type and timer_value parameters without calling the base InitParams.
    /// </summary>
    public override void InitParams(Msg message) {
      Number = message.GetParam("number");
      Type = message.GetParam("type");
      Duration = message.GetParam("timer_value");
    }
  }
}
