/*
 * Lookup key for the idx_intellect storage index over card rows, matching on the intellect
 * facility and code strings together. Equality and the hash cover both strings, so the key can be
 * used in a dictionary or set.
 */
using System;
using JaldeRen.Storage.Database;

namespace abc_2_run.Intellect.Utils
{
	[DatabaseIndex("idx_intellect")]
	internal class CardIntellectIndex
	{
		[DatabaseIndexingColumn("intellect_facility")]
		internal String IntellectFacility { get; private set; }
		[DatabaseIndexingColumn("intellect_code")]
		internal String IntellectCode { get; private set; }

		/// <summary>
		/// Defaults to empty strings so that GetHashCode and Equals never call a method on null.
		/// </summary>
		public CardIntellectIndex()
		{
			IntellectFacility = String.Empty;
			IntellectCode = String.Empty;
		}

		public CardIntellectIndex(String intellectFacility, String intellectCode)
		{
			if (intellectFacility == null)
				throw new ArgumentNullException("intellectFacility");
			if (intellectCode == null)
				throw new ArgumentNullException("intellectCode");
			IntellectFacility = intellectFacility;
			IntellectCode = intellectCode;
		}

		/// <summary>
		/// Возвращает хэш-код для данного экземпляра.
		/// </summary>
		/// <returns>
		/// Хэш-код – int для текущего объекта Object.
		/// </returns>
		public override Int32 GetHashCode()
		{
			// Overflow wraps silently. With string hashes 1 and 2 the result is (391 + 1) * 23 + 2
			// = 9018.
			unchecked {
				return (17 * 23 + IntellectFacility.GetHashCode()) * 23 + IntellectCode.GetHashCode();
			}
		}

		/// <summary>
		/// Определяет, равен ли заданный объект текущему объекту.
		/// </summary>
		public override Boolean Equals(Object obj)
		{
			if (obj == null)
				return false;
			// An exact type match means a subclass instance is never equal, and the cast that
			// follows cannot yield null.
			if (GetType() != obj.GetType())
				return false;
			CardIntellectIndex other = obj as CardIntellectIndex;
			return IntellectFacility.Equals(other.IntellectFacility) &&
				   IntellectCode.Equals(other.IntellectCode);
		}
	}
}
