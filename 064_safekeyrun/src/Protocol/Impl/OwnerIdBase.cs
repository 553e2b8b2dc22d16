/*
 * The base of all owner records, whose identity starts with OWNER_ID.
 */
using safekey.run.Utility;
using System;
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
	public abstract class OwnerIdBase
	{
		#region Attrs
		[XmlAttribute("OWNER_ID")]
		public string Id { get; set; }
		#endregion

		public OwnerIdBase()
		{
			// Starts empty, so an OWNER_ID missing from the XML compares as an empty string.
			Id = String.Empty;
		}

		public override bool Equals(object obj)
		{
			OwnerIdBase dest = obj as OwnerIdBase;
			if (dest != null)
				return Equals(dest);
			return base.Equals(obj);
		}

		public bool Equals(OwnerIdBase owner)
		{
			return owner != null && owner.Id == Id;
		}

		public override int GetHashCode()
		{
			return HashCodeUtility.Hash(Id);
		}
	}
}
