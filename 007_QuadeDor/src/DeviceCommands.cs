namespace QuadeDor
{
	/// <summary>
	/// What the poll loop is asked to do (DeviceReactSDK), and the command byte of a frame of the
	/// identification protocol (DeviceRequest): SERVER_IDENT, BS4_IDENT_CARD/FINGER and
	/// GET_VERSION come from the terminals.
	/// </summary>
	internal enum DeviceCommands : byte
	{
		GET_VERSION = 0x01,
		SERVER_IDENT = 0x10,
		BS4_IDENT_CARD = 0x11,
		BS4_IDENT_FINGER = 0x12,
		GET_DB_INFO = 0x20,
		INITIALIZE,
		SYNC_TIME,
		SET_SYSTEM_CONFIG,
		GET_SYSTEM_CONFIG,
		SET_IP_CONFIG,
		GET_IP_CONFIG,
		RELAY_ON,
		RELAY_OFF,
		SCAN_CARD,
		SET_IO,
		ADD_USER,
		REMOVE_USER,
		GET_ALL_USERS,
		ADD_TZ_INTERVAL,
		MODIFY_TZ,
		PALM_REGISTRATION,
		FINGER_REGISTRATION,
		FACE_REGISTRATION,
		SEARCH_READERS,

		// The reader objects (ProxEReader, PalmJet, OsdpReader) name the same commands otherwise;
		// the controller runs them for the reader whose serial the initiator holds.
		GetUserCount = GET_DB_INFO,
		BS4_GET_USERS_COUNT = GET_DB_INFO,
		INIT_READER = INITIALIZE,
		USER_WRITE = ADD_USER,
		USER_REMOVE = REMOVE_USER,
		INSTERT_SCHEDULE = ADD_TZ_INTERVAL,
	}

	/// <summary>The state groups of a terminal's door, relays, inputs and outputs.</summary>
	internal enum StateTypes
	{
		Door,
		Relays,
		Inputs,
		Outputs,
	}

	/// <summary>Result byte of a terminal's answer frame.</summary>
	internal enum ResultCodes : byte
	{
		SUCCESS = 0,
		FAILED = 1,
		UNSUPPORTED = 2,
		SPECIFIC_FIRST = 0x80,
		SPECIFIC_LAST = 0xFE,
	}

	/// <summary>First byte of the identification server's answer: pass or not.</summary>
	internal enum AccessStatus : byte
	{
		Denied = 0,
		Granted = 1,
		APB = 2,
	}

	/// <summary>Why the identification server let a person pass or not, as the terminal shows it.</summary>
	internal enum AccessMode : byte
	{
		Granted = 0,
		BlockSchedule = 1,
		BlockAntiPassBack = 2,
		BlockHoliday = 3,
		BlockStudio = 4,
	}
}
