using System;
using JaldeRen.Storage.Database;

namespace abc_2_run.Intellect.Utils
{
	/// <summary>
	/// Index on the device schedule id, named idx_device. Being a byte, the id ranges from 0 to
	/// 255.
	/// </summary>
	[DatabaseIndex("idx_device")]
	internal class TimeZoneDeviceIndex
	{
		[DatabaseIndexingColumn("device_id")]
		internal Byte DeviceId { get; private set; }

		public TimeZoneDeviceIndex()
		{
			DeviceId = 0;
		}

		public TimeZoneDeviceIndex(Byte id)
		{
			DeviceId = id;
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
				// The hash is 391 plus the id's hash. For example, id 3 gives 394.
				return 17 * 23 + DeviceId.GetHashCode();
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
			TimeZoneDeviceIndex other = obj as TimeZoneDeviceIndex;
			// The exact type check above rules out a null cast result here.
			return DeviceId.Equals(other.DeviceId);
		}
	}
}
