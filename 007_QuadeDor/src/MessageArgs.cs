/*
 * Carries one text status message for server event handlers.
 */
using System;

namespace QuadeDor
{
	internal class MessageArgs : EventArgs
	{
		internal string Message { get; }

		internal MessageArgs(string message) => Message = message;
	}
}
