/*
 * Lists poll states and the two poll priorities, High and OncePerCycle.
 */
namespace QuadeDor
{
	internal enum PollState
	{
		Unknown,
		WrongType,
		Normal
	}

	internal enum PollPriority
	{
		High,
		OncePerCycle
	}
}
