/*
 * Holds two reaction name strings, each equal to its constant's name.
 */
namespace QuadeDor
{
	static class JalterexReacts
	{
		internal const string SEARCH = "SEARCH";

		internal const string GET_COORDINATES = "GET_COORDINATES";
	}
}
