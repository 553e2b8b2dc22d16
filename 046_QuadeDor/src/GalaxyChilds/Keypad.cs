/*
 * Tracks a keypad child's status as state strings starting at NORM. The panel's TA/TR SIA events
 * update it, and an operator handling the alarm resets it.
 */
using DRAREREX.Misc;
using QuadeDor.Parsing;

namespace QuadeDor.GalaxyChilds
{
	internal class Keypad : ChildBase
	{
		public Keypad(Msg message) : base(message) { }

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

			// Only an unconfirmed HANDLE_ALARM gets this reply; other actions are ignored
			// entirely.
			if ((message.Action == "HANDLE_ALARM") && reactInfo.Confirmed.HasValue && !reactInfo.Confirmed.Value)
			{
				sendSystemMessage(reactInfo.ToString(), reactInfo.OperatorID, string.Empty);
				return;
			}

			if (message.Action == "HANDLE_ALARM")
			{
				// Here only TAMPER and LOST trigger the reset. With neither present, nothing is
				// changed or replied.
				if (_currentStates.Contains("TAMPER") || _currentStates.Contains("LOST"))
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
					// The tamper sub-code here is "TAMPER", where DCM and MAX use "DCMTMP". TA
					// adds the state and TR removes it, and MISSING calls
					// switchStatesAndSendIfNeed with LOST and NORM in opposite orders.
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
			}
		}
	}
}
