using System;
using JaldeRen.Storage.Database;

namespace abc_2_run.Intellect.Utils
{
	/// <summary>
	/// Maps a platform schedule id to a byte id on the device, stored in the TIME_ZONE table. The
	/// parameterless constructor leaves both ids at zero.
	/// </summary>
	[DatabaseTable("TIME_ZONE")]
	internal class TimeZoneAssociation
	{
		[DatabaseColumn("intellect_id")]
		internal Int32 IntellectId { get; private set; }

		[DatabaseColumn("device_id")]
		internal Byte DeviceId { get; private set; }

		public TimeZoneAssociation()
		{
			IntellectId = 0;
			DeviceId = 0;
		}

		public TimeZoneAssociation(Int32 intellectId, Byte deviceId)
		{
			IntellectId = intellectId;
			DeviceId = deviceId;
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
				// The hash is unchecked, so a large IntellectId wraps rather than throwing. Equal
				// pairs always hash alike.
				return (17 * 23 + IntellectId.GetHashCode()) * 23 + DeviceId.GetHashCode();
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
			TimeZoneAssociation other = obj as TimeZoneAssociation;
			return IntellectId.Equals(other.IntellectId) &&
				   DeviceId.Equals(other.DeviceId);
		}
	}
}
