using System.Text.RegularExpressions;

/// <summary>
/// Command line arguments given in the form --name=value.
/// </summary>
internal record struct Arguments( string[] Args )
{
	/// <summary>
	/// Gets the value of the named argument, or an empty string when it is absent.
	/// </summary>
	internal string this[ string id ] => getArg( id );

	/// <summary>
	/// Scans the arguments in order and returns the first whose name matches exactly. Later
	/// duplicates are ignored.
	/// </summary>
	private readonly string getArg( string id )
	{
		// Group 2 is the name and group 3 the value. The match may start anywhere in the argument,
		// and both name and value may be empty.
		var regex = new Regex( "(--(\\w*)=(\\S*))" );
		foreach( var arg in Args )
		{
			var match = regex.Match( arg );
			if( match.Success && match.Groups[2].Value == id )
			{
				return match.Groups[3].Value;
			}
		}

		return "";
	}
}
