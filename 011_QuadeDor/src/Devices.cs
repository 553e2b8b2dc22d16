namespace QuadeDor {

	/// <summary>
	/// Device type names. RULE, TEMPLATE and REACT all start with the ROOT name.
	/// </summary>
	internal static class Devices {
		// main device
		internal const string ROOT = "EVENT_MANAGER";

		// devices for rules
		internal const string RULE = "EVENT_MANAGER_RULE";
		
		// devices for templates
		internal const string TEMPLATE = "EVENT_MANAGER_TEMPLATE";
		
		// devices for reacts
		internal const string REACT = "EVENT_MANAGER_REACT";

		// fields table
		internal const string FIELDS_TBL = "FIELDS";
		internal const string EX_FIELDS_TBL = "EX_FIELDS";
	}

}
