/*
 * Two state strings, ACTIVE and OFF, each equal to its constant's name.
 */
namespace DRAREREX.QuadeDor.Consts
{
	static class States
	{
        internal const string ACTIVE = "ACTIVE";
        internal const string OFF = "OFF";
	}
}
