/*
 * Tracks a child device's status as state strings, with the same handling as DCM. It starts at
 * NORM, gains LOST, TAMPER, FORCED and PROPPED from SIA events, and resets to NORM or LOST when an
 * operator handles the alarm.
 */
using DRAREREX.Misc;
using QuadeDor.Parsing;

namespace QuadeDor.GalaxyChilds
{
	internal class MAX : ChildBase
	{
		public MAX(Msg message) : base(message) { }

		protected override void onInit(Msg message)
		{
			base.onInit(message);

			// NORM is seeded only into an empty state list.
			if (_currentStates.Count == 0)
			{
				_currentStates.Add("NORM");
				sendStates();
			}
		}

		protected override void onMessage(Msg message)
		{
			ReactInfo reactInfo = ReactInfo.Create(message, this);

			// A null Confirmed value counts as confirmed; only an explicit false returns early
			// with a system message.
			if ((message.Action == "HANDLE_ALARM") && reactInfo.Confirmed.HasValue && !reactInfo.Confirmed.Value)
			{
				sendSystemMessage(reactInfo.ToString(), reactInfo.OperatorID, string.Empty);
				return;
			}

			if (message.Action == "HANDLE_ALARM")
			{
				// The cleared list receives a single state: LOST while the parent GalaxyPanel
				// reports offline, NORM otherwise. Nothing is sent when none of the four states is
				// present.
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
					// A MISSING sub-code on TA and TR calls switchStatesAndSendIfNeed with the two
					// states reversed. DCMTMP adds or removes TAMPER, and other sub-codes are
					// ignored.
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
				// No event in this class removes FORCED or PROPPED; only the HANDLE_ALARM reset
				// clears them.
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
