using System;
using JaldeRen.Storage.Database;

namespace abc_2_run.Intellect.Utils
{
	/// <summary>
	/// Index on the platform access level id, named idx_intellect. The parameterless constructor
	/// looks up id 0.
	/// </summary>
	[DatabaseIndex("idx_intellect")]
	internal class AccessLevelIntellectIndex
	{
		[DatabaseIndexingColumn("intellect_id")]
		internal Int32 IntellectId { get; private set; }

		public AccessLevelIntellectIndex()
		{
			IntellectId = 0;
		}

		public AccessLevelIntellectIndex(Int32 id)
		{
			IntellectId = id;
		}

		/// <summary>
		/// Возвращает хэш-код для данного экземпляра.
		/// </summary>
		/// <returns>
		/// Хэш-код – int для текущего объекта Object.
		/// </returns>
		public override Int32 GetHashCode()
		{
			unchecked {
				// The hash is unchecked, so an id near Int32.MaxValue wraps instead of throwing.
				return 17 * 23 + IntellectId.GetHashCode();
			}
		}

		/// <summary>
		/// Определяет, равен ли заданный объект текущему объекту.
		/// </summary>
		public override Boolean Equals(Object obj)
		{
			if (obj == null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			var other = obj as AccessLevelIntellectIndex;
			// Compares only the platform id.
			return IntellectId.Equals(other.IntellectId);
		}
	}
}
