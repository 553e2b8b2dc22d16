using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.modbuswrapper_run;

namespace QuadeDor
{
  internal abstract class ModbusTreeBase: TreeBase
  {
    internal ModbusTreeBase(string id, CreateChildDelegate creator): 
      base(id, creator, true)
    {

    }

    internal ModbusTreeBase(Msg prms) : 
      base(prms)
    {

    }

    /// <summary>
    /// Initial states come as "+"-separated names; empty parts are dropped, so "a++b" gives two
    /// states.
    /// </summary>
    protected override void onInit(Msg message)
    {
      _currentStates = new List<string>();
      if(message.ContainsParam("initial_state"))
        _currentStates.AddRange(
          message.GetParam("initial_state").Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries));
    }

    protected IEnumerable<string> GetStates()
    {
      return _currentStates;
    }

    protected override void onSetParams(Msg oldParams)
    {
      base.onSetParams(oldParams);
    }

    /// <summary>
    /// Set comparison: order and duplicates are ignored.
    /// </summary>
    internal bool CheckStatesEqual(List<string> states)
    {
      return !states.Except(_currentStates).Any() &&
        !_currentStates.Except(states).Any();
    }

    private void sendStates()
    {
      SendMessage(CoreMessageHelper.
        GetSetStateMessage(CoreType, CoreId, _currentStates.ToArray()));
    }
    /// <summary>
    /// The platform is notified only when the set of states differs; the new list replaces the
    /// stored one.
    /// </summary>
    protected bool CompareAndSendNewStates(List<string> newStates)
    {
      if (!CheckStatesEqual(newStates))
      {
        _currentStates = newStates;
        sendStates();
        return true;
      }
      else return false;
    }
    protected void SendSystemMessage(string param0)
    {
      SendMessage("SYSTEM_MESSAGE", param0);
    }

    public override void Release()
    {

    }

    List<string> _currentStates;
  }
}
