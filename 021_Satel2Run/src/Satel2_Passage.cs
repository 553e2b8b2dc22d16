/*
 * Defines the outcome of writing a user to the panel and the record of which user parts changed,
 * which the user sync code fills in and reports.
 */
using DRAREREX.Misc;
using JaldeRen;

namespace Satel2Run
{
	partial class Satel
	{
		private enum WritePersonResponse
		{
			Success,
			Failed,
			UserDuplicate
		}

		private class WhatChangedInUser
		{
			internal bool Data;
			internal bool Cards;
			internal bool Locks;

			internal enum OperationType
			{
				Create,
				Update,
				Remove
			}

			internal OperationType Operation;

			internal WhatChangedInUser()
			{
				Data = Cards = Locks = false;
				Operation = OperationType.Update;
			}

			internal bool IsAnyChanges()
			{
				return Data || Cards || Locks;
			}
		}
	}

}
