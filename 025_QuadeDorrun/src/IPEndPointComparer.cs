/*
 * Compares endpoints by address and port; a null first argument equals nothing, not even null.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace QuadeDor.run
{
	internal class IPEndPointComparer : IEqualityComparer<IPEndPoint>
	{
		public bool Equals( IPEndPoint x, IPEndPoint y ) { return x != null && x.Equals( y ); }

		public int GetHashCode( IPEndPoint obj ) { return obj.GetHashCode(); }
	}
}
