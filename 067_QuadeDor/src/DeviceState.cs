/*
 * Keeps a node's primary state plus a set of secondary states and raises OnChangeStates only when
 * a mutator actually changes them. Mutators and GetStates lock the instance and raise the event
 * while holding that lock, so a blocking handler stalls other updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace QuadeDor
{
	class DeviceState
	{
		private HashSet<string> _multipleStates;

		internal string PrimaryState { get; private set; }

		internal EventHandler<StateArgs> OnChangeStates;

		internal DeviceState()
		{
			_multipleStates = new HashSet<string>();
		}

		internal DeviceState(string connectionState)
		{
			PrimaryState = connectionState;
			_multipleStates = new HashSet<string>();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void AddState(string state)
		{
			if (_multipleStates.Add(state))
			{
				onChange();
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void ChangeStates(HashSet<string> states)
		{
			if (!_multipleStates.SetEquals(states))
			{
				// Keeps the caller's set object itself, not a copy.
				_multipleStates = states;
				onChange();
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void RemoveState(params string[] states)
		{
			if (_multipleStates.RemoveWhere(s => states.Contains(s)) > 0)
			{
				onChange();
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void SetMainState(string state)
		{
			if (PrimaryState == state)
			{
				return;
			}
			PrimaryState = state;
			onChange(true);
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal string[] GetStates()
		{
			// The primary state comes first. Example: primary CONNECTED with set {X} gives
			// [CONNECTED, X]; a null primary gives [X].
			return string.IsNullOrEmpty(PrimaryState) ? _multipleStates.ToArray() : (new[] { PrimaryState }).Concat(_multipleStates).ToArray();
		}

		private void onChange(bool isMainStateChanged = false)
		{
			if (OnChangeStates != null)
			{
				OnChangeStates(this, new StateArgs(isMainStateChanged));
			}
		}

		internal static List<string> GetHighestPriorityStates(IReadOnlyDictionary<string, int> sync, string[] states)
		{
			// Example: priorities {A:1, B:3, C:3} and states [A, B, C, D] give [B, C]; D has no
			// priority and is skipped. If no state is ranked, the result is an empty list.
			return states
				.Where(sync.ContainsKey)
				.Select(s => new { Priority = sync[s], State = s })
				.GroupBy(s => s.Priority)
				.OrderByDescending(g => g.Key)
				.Select(g => g.Select(e => e.State).ToList())
				.FirstOrDefault() ?? new List<string>();
		}
	}
}
