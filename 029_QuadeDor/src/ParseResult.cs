/*
 * Ok, or the Null, BadCrc and BadLength failure codes for parsing.
 */
namespace QuadeDor
{
	enum ParseResult
	{
		Ok,
		Null,
		BadCrc,
		BadLength
	}
}
