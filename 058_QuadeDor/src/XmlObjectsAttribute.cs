/*
 * Class attribute giving an object name and a display name, both required non-blank, plus an
 * optional number field name. A number field name, when present, makes the objects numbered.
 */
using System;

namespace QuadeDor
{
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = false )]
	public class XmlObjectsAttribute : Attribute
	{
		/// <summary>
		/// True whenever NumberField is non-blank; null, empty or spaces give false.
		/// </summary>
		public bool IsNumbered { get { return !string.IsNullOrWhiteSpace( NumberField ); } }
		public string ObjectName { get; private set; }
		public string Name { get; private set; }
		public string NumberField { get; private set; }

		public XmlObjectsAttribute( string objectName, string name, string numberField = null )
		{
			if( string.IsNullOrWhiteSpace( objectName ) ) {
				throw new ArgumentException( "Required parameter is not set", "objectName" );
			}

			if( string.IsNullOrWhiteSpace( name ) ) {
				throw new ArgumentException( "Required parameter is not set", "name" );
			}

			ObjectName = objectName;
			Name = name;
			NumberField = numberField;
		}
	}
}
