/*
 * Maps one ACCESS element with its KEY entries from XML. It defines value equality and a matching
 * hash, so two parsed accesses can be compared field by field.
 */
using safekey.run.Utility;
using System.Linq;
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
	public class Access
	{
		#region Elems
		[XmlElement("KEY")]
		public KeyIdBase[] Keys { get; set; }
		#endregion

		#region Attrs
		[XmlAttribute("ACCESS_ID")]
		public string Id { get; set; }
		[XmlAttribute("NAME")]
		public string Name { get; set; }
		[XmlAttribute("TYPE")]
		public string Type { get; set; }
		[XmlAttribute("TEMPORARY")]
		public string Temporary { get; set; }
		[XmlAttribute("TEMP_CODE")]
		public string Code { get; set; }
		#endregion

		public override bool Equals(object obj)
		{
			Access dest = obj as Access;
			if (dest != null)
				return Equals(dest);
			return base.Equals(obj);
		}

		public bool Equals(Access access)
		{
			if (access == null)
				return false;

			// TYPE is compared case-insensitively, so "card" and "CARD" are equal. The other
			// attributes must match exactly.
			return access.Id == Id && access.Code == Code && access.Name == Name && access.Temporary == Temporary && access.Type.ToUpper().Equals(Type.ToUpper()) &&
				getKeys().SequenceEqual(access.getKeys());
		}

		private System.Collections.Generic.IEnumerable<KeyIdBase> getKeys()
		{
			if (Keys == null)
				return Enumerable.Empty<KeyIdBase>();

			// Sorting by Id makes key order in the XML irrelevant, so keys B, A equal keys A, B. A
			// missing KEY list equals an empty one.
			return Keys.OrderBy(k => k.Id).ToList();
		}

		public override int GetHashCode()
		{
			return HashCodeUtility.GetHashForObjects(HashCodeUtility.GetHashForObjects(getKeys()), Id, Code, Name, Temporary, Type.ToUpper());
		}
	}
}
