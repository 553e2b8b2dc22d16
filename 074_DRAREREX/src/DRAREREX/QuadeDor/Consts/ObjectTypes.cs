/*
 * Type name strings for the four object kinds: panel, area, zone and output.
 */
namespace DRAREREX.QuadeDor.Consts
{
	static class ObjectTypes
	{
        internal const string PANEL = "TEXECOM_PANEL";
        internal const string AREA = "TEXECOM_AREA";
        internal const string ZONE = "TEXECOM_ZONE";
        internal const string OUTPUT = "TEXECOM_OUTPUT";
	}
}
