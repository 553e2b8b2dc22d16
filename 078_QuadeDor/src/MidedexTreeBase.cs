/*
 * Shared base for tree nodes that keeps a list of state names per node and reports it upstream
 * when it changes. Faults travel down the tree in one shared list, and each node removes the ones
 * it claims. Link changes likewise recurse to every descendant. _currentStates is created in
 * onInit, so the state methods need initialization first.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.LocalizationForm;
using QuadeDor.midedex_run.Properties;
using JaldeRen;

namespace QuadeDor
{
	internal abstract class MidedexTreeBase : TreeBase
	{
		protected List<String> _currentStates;

		protected abstract bool isMyFault(MidedexFault fault);

		internal MidedexTreeBase(String id, CreateChildDelegate creator)
			: base(id, creator, true, false)
		{
		}
		internal MidedexTreeBase(Msg prms)
			: base(prms)
		{
		}
		/// <summary>
		/// Sends only if a state was actually removed or added; e.g. [ARMED] with toAdd FAULT and
		/// toRemove ARMED becomes [FAULT] with one send.
		/// </summary>
		internal void SwapStates(String toAdd, String toRemove)
		{
			var isChanged = false;
			if (_currentStates.Contains(toRemove))
			{
				_currentStates.Remove(toRemove);
				isChanged = true;
			}
			if (!_currentStates.Contains(toAdd))
			{
				_currentStates.Add(toAdd);
				isChanged = true;
			}
			if (isChanged)
				sendStates();
		}
		/// <summary>
		/// ARMED stands in for an otherwise empty list, and any update other than LOST clears LOST.
		/// Example: [ARMED] with FAULT required becomes [FAULT]; FAULT then not required empties
		/// the list, which refills to [ARMED]. Both steps send.
		/// </summary>
		internal void SendStateIfChanged(bool needsToBe, String st)
		{
			var isCurrent = _currentStates.Contains(st);
			var isChanged = (needsToBe && !isCurrent) || (!needsToBe && isCurrent);
			if (needsToBe && !isCurrent) _currentStates.Add(st);
			else if (!needsToBe && isCurrent) _currentStates.Remove(st);
			if (st != "LOST" && _currentStates.Contains("LOST"))
			{
				_currentStates.Remove("LOST");
				isChanged = true;
			}
			if (_currentStates.Count == 0)
			{
				_currentStates.Add("ARMED");
				isChanged = true;
			}
			else if (_currentStates.Count > 1 && _currentStates.Contains("ARMED"))
			{
				_currentStates.Remove("ARMED");
			}
			if (isChanged)
				sendStates();
		}

		protected virtual void beforeProcessMessage(MidedexEvent ev, Msg message) { }

		internal virtual void ProcessEvent(MidedexEvent ev)
		{
			var message = new Msg(CoreType, CoreId, string.Format("{0}_{1}", ev.Code, ev.IsActivate ? "ON" : "OFF"), string.Empty);
			beforeProcessMessage(ev, message);
			SendMessage(message);
		}
		internal virtual void ProcessFaults(List<MidedexFault> faults)
		{
			// RemoveAll changes the shared list, so children never see a fault claimed here; FAULT
			// is set exactly when at least one fault was claimed.
			SendStateIfChanged((faults.RemoveAll(f => isMyFault(f)) > 0), "FAULT");
			FindAllChildren<MidedexTreeBase>(false).ForEach(c => c.ProcessFaults(faults));
		}
		protected void doLinkRoutine(bool link)
		{
			if ((this is MidedexPanel) || (this is MidedexZone))
			{
			// A restored link swaps LOST for ARMED and a lost link swaps ARMED for LOST; LINK_OK
			// or LINK_LOST is sent only when the old state was present.
			var isChanged = _currentStates.Remove(link ? "LOST" : "ARMED");
			if (isChanged) sendMessage(link ? "LINK_OK" : "LINK_LOST", "");
			if (!_currentStates.Contains(link ? "ARMED" : "LOST"))
			{
				_currentStates.Add(link ? "ARMED" : "LOST");
				isChanged = true;
			}
			if (isChanged)
				sendStates();
			}
			if (this is MidedexRoot) sendMessage(link ? "LINK_OK" : "LINK_LOST", "");
			FindAllChildren<MidedexTreeBase>(false).ForEach(c => c.doLinkRoutine(link));
		}
		internal void SendSysMessage(string message)
		{
			SendMessage(new Msg(CoreType, CoreId, "SYSTEM_MESSAGE", string.Format("param0<{0}>", message)));
		}
		protected void sendStates()
		{
			SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _currentStates.Count == 0 ? new string[] { "ARMED" } : _currentStates.ToArray()));
		}
		protected void sendMessage(String action, String param0 = "")
		{
			var message = new Msg(CoreType, CoreId, action);
			if (!String.IsNullOrEmpty(param0))
				message.SetParam("param0", param0);
			SendMessage(message);
		}
		internal Byte Number
		{
			// Nodes whose CoreType is MIDEDEX take their number from the port parameter; all
			// others use the number parameter.
			get { return CoreType == "MIDEDEX" ? DrarerexParams.GetParamAsByte("port") : DrarerexParams.GetParamAsByte("number"); }
		}
		protected override void onInit(Msg message)
		{
			_currentStates = new List<String>();
			if (message.ContainsParam("initial_state"))
				_currentStates.AddRange(message.GetParam("initial_state").Split(new Char[] { '+' }, StringSplitOptions.RemoveEmptyEntries));
		}
		protected virtual bool isMyChildType(String type, out String nearestChildType)
		{
			nearestChildType = string.Empty;
			return false;
		}
		internal virtual void AddReact(React react)
		{
			GetParent<MidedexTreeBase>().AddReact(react);
		}
	}
}
