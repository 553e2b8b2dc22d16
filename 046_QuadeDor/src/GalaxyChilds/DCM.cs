/*
 * Tracks a child device's status as a list of state strings. It starts at NORM when the list is
 * empty, changes as the panel reports SIA events through PreProcessSIAEvent, and returns to NORM
 * or LOST when an operator handles the alarm in onMessage.
 */
using DRAREREX.Misc;
using QuadeDor.Parsing;

namespace QuadeDor.GalaxyChilds
{
	internal class DCM : ChildBase
	{
		public DCM(Msg message) : base(message) { }

		protected override void onInit(Msg message)
		{
			base.onInit(message);

			// NORM is seeded only into an empty list, so any states present before init are kept.
			if (_currentStates.Count == 0)
			{
				_currentStates.Add("NORM");
				sendStates();
			}
		}

		protected override void onMessage(Msg message)
		{
			ReactInfo reactInfo = ReactInfo.Create(message, this);

			// A HANDLE_ALARM that is explicitly unconfirmed is only echoed back as a system
			// message. A null Confirmed value counts as confirmed.
			if ((message.Action == "HANDLE_ALARM") && reactInfo.Confirmed.HasValue && !reactInfo.Confirmed.Value)
			{
				sendSystemMessage(reactInfo.ToString(), reactInfo.OperatorID, string.Empty);
				return;
			}

			if (message.Action == "HANDLE_ALARM")
			{
				// The reset happens only from these four states; otherwise the request changes
				// nothing and sends no reply. The single replacement state is LOST while the
				// parent panel is offline.
				if (_currentStates.Contains("FORCED") || _currentStates.Contains("TAMPER") || _currentStates.Contains("LOST") || _currentStates.Contains("PROPPED"))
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
					// TA and TR form a pair. The MISSING sub-code calls switchStatesAndSendIfNeed
					// with LOST and NORM in opposite orders, and DCMTMP adds or removes TAMPER.
					// Other sub-codes are ignored.
					switch (eventParams.Item1)
					{
						case "MISSING":
						{
							switchStatesAndSendIfNeed("LOST", "NORM");
							break;
						}
						case "DCMTMP":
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
						case "DCMTMP":
						{
							removeStateAndSendIfNeed("TAMPER", "NORM");
							break;
						}
					}

					break;
				}
				// FORCED and PROPPED are only added here. Nothing in this class removes them
				// except the HANDLE_ALARM reset.
				case "DF":
				{
					addStateAndSendIfNeed("FORCED");
					break;
				}
				case "DT":
				{
					addStateAndSendIfNeed("PROPPED");
					break;
				}
			}
		}
	}
}
