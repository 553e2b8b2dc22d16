/*
 * Tracks a child device's status as state strings. It starts at NORM and adds or removes LOST,
 * TAMPER, BATTERY and AC_FAIL from paired SIA events. An operator HANDLE_ALARM replaces all of
 * them with NORM, or with LOST while the parent panel is offline.
 */
using DRAREREX.Misc;
using QuadeDor.Parsing;

namespace QuadeDor.GalaxyChilds
{
	internal class RIO : ChildBase
	{
		public RIO(Msg message) : base(message) { }

		protected override void onInit(Msg message)
		{
			base.onInit(message);

			// NORM is seeded only into an empty list, so states present before init are kept.
			if (_currentStates.Count == 0)
			{
				_currentStates.Add("NORM");
				sendStates();
			}
		}

		protected override void onMessage(Msg message)
		{
			ReactInfo reactInfo = ReactInfo.Create(message, this);

			// Unlike Keypad, DCM and MAX, this confirmation check applies to every action, not
			// only HANDLE_ALARM.
			if (reactInfo.Confirmed.HasValue && !reactInfo.Confirmed.Value)
			{
				sendSystemMessage(reactInfo.ToString(), reactInfo.OperatorID, string.Empty);
				return;
			}

			if (message.Action == "HANDLE_ALARM")
			{
				// Any of the four fault states triggers the reset. The whole list is cleared, so
				// every other state present goes too.
				if (_currentStates.Contains("TAMPER") || _currentStates.Contains("LOST") || _currentStates.Contains("BATTERY") || _currentStates.Contains("AC_FAIL"))
				{
					_currentStates.Clear();
					_currentStates.Add(GetParent<GalaxyPanel>().IsOnline ? "NORM" : "LOST");
					sendStates();

					sendSystemMessage(reactInfo.ToString(), reactInfo.OperatorID, string.Empty);
				}
			}
		}

		internal override void PreProcessSIAEvent(Event siaEvent, System.Tuple<string, SIAEventType, string> eventParams)
		{
			switch (siaEvent.Name)
			{
				case "TA":
				{
					// Sub-codes other than MISSING and TAMPER are ignored. MISSING calls
					// switchStatesAndSendIfNeed with the two states in opposite orders for TA and
					// TR.
					switch (eventParams.Item1)
					{
						case "MISSING":
						{
							switchStatesAndSendIfNeed("LOST", "NORM");
							break;
						}
						case "TAMPER":
						{
							addStateAndSendIfNeed("TAMPER", new[] { "NORM", "LOST" });
							break;
						}
					}
					break;
				}
				case "TR":
				{
					switch (eventParams.Item1)
					{
						case "MISSING":
						{
							switchStatesAndSendIfNeed("NORM", "LOST");
							break;
						}
						case "TAMPER":
						{
							removeStateAndSendIfNeed("TAMPER", "NORM");
							break;
						}
					}
					break;
				}
				// YT/YR and AT/AR are add/remove pairs that act only on the BATTLOW and ACFAIL
				// sub-codes. As with TAMPER, the removal passes NORM.
				case "YT":
				{
					if (eventParams.Item1 == "BATTLOW")
						addStateAndSendIfNeed("BATTERY", new[] { "NORM", "LOST" });
					break;
				}
				case "YR":
				{
					if (eventParams.Item1 == "BATTLOW")
						removeStateAndSendIfNeed("BATTERY", "NORM");
					break;
				}
				case "AT":
				{
					if (eventParams.Item1 == "ACFAIL")
						addStateAndSendIfNeed("AC_FAIL", new[] { "NORM", "LOST" });
					break;
				}
				case "AR":
				{
					if (eventParams.Item1 == "ACFAIL")
						removeStateAndSendIfNeed("AC_FAIL", "NORM");
					break;
				}
			}
		}
	}
}
