/*
 * Adds an owner's name parts to the id. Two records are equal when the id and the name parts
 * match, and first names that are null, empty or whitespace all count as the same.
 */
using System;
using System.Xml.Serialization;
using safekey.run.Utility;

namespace safekey.run.Protocol.Impl
{
	public abstract class OwnerInfoBase : OwnerIdBase
	{
		#region Attrs
		[XmlAttribute("NAME_PREFIX")]
		public string PrefixName { get; set; }
		[XmlAttribute("FIRSTNAME")]
		public string FirstName { get; set; }
		[XmlAttribute("MIDNAME")]
		public string MidName { get; set; }
		[XmlAttribute("LASTNAME")]
		public string LastName { get; set; }
		#endregion
		public OwnerInfoBase()
		{
			// FirstName starts as a single space. Equals treats all blank first names alike, so
			// this default matches an empty or missing name.
			FirstName = " ";
			LastName = MidName = PrefixName = String.Empty;
		}

		public override bool Equals(object obj)
		{
			OwnerInfoBase dest = obj as OwnerInfoBase;
			if (dest != null)
				return Equals(dest);
			return base.Equals(obj);
		}

		public bool Equals(OwnerInfoBase owner)
		{
			// For example, first names " " and "" are equal, but last names are compared exactly,
			// so "" and " " differ.
			if (owner != null && base.Equals(owner))
				if (owner.FirstName == FirstName || (String.IsNullOrWhiteSpace(owner.FirstName) && String.IsNullOrWhiteSpace(FirstName)))
					if (owner.LastName == LastName && owner.MidName == MidName && owner.PrefixName == PrefixName)
						return true;
			return false;
		}

		/// <summary>
		/// Hashes an empty or whitespace FirstName as an empty string, matching Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCodeUtility.GetHashForObjects(base.GetHashCode(), String.IsNullOrWhiteSpace(FirstName) ? String.Empty : FirstName, LastName, MidName, PrefixName);
		}
	}
}
