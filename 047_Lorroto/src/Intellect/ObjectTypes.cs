namespace Lorroto.Intellect
{
	/// <summary>
	/// ObjectTypes.
	/// </summary>
	internal class ObjectTypes
	{
		/// <summary>HID controller.</summary>
		internal const string HID = "HID";

		/// <summary>HID controller.</summary>
		internal const string HID_V1000 = "HID_V1000";

		/// <summary>HID V2000 controller.</summary>
		internal const string HID_V2000 = "HID_V2000";

		/// <summary>HID E400 controller.</summary>
		internal const string HID_E400 = "HID_E400";

		/// <summary>HID interface module.</summary>
		internal const string HID_V1000_V100 = "HID_V1000_V100";

		/// <summary>HID interface module.</summary>
		internal const string HID_V1000_V200 = "HID_V1000_V200";

		/// <summary>HID interface module.</summary>
		internal const string HID_V1000_V300 = "HID_V1000_V300";

		/// <summary>HID door.</summary>
		internal const string HID_E400_DOOR = "HID_E400_DOOR";

		/// <summary>HID door on V100.</summary>
		internal const string HID_V1000_V100_DOOR = "HID_V1000_V100_DOOR";

		/// <summary>HID door on V2000.</summary>
		internal const string HID_V2000_DOOR = "HID_V2000_DOOR";

		/// <summary>HID reader on E400.</summary>
		internal const string HID_E400_READER = "HID_E400_READER";

		/// <summary>HID reader on V100.</summary>
		internal const string HID_V1000_V100_READER = "HID_V1000_V100_READER";

		/// <summary>HID reader on V2000.</summary>
		internal const string HID_V2000_READER = "HID_V2000_READER";

		/// <summary>HID relay.</summary>
		internal const string HID_E400_RELAY = "HID_E400_RELAY";

		/// <summary>HID relay.</summary>
		internal const string HID_V1000_RELAY = "HID_V1000_RELAY";

		/// <summary>HID relay.</summary>
		internal const string HID_V2000_RELAY = "HID_V2000_RELAY";

		/// <summary>HID interface module relay.</summary>
		internal const string HID_V1000_V100_RELAY = "HID_V1000_V100_RELAY";

		/// <summary>HID interface module relay.</summary>
		internal const string HID_V1000_V200_RELAY = "HID_V1000_V200_RELAY";

		/// <summary>HID interface module relay.</summary>
		internal const string HID_V1000_V300_RELAY = "HID_V1000_V300_RELAY";
		/// <summary>
		/// Door relay types have no summary of their own; IsRelay counts them as relays, and each
		/// controller or interface module lists its own door relay as a permitted child.
		/// </summary>
		internal const string HID_V1000_V100_DOOR_RELAY = "HID_V1000_V100_DOOR_RELAY";
		internal const string HID_V2000_DOOR_RELAY = "HID_V2000_DOOR_RELAY";
		internal const string HID_E400_DOOR_RELAY = "HID_E400_DOOR_RELAY";

		/// <summary>HID interface module input point.</summary>
		internal const string HID_V1000_V200_IN = "HID_V1000_V200_IN";

		/// <summary>HID input point.</summary>
		internal const string HID_V1000_IN = "HID_V1000_IN";

		/// <summary>HID interface module input point.</summary>
		internal const string HID_V1000_V300_IN = "HID_V1000_V300_IN";

		/// <summary>V2000 keypad.</summary>
		internal const string HID_V2000_KEYPAD = "HID_V2000_KEYPAD";

		/// <summary>V1000 keypad.</summary>
		internal const string HID_V1000_KEYPAD = "HID_V1000_KEYPAD";

		/// <summary>V1000 outputgroup.</summary>
		internal const string HID_V1000_OUTPUTGROUP = "HID_V1000_OUTPUTGROUP";

		/// <summary>V2000 outputgroup.</summary>
		internal const string HID_V2000_OUTPUTGROUP = "HID_V2000_OUTPUTGROUP";

		/// <summary>HID E400 OutputGroup.</summary>
		internal const string HID_E400_OUTPUTGROUP = "HID_E400_OUTPUTGROUP";

		/// <summary>V2000 timer.</summary>
		internal const string HID_V2000_TIMER = "HID_V2000_TIMER";

		/// <summary>V1000 timer.</summary>
		internal const string HID_V1000_TIMER = "HID_V1000_TIMER";

		/// <summary>HID E400 timer.</summary>
		internal const string HID_E400_TIMER = "HID_E400_TIMER";

		/// <summary>Integra V-2000 series HID elevator.</summary>
		internal const string HID_V2000_ELEVATORREADER = "HID_V2000_ELEVATORREADER";

		/// <summary>Integra V-1000 series HID elevator.</summary>
		internal const string HID_V1000_ELEVATORREADER = "HID_V1000_ELEVATORREADER";

		/// <summary>Integra E-400 series HID elevator.</summary>
		internal const string HID_E400_ELEVATORREADER = "HID_E400_ELEVATORREADER";

		/// <summary>IsValidType.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsValidType(string type)
		{
			// A type is valid if any one family check accepts it. "CORE" is not matched by any
			// check, so it is never valid as a type, though IsChildObject accepts it as a parent.
			return (IsHID(type) ||
				IsController(type) ||
				IsInterface(type) ||
				IsReader(type) ||
				IsTimer(type) ||
				IsElevator(type) ||
				IsDoor(type) ||
				IsRelay(type) ||
				IsInputPoint(type) ||
				IsKeypad(type) ||
				IsOutputGroup(type));
		}

		/// <summary>IsHID.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsHID(string type)
		{
			// Plain ordinal string equality: the comparison is case-sensitive, and null or empty
			// input simply returns false.
			return type == HID ? true : false;
		}

		/// <summary>IsTimer.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsTimer(string type)
		{
			return (type == HID_V2000_TIMER || type == HID_V1000_TIMER || type == HID_E400_TIMER);
		}

		/// <summary>IsElevator.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsElevator(string type)
		{
			return (type == HID_V1000_ELEVATORREADER || type == HID_V2000_ELEVATORREADER || type == HID_E400_ELEVATORREADER);
		}

		/// <summary>IsController.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsController(string type)
		{
			return (type == HID_V1000 || type == HID_V2000 || type == HID_E400);
		}

		/// <summary>IsInterface.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsInterface(string type)
		{
			return (type == HID_V1000_V100 || type == HID_V1000_V200 || type == HID_V1000_V300);
		}

		/// <summary>IsReader.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsReader(string type)
		{
			return (type == HID_V1000_V100_READER || type == HID_V2000_READER || type == HID_E400_READER);
		}

		/// <summary>IsDoor.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsDoor(string type)
		{
			return (type == HID_V1000_V100_DOOR || type == HID_V2000_DOOR || type == HID_E400_DOOR);
		}

		/// <summary>IsRelay.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsRelay(string type)
		{
			// All nine relay constants count, including the door relays and the relays on
			// interface modules. A new relay constant must be added here as well, or IsValidType
			// rejects it.
			return (type == HID_V1000_RELAY || type == HID_V1000_V100_DOOR_RELAY || type == HID_V1000_V100_RELAY || type == HID_V1000_V200_RELAY || type == HID_V1000_V300_RELAY || type == HID_V2000_RELAY || type == HID_E400_RELAY || type == HID_V2000_DOOR_RELAY || type == HID_E400_DOOR_RELAY);
		}

		/// <summary>IsInputPoint.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsInputPoint(string type)
		{
			// There is no V100 or V2000 input point, so input points exist only on V1000 and its
			// V200 and V300 modules.
			return (type == HID_V1000_IN || type == HID_V1000_V200_IN || type == HID_V1000_V300_IN);
		}

		/// <summary>IsKeypad.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsKeypad(string type)
		{
			// E400 has no keypad type, so IsChildObject never accepts a keypad under E400.
			return (type == HID_V2000_KEYPAD || type == HID_V1000_KEYPAD);
		}

		/// <summary>IsOutputGroup.</summary>
		/// <param name="type">type.</param>
		/// <returns>result.</returns>
		internal static bool IsOutputGroup(string type)
		{
			return (type == HID_V1000_OUTPUTGROUP || type == HID_V2000_OUTPUTGROUP || type == HID_E400_OUTPUTGROUP);
		}

		/// <summary>Determines whether an object of childType may be a child of an object of sourceType.</summary>
		/// <param name="sourceType">sourceType.</param>
		/// <param name="childType">childType.</param>
		/// <returns>result.</returns>
		internal static bool IsChildObject(string sourceType, string childType)
		{
			// Children are checked against the parent's exact type string. Any parent not listed
			// here, including null, and every leaf type such as doors or readers, falls through to
			// false.
			switch (sourceType)
			{
				// "CORE" is the tree root and may hold only the generic HID node, which in turn
				// holds the controllers.
				case "CORE":
					return IsHID(childType);
				case HID:
					return IsController(childType);
				case HID_V1000:
					// V1000 accepts every relay, interface module and input point type through the
					// family checks. Its reader and door must be the V100 variants, since V1000
					// has no door or reader type of its own.
					return (IsInterface(childType) ||
						IsRelay(childType) ||
						childType == HID_V1000_V100_READER ||
						childType == HID_V1000_TIMER ||
						childType == HID_V1000_ELEVATORREADER ||
						childType == HID_V1000_V100_DOOR ||
						IsInputPoint(childType) ||
						childType == HID_V1000_KEYPAD ||
						childType == HID_V1000_OUTPUTGROUP);
				// V2000 and E400 take no interface modules; only their own prefixed leaf types are
				// accepted.
				case HID_V2000:
					return (childType == HID_V2000_DOOR ||
						childType == HID_V2000_READER ||
						childType == HID_V2000_RELAY ||
						childType == HID_V2000_TIMER ||
						childType == HID_V2000_KEYPAD ||
						childType == HID_V2000_OUTPUTGROUP ||
						childType == HID_V2000_DOOR_RELAY ||
						childType == HID_V2000_ELEVATORREADER);
				case HID_E400:
					return (childType == HID_E400_DOOR ||
						childType == HID_E400_READER ||
						childType == HID_E400_RELAY ||
						childType == HID_E400_TIMER ||
						childType == HID_E400_OUTPUTGROUP ||
						childType == HID_E400_DOOR_RELAY ||
						childType == HID_E400_ELEVATORREADER);
				case HID_V1000_V100:
					return (childType == HID_V1000_V100_DOOR ||
						childType == HID_V1000_V100_DOOR_RELAY ||
						childType == HID_V1000_V100_READER ||
						childType == HID_V1000_V100_RELAY ||
						childType == HID_E400_DOOR ||
						childType == HID_E400_READER ||
						childType == HID_E400_RELAY ||
						childType == HID_E400_DOOR_RELAY ||
						childType == HID_V2000_DOOR ||
						childType == HID_V2000_READER ||
						childType == HID_V2000_RELAY ||
						childType == HID_V2000_DOOR_RELAY);
				case HID_V1000_V200:
					// V200 and V300 take only their own input points and relays; doors and readers
					// are never placed under them.
					return (childType == HID_V1000_V200_IN ||
						childType == HID_V1000_V200_RELAY);
				case HID_V1000_V300:
					return (childType == HID_V1000_V300_IN ||
						childType == HID_V1000_V300_RELAY);
			}
			return false;
		}
	}
}
