/*
 * Maps one OWNER element from XML: the personal and extended details from the base classes, plus
 * validity dates, limits and the owner's accesses. Equality chains through the base classes and
 * then compares these fields.
 */
using safekey.run.Utility;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
	/// <summary>
	/// Владелец ключа
	/// </summary>
	[XmlRoot("OWNER", IsNullable = false)]
	public class Owner : OwnerInfoExtBase
	{
		#region Elems
		[XmlElement("ACCESS")]
		public Access[] Accesses { get; set; }
		#endregion

		#region Attrs
		[XmlAttribute("START_DATE")]
		public string StartDate { get; set; }
		[XmlAttribute("END_DATE")]
		public string EndDate { get; set; }
		[XmlAttribute("MAX_LOGIN_COUNT")]
		public Int32 MaxLoginCount { get; set; }
		[XmlAttribute("MAX_PICK_UP_KEY_COUNT")]
		public Int32 MaxPickUpKeyCount { get; set; }
		#endregion

		public Owner()
		{
			// Attributes missing from the XML keep these empty strings instead of null, so such
			// owners still compare equal.
			EndDate = StartDate = String.Empty;
		}

		public override bool Equals(object obj)
		{
			Owner dest = obj as Owner;
			if (dest != null)
				return Equals(dest);
			return base.Equals(obj);
		}

		public bool Equals(Owner owner)
		{
			return owner != null && base.Equals(owner) && owner.StartDate == StartDate && owner.EndDate == EndDate &&
				owner.MaxLoginCount == MaxLoginCount && owner.MaxPickUpKeyCount == MaxPickUpKeyCount && owner.getAccesses().SequenceEqual(getAccesses());
		}

		private System.Collections.Generic.IEnumerable<Access> getAccesses()
		{
			if (Accesses == null)
				return Enumerable.Empty<Access>();

			// Accesses are sorted by Id before comparing and hashing, so their order in the XML
			// does not affect equality. A missing list counts as empty.
			return Accesses.OrderBy(a => a.Id).ToList();
		}

		public override int GetHashCode()
		{
			return HashCodeUtility.GetHashForObjects(HashCodeUtility.GetHashForObjects(base.GetHashCode(),
				getAccesses()), StartDate, EndDate, MaxLoginCount, MaxPickUpKeyCount);
		}
	}
}
