/*
 * Keypad object mapping twelve keys, 0 to 9 plus a and b, to integer values. Each key property
 * carries two attributes. IntellectObjectParam gives its Intellect parameter key, from value_0 to
 * value_b. KeypadParams gives the key code that ToString writes. ToString finds the keys by
 * reflection and builds a text block opened by a k line and closed by e.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lorroto.Intellect;
using DRAREREX.Misc;

namespace Lorroto {
  internal class Keypad : IntellectObject {
    internal string KeypadID { get; private set; }

    [KeypadParams("0")]
    [IntellectObjectParam("value_0")]
    public int Key0 { get; set; }

    [KeypadParams("1")]
    [IntellectObjectParam("value_1")]
    public int Key1 { get; set; }

    [KeypadParams("2")]
    [IntellectObjectParam("value_2")]
    public int Key2 { get; set; }

    [KeypadParams("3")]
    [IntellectObjectParam("value_3")]
    public int Key3 { get; set; }

    [KeypadParams("4")]
    [IntellectObjectParam("value_4")]
    public int Key4 { get; set; }
    
    [KeypadParams("5")]
    [IntellectObjectParam("value_5")]
    public int Key5 { get; set; }

    [KeypadParams("6")]
    [IntellectObjectParam("value_6")]
    public int Key6 { get; set; }
    
    [KeypadParams("7")]
    [IntellectObjectParam("value_7")]
    public int Key7 { get; set; }
    
    [KeypadParams("8")]
    [IntellectObjectParam("value_8")]
    public int Key8 { get; set; }
    
    [KeypadParams("9")]
    [IntellectObjectParam("value_9")]
    public int Key9 { get; set; }
    
    /// <summary>
    /// Keys a and b use the hexadecimal codes 0xa and 0xb, while the digits use plain decimal text.
    /// </summary>
    [KeypadParams("0xa")]
    [IntellectObjectParam("value_a")]
    public int KeyA { get; set; }
    
    [KeypadParams("0xb")]
    [IntellectObjectParam("value_b")]
    public int KeyB { get; set; }

    /// <summary>
    /// Runs the base parameter setup first, then takes IntellectType and IntellectId from the
    /// message's source.
    /// </summary>
    public override void InitParams(Msg message) {
      base.InitParams(message);
      IntellectType = message.SourceType;
      IntellectId = message.SourceId;
    }

    /// <summary>
    /// Writes "k &lt;id&gt;", then one "r 0x&lt;value in hex&gt; &lt;key code&gt;" line per tagged
    /// property, then "e", joined by newlines. For example, Key5 = 26 gives "r 0x1a 5". Line order
    /// follows GetProperties, whose order .NET does not guarantee.
    /// </summary>
    public override string ToString() {
      List<string> result = new List<string> { "k" + " " + KeypadID };
      foreach (PropertyInfo pi in GetType().GetProperties()) {
        // Only properties tagged with KeypadParams produce an r line.
        var attributeObjects = pi.GetCustomAttributes(typeof(KeypadParamsAttribute), false);
        if (attributeObjects.Length == 0)
          continue;
        string keyNormValue = ((KeypadParamsAttribute)attributeObjects[0]).KeyNormValue;
        result.Add(String.Format("r 0x{0:x} {1}", pi.GetValue(this), keyNormValue));
      }
      result.Add("e");
      return String.Join("\n", result.ToArray());
    }

    /// <summary>
    /// Sets only the keypad ID; every key value is 0 until assigned.
    /// </summary>
    internal Keypad(string keypadID) : base() {
      KeypadID = keypadID;
    }
  }
}
