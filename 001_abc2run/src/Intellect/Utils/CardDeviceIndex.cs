using System;
using JaldeRen.Storage.Database;

namespace abc_2_run.Intellect.Utils
{
	/// <summary>
	/// Index on the device facility and code of a card, named idx_device. It lets a card be found
	/// by what the device reports.
	/// </summary>
	[DatabaseIndex("idx_device")]
	internal class CardDeviceIndex
	{
		[DatabaseIndexingColumn("device_facility")]
		internal Byte DeviceFacility { get; private set; }
		[DatabaseIndexingColumn("device_code")]
		internal UInt16 DeviceCode { get; private set; }

		public CardDeviceIndex()
		{
			DeviceFacility = 0;
			DeviceCode = 0;
		}

		public CardDeviceIndex(Byte deviceFacility, UInt16 deviceCode)
		{
			DeviceFacility = deviceFacility;
			DeviceCode = deviceCode;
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
				// Overflow wraps under unchecked. For example, facility 1, code 5 gives
				// (391+1)*23+5 = 9021.
				return (17 * 23 + DeviceFacility.GetHashCode()) * 23 + DeviceCode.GetHashCode();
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
			CardDeviceIndex other = obj as CardDeviceIndex;
			// Matches on facility and code only. The slot and the platform side are ignored.
			return DeviceFacility.Equals(other.DeviceFacility) &&
				   DeviceCode.Equals(other.DeviceCode);
		}
	}
}
