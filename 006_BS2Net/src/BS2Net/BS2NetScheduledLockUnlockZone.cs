/*
 * Describes a zone that links doors to a lock schedule id and an unlock schedule id, with bypass
 * and unlock groups, three byte flags, five alarm actions and reserved bytes. The id arrays stay
 * null until a caller assigns them. The Num* getters derive their counts from those arrays, capped
 * at the MAX_* constants.
 */
using System;
using System.Linq;

namespace BS2Net
{
	public class BS2NetScheduledLockUnlockZone
	{
		public const int MAX_DOORS = 32;
		public const int MAX_BYPASS_GROUPS = 16;
		public const int MAX_UNLOCK_GROUPS = 16;

		uint   m_zoneId;
		string m_name;
		uint   m_lockScheduleId;
		uint   m_unlockScheduleId;
		byte   m_bidirectionalLock;
		byte   m_disabled;
		byte   m_alarmed;
		uint[] m_doorIds;
		uint[] m_bypassGroupIds;
		uint[] m_unlockGroupIds;
		byte[] m_reserved;
		BS2NetAction[] m_alarm;
		byte[] m_reserved2;

		/// <summary>
		/// Only the reserved buffers and the alarm actions are created here; Name and the three id
		/// arrays start null. Each of the five alarm slots gets its own BS2NetAction, so Alarm
		/// never holds a null entry.
		/// </summary>
		public BS2NetScheduledLockUnlockZone()
		{
			m_reserved = new byte[6];
			m_alarm = new BS2NetAction[5];
			for (int i = 0; i < 5; ++i)
				m_alarm[i] = new BS2NetAction();
			// Sized by MAX_DOORS, so it has 32 bytes.
			m_reserved2 = new byte[BS2NetScheduledLockUnlockZone.MAX_DOORS];
		}

		public uint ZoneId { get { return m_zoneId; } set { m_zoneId = value; } }
		public string Name { get { return m_name; } set { m_name = value; } }
		public uint LockScheduleId { get { return m_lockScheduleId; } set { m_lockScheduleId = value; } }
		public uint UnlockScheduleId { get { return m_unlockScheduleId; } set { m_unlockScheduleId = value; } }
		public uint[] DoorIds { get { return m_doorIds; } set { m_doorIds = value; } }
		/// <summary>
		/// Returns 0 when DoorIds is null and otherwise the array length capped at 32. For example,
		/// 40 ids give 32, so extra ids are not counted. The cap keeps the byte cast from wrapping.
		/// </summary>
		public byte NumDoors { get { return (byte)(Math.Min(m_doorIds != null ? m_doorIds.Length : 0, MAX_DOORS)); } }
		public uint[] BypassGroupIds { get { return m_bypassGroupIds; } set { m_bypassGroupIds = value; } }
		/// <summary>
		/// Same rule with a cap of 16: a null array gives 0 and 20 ids give 16.
		/// </summary>
		public byte NumBypassGroups { get { return (byte)(Math.Min(m_bypassGroupIds != null ? m_bypassGroupIds.Length : 0, MAX_BYPASS_GROUPS)); } }
		public uint[] UnlockGroupIds { get { return m_unlockGroupIds; } set { m_unlockGroupIds = value; } }
		public byte NumUnlockGroups { get { return (byte)(Math.Min(m_unlockGroupIds != null ? m_unlockGroupIds.Length : 0, MAX_UNLOCK_GROUPS)); } }
		public byte BidirectionalLock { get { return m_bidirectionalLock; } set { m_bidirectionalLock = value; } }
		public byte Disabled { get { return m_disabled; } set { m_disabled = value; } }
		public byte Alarmed { get { return m_alarmed; } set { m_alarmed = value; } }
		public byte[] Reserved { get { return m_reserved; } }
		public BS2NetAction[] Alarm { get { return m_alarm; } }
		public byte[] Reserved2 { get { return m_reserved2; } }
	}
}
