/*
 * Helpers for turning packet fields into area types. They provide a map of all areas set to no
 * alarm, two fixed tables from a multi-detection code to the areas it covers, and a parser from an
 * area name. Both tables are built once in the static constructor. Lookups with a code or name
 * missing from a table throw InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor.run
{
	static class OptexUtils
	{
		public static readonly int MinimalFrameLength = 13;
		public class BadParseData : Exception { public BadParseData(string text) : base(text) { } }

		public static Dictionary<Areas, bool> GetNoAlarmMap()
		{
			var res = new Dictionary<Areas, bool>();
			// Each value Enum.GetValues yields for Areas becomes a key mapped to false.
			var en = Enum.GetValues( typeof( Areas ) ).GetEnumerator();
			while( en.MoveNext() )
			{
				res.Add( (Areas)en.Current, false );
			}
			return res;
		}

		private static Dictionary<MultiDetects, List<Areas>> _multiTypeSyncMap;
		private static Dictionary<MultiDetects, List<Areas>> _multiTypeRedWallSyncMap;

		static OptexUtils()
		{
			_multiTypeSyncMap = new Dictionary<MultiDetects, List<Areas>>();
			_multiTypeSyncMap.Add( MultiDetects.XY, new List<Areas> { Areas.A1, Areas.A2 } );
			_multiTypeSyncMap.Add( MultiDetects.BB, new List<Areas> { Areas.B11, Areas.B12, Areas.B21, Areas.B22, Areas.B1, Areas.B2 } );
			_multiTypeSyncMap.Add( MultiDetects.AA, new List<Areas> { Areas.A11, Areas.A12, Areas.A21, Areas.A22, Areas.A1, Areas.A2 } );
			_multiTypeSyncMap.Add( MultiDetects.ba, new List<Areas> { Areas.A11, Areas.B11, Areas.A12, Areas.B12, Areas.A1, Areas.B1 } );
			_multiTypeSyncMap.Add( MultiDetects.Ba, new List<Areas> { Areas.A11, Areas.B11, Areas.B21, Areas.A12, Areas.B12, Areas.B22, Areas.A1, Areas.B1, Areas.B2 } );
			_multiTypeSyncMap.Add( MultiDetects.bA, new List<Areas> { Areas.A11, Areas.A21, Areas.B11, Areas.A12, Areas.A22, Areas.B12, Areas.A1, Areas.A2, Areas.B1 } );
			_multiTypeSyncMap.Add( MultiDetects.BA, new List<Areas> { Areas.B11, Areas.B12, Areas.B21, Areas.B22, Areas.B1, Areas.B2, Areas.A11, Areas.A12, Areas.A21, Areas.A22, Areas.A1, Areas.A2 } );

			// The red-wall table holds only XY, YZ and XZ. The standard table holds XY, BB, AA,
			// ba, Ba, bA and BA.
			_multiTypeRedWallSyncMap = new Dictionary<MultiDetects, List<Areas>>();
			_multiTypeRedWallSyncMap.Add( MultiDetects.XY, new List<Areas> { Areas.CR, Areas.NR } );
			_multiTypeRedWallSyncMap.Add( MultiDetects.YZ, new List<Areas> { Areas.NR, Areas.FR } );
			_multiTypeRedWallSyncMap.Add( MultiDetects.XZ, new List<Areas> { Areas.CR, Areas.FR } );
		}
		
		public static List<Areas> GetTypesByMultistate( MultiDetects multiDetect, bool isRedWall )
		{
			// Example: XY gives A1 and A2 normally, and CR and NR with isRedWall. YZ without
			// isRedWall throws. The returned list is the table's own instance, shared by all
			// callers.
			Dictionary<MultiDetects, List<Areas>> dict = isRedWall ? _multiTypeRedWallSyncMap : _multiTypeSyncMap;
			if( !dict.ContainsKey( multiDetect ) )
			{
				throw new InvalidCastException( string.Concat( "Invalid multistate: ",  multiDetect ) );
			}
				
			return dict[multiDetect];
		}

		public static Areas GetTypeByState( string state )
		{
			// Enum.TryParse is case-sensitive here and also accepts numeric strings, even ones
			// that match no member. For example, "A1" gives Areas.A1, and an unknown name throws.
			if( !Enum.TryParse( state, out Areas type ) )
			{
				throw new InvalidCastException( "Invalid Area Type: " + state );
			}
			return type;
		}

	}

}
