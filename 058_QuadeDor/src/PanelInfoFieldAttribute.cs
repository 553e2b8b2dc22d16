/*
 * Attribute for a single field, naming the XML element and attribute the field maps to. Both names
 * must be non-blank, otherwise the constructor throws ArgumentException.
 */
using System;
using System.Net.Sockets;
using System.Xml.Serialization;
using QuadeDor;

namespace QuadeDor
{
	[AttributeUsage( AttributeTargets.Field, AllowMultiple = false )]
	public class PanelInfoFieldAttribute : Attribute
	{
		public string XmlElement { get; private set; }
		public string XmlAttribute { get; private set; }
		public bool IsNumbered { get; set; }

		public PanelInfoFieldAttribute( string xmlElement, string xmlAttribute )
		{
			if( string.IsNullOrWhiteSpace( xmlElement ) ) {
				throw new ArgumentException( "Required parameter is not set", "xmlElement" );
			}

			if( string.IsNullOrWhiteSpace( xmlAttribute ) ) {
				throw new ArgumentException( "Required parameter is not set", "xmlAttribute" );
			}

			XmlElement = xmlElement;
			XmlAttribute = xmlAttribute;
			// Starts as true; a caller can clear it with the named argument IsNumbered = false.
			IsNumbered = true;
		}
	}
}
