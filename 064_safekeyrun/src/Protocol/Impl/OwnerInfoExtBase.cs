/*
 * Adds address, phones and four extra info fields to the owner name record. Equality and hash
 * extend the base checks with these fields, so two owners differ if any one of them differs.
 */
using System;
using System.Xml.Serialization;
using safekey.run.Utility;

namespace safekey.run.Protocol.Impl
{
	public abstract class OwnerInfoExtBase : OwnerInfoBase
	{
		#region Attrs
		[XmlAttribute("EXTR_INFO1")]
		public string ExtrInfo1 { get; set; }
		[XmlAttribute("EXTR_INFO2")]
		public string ExtrInfo2 { get; set; }
		[XmlAttribute("EXTR_INFO3")]
		public string ExtrInfo3 { get; set; }
		[XmlAttribute("EXTR_INFO4")]
		public string ExtrInfo4 { get; set; }
		[XmlAttribute("ADDRESS")]
		public string Address { get; set; }
		[XmlAttribute("PHONE1")]
		public string Phone1 { get; set; }
		[XmlAttribute("PHONE2")]
		public string Phone2 { get; set; }
		#endregion

		public OwnerInfoExtBase()
		{
			// All extended fields start empty, so attributes missing from the XML compare as empty
			// strings.
			Address = ExtrInfo1 = ExtrInfo2 = ExtrInfo3 = ExtrInfo4 = Phone1 = Phone2 = String.Empty;
		}

		public override bool Equals(object obj)
		{
			OwnerInfoExtBase dest = obj as OwnerInfoExtBase;
			if (dest != null)
				return Equals(dest);
			return base.Equals(obj);
		}

		public bool Equals(OwnerInfoExtBase owner)
		{
			// Unlike FirstName in the base class, these fields are compared exactly, so " " and ""
			// differ.
			return owner != null && base.Equals(owner) && owner.Address == Address && owner.ExtrInfo1 == ExtrInfo1 && owner.ExtrInfo2 == ExtrInfo2 &&
				owner.ExtrInfo3 == ExtrInfo3 && owner.ExtrInfo4 == ExtrInfo4 && owner.Phone1 == Phone1 && owner.Phone2 == Phone2;
		}

		public override int GetHashCode()
		{
			return HashCodeUtility.GetHashForObjects(base.GetHashCode(), Address, ExtrInfo1, ExtrInfo2, ExtrInfo3, ExtrInfo4,
				Phone1, Phone2);
		}
	}
}
