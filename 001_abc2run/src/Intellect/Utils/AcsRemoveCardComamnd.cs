/*
 * Immutable RemoveCard command that names a card by its device facility and code, plus the
 * intellect index key used to find its stored association. The constructor throws when the name or
 * the index key is null.
 */
using System;

namespace abc_2_run.Intellect.Utils
{
	internal class AcsRemoveCardComamnd : AcsCommand
	{
		internal String Name { get; private set; }

		internal Byte Facility { get; private set; }

		internal UInt16 Code { get; private set; }

		internal CardIntellectIndex IntellectIndex { get; private set; }

		public AcsRemoveCardComamnd(String name, Byte facility, UInt16 code, CardIntellectIndex intellectIndex) : base(AcsCommandType.RemoveCard)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (intellectIndex == null)
				throw new ArgumentNullException("intellectIndex");
			Name = name;
			Facility = facility;
			Code = code;
			IntellectIndex = intellectIndex;
		}
	}
}
