namespace QuadeDor {
	/// <summary>
	/// States of an event. Expired and ExpiredAction both mean declined, the latter by an action
	/// timeout.
	/// </summary>
	internal enum EventsState {
		// Event was sent and wait for approve
		NeedsApprove,
		
		// Approve, checking memo, feedback
		Info,

		// Already approved
		Approved,

		// Event was sent and wait for approve outside operator workplace by external controller
		ExternalApprove,
		
		// Event was declined
		Expired,
		
		// Event was declined by timeout of an action
		ExpiredAction
	}
}
