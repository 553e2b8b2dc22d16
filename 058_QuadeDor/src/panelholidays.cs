/*
 * Represents holidays as day/month pairs and converts a list to and from text such as "01/01,
 * 25/12". Only string is accepted as source or target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace QuadeDor
{
	[TypeConverter( typeof( PanelHolidaysConverter ) )]
	public class PanelHolidays : List<PanelHoliday>
	{
		public PanelHolidays() : base() { }
		public PanelHolidays( IEnumerable<PanelHoliday> collection ) : base( collection ) { }
	}

	public class PanelHoliday
	{
		public int Day;
		public int Month;

		public static PanelHoliday FromString( string strValue )
		{
			// The pattern is not anchored, so it takes the first two-digit/two-digit run anywhere
			// in the text. "1/2" fails, and "45/99" is accepted unchecked.
			var match = Regex.Match( strValue, @"(?<day>\d{2})/(?<month>\d{2})" );
			if( match.Success == false ) {
				throw new FormatException( string.Format( "\"{0}\" is not a valid PanelHoliday representation", strValue ) );
			}

			return new PanelHoliday {
				Day = int.Parse( match.Groups["day"].Value ),
				Month = int.Parse( match.Groups["month"].Value ),
			};
		}

		public override string ToString()
		{
			// Pads both parts to two digits, e.g. Day 5 and Month 3 give "05/03", which FromString
			// parses back.
			return string.Format( "{0:D2}/{1:D2}", Day, Month );
		}
	}

	public class PanelHolidaysConverter : TypeConverter
	{
		public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
		{
			return ( sourceType == typeof( string ) );
		}

		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			return ( destinationType == typeof( string ) );
		}

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			if( value == null ) {
				return null;
			}

			if( value.GetType() != typeof( string ) ) {
				throw new NotSupportedException();
			}

			// Empty pieces are dropped, e.g. "01/01,,25/12," yields two holidays. Any bad piece
			// throws FormatException.
			return new PanelHolidays(
				( value as string)
					.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries )
					.Select( s => s.Trim() )
					.Select( PanelHoliday.FromString )
			);
		}

		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
		{
			var panelHolidays = value as PanelHolidays;
			// Anything that is not PanelHolidays gives null before the destination type is
			// checked.
			if( panelHolidays == null ) {
				return null;
			}

			if( destinationType != typeof( string ) ) {
				throw new NotSupportedException();
			}

			// Each element is written with PanelHoliday.ToString and joined with ", ".
			return string.Join( ", ", panelHolidays as IEnumerable<PanelHoliday> );
		}
	}
}
