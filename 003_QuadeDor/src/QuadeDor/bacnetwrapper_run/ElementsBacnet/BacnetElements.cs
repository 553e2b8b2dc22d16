/*
 * Name constants for elements and attributes, grouped in two static classes so that code refers to
 * these strings by field rather than by literal.
 */
namespace QuadeDor.bacnetwrapper_run.ElementsBacnet
{
	static class Elements
	{
		internal static string PROPERTIES = "Properties";
		internal static string PROPERTY = "Property";

		internal static string STORAGE = "DeviceStorage";

		internal static string OBJECTS = "Objects";
		internal static string OBJECT = "Object";
		internal static string VALUE = "Value";
	}

	static class Attributes
	{
		internal static string TYPE = "Type";
		internal static string INSTANCE = "Instance";
		internal static string ID = "Id";
		internal static string TAG = "Tag";
	}
}
