using System;
using JaldeRen.Storage.Database;

namespace abc_2_run.Intellect.Utils
{
	/// <summary>
	/// Maps a platform access level id to a byte id on the device, stored in the ACCESS_LEVEL
	/// table. The parameterless constructor leaves both ids at zero.
	/// </summary>
	[DatabaseTable("ACCESS_LEVEL")]
	internal class AccessLevelAssociation
	{
		[DatabaseColumn("intellect_id")]
		internal Int32 IntellectId { get; private set; }

		[DatabaseColumn("device_id")]
		internal Byte DeviceId { get; private set; }

		public AccessLevelAssociation()
		{
			IntellectId = 0;
			DeviceId = 0;
		}

		public AccessLevelAssociation(Int32 intellectId, Byte deviceId)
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
				// Combines both fields with the usual 17/23 scheme inside unchecked, so overflow
				// wraps instead of throwing. Equal pairs always give equal hashes.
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
			AccessLevelAssociation other = obj as AccessLevelAssociation;
			return IntellectId.Equals(other.IntellectId) &&
				   DeviceId.Equals(other.DeviceId);
		}
	}
}
