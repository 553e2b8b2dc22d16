/*
 * Invokes an event delegate only when it has subscribers and returns whether it was invoked, so
 * callers can skip their own null checks.
 */
using System;

namespace QuadeDor
{
	internal static class EventExtension
	{
		internal static bool Raise<T>(this EventHandler<T> theEvent,
			object source, T args) where T : EventArgs
		{
			if (theEvent != null)
			{
				theEvent(source, args);
				return true;
			}
			return false;
		}

		internal static bool Raise(this EventHandler<QuadeDor.StorageObjects.StorageObject> theEvent, object source, QuadeDor.StorageObjects.StorageObject obj)
		{
			if (theEvent != null)
			{
				theEvent(source, obj);
				return true;
			}
			return false;
		}

		internal static bool Raise(this EventHandler theEvent, object source)
		{
			if (theEvent != null)
			{
				// A new EventArgs instance is created on each raise.
				theEvent(source, new EventArgs());
				return true;
			}
			return false;
		}
	}
}
