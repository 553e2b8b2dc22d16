using System;
using JaldeRen.Storage.Database;

namespace abc_2_run.Intellect.Utils
{
	/// <summary>
	/// Maps a platform card, stored as string facility and code, to the device facility, code and
	/// bank/record slot, in the CARD table.
	/// </summary>
	[DatabaseTable("CARD")]
	internal class CardAssociation
	{
		[DatabaseColumn("intellect_person_id", 40)]
		internal String IntellectPersonId { get; private set; }

		[DatabaseColumn("intellect_facility", 255)]
		internal String IntellectFacility { get; private set; }

		[DatabaseColumn("intellect_code", 255)]
		internal String IntellectCode { get; private set; }

		[DatabaseColumn("device_facility")]
		internal Byte DeviceFacility { get; private set; }

		[DatabaseColumn("device_code")]
		internal UInt16 DeviceCode { get; private set; }

		[DatabaseColumn("device_bank")]
		internal Byte DeviceBank { get; private set; }

		[DatabaseColumn("device_record")]
		internal Byte DeviceRecord { get; private set; }

		[DatabaseColumn("name")]
		internal String Name { get; private set; }

		/// <summary>
		/// This constructor leaves Name null; GetHashCode and Equals treat a null Name as a value.
		/// </summary>
		public CardAssociation()
		{
			IntellectPersonId = String.Empty;
			IntellectFacility = String.Empty;
			IntellectCode = String.Empty;
			DeviceFacility = 0;
			DeviceCode = 0;
			DeviceBank = 0;
			DeviceRecord = 0;
		}

		/// <summary>
		/// Person id, facility and card must be non-null, but name may be null. GetHashCode and
		/// Equals accept a null name.
		/// </summary>
		public CardAssociation(String intellectPersonId, String intellectFacility, String intellectCard, Byte deviceFacility, UInt16 deviceCard, Byte deviceBank, Byte deviceRecord, String name)
		{
			if (intellectPersonId == null)
				throw new ArgumentNullException("intellectPersonId");
			if (intellectFacility == null)
				throw new ArgumentNullException("intellectFacility");
			if (intellectCard == null)
				throw new ArgumentNullException("intellectCard");
			IntellectPersonId = intellectPersonId;
			IntellectFacility = intellectFacility;
			IntellectCode = intellectCard;
			DeviceFacility = deviceFacility;
			DeviceCode = deviceCard;
			DeviceBank = deviceBank;
			DeviceRecord = deviceRecord;
			Name = name;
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
				// All eight fields feed the hash, in a different order from Equals. That is
				// harmless, because equal objects still share every field.
				return (((((((17 * 23 + IntellectPersonId.GetHashCode()) * 23 + IntellectFacility.GetHashCode()) * 23 + IntellectCode.GetHashCode()) * 23 + DeviceCode.GetHashCode()) * 23 + DeviceFacility.GetHashCode()) * 23 + DeviceBank.GetHashCode()) * 23 + DeviceRecord.GetHashCode()) * 23 + (Name == null ? 0 : Name.GetHashCode());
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
			CardAssociation other = obj as CardAssociation;
			// Two mappings are equal only if every field matches, including the device slot and
			// the name.
			return IntellectPersonId.Equals(other.IntellectPersonId) &&
				   IntellectFacility.Equals(other.IntellectFacility) &&
				   IntellectCode.Equals(other.IntellectCode) &&
				   DeviceFacility.Equals(other.DeviceFacility) &&
				   DeviceCode.Equals(other.DeviceCode) &&
				   DeviceBank.Equals(other.DeviceBank) &&
				   DeviceRecord.Equals(other.DeviceRecord) &&
				   String.Equals(Name, other.Name);
		}
	}
}
