/*
 * Exception carrying a message together with the SeverityLevel given at construction.
 */
using System;

namespace QuadeDor
{
	public class ParadoxException : Exception
	{
		public SeverityLevel Severity { get; private set; }
		public ParadoxException( string message, SeverityLevel severity ) : base( message )
		{
			this.Severity = severity;
		}
	}
}
