using System;
using JaldeRen.Storage.Database;

namespace abc_2_run.Intellect.Utils
{
	/// <summary>
	/// Index on the device bank/record slot of a card, named idx_position_device. The parameterless
	/// constructor points at bank 0, record 0.
	/// </summary>
	[DatabaseIndex("idx_position_device")]
	internal class CardPositionDeviceIndex
	{
		[DatabaseIndexingColumn("device_bank")]
		internal Byte DeviceBank { get; private set; }
		[DatabaseIndexingColumn("device_record")]
		internal Byte DeviceRecord { get; private set; }

		public CardPositionDeviceIndex()
		{
			DeviceBank = 0;
			DeviceRecord = 0;
		}

		public CardPositionDeviceIndex(Byte deviceBank, Byte deviceRecord)
		{
			DeviceBank = deviceBank;
			DeviceRecord = deviceRecord;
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
				// Uses the same 17/23 unchecked hash as the other keys. For example, bank 1,
				// record 2 gives (391+1)*23+2 = 9018.
				return (17 * 23 + DeviceBank.GetHashCode()) * 23 + DeviceRecord.GetHashCode();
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
			CardPositionDeviceIndex other = obj as CardPositionDeviceIndex;
			// Only the slot is compared, so any two cards held in the same bank and record match.
			return DeviceBank.Equals(other.DeviceBank) &&
				   DeviceRecord.Equals(other.DeviceRecord);
		}
	}
}
