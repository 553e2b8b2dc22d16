/*
 * Describes a host and port where events are received, with attribute-based validation through
 * DataErrorInfo. Equality and hashing cover both fields, ToString gives "host:port", and an
 * implicit conversion yields an IPEndPoint.
 */
using RalroFen.Utils;
using System;
using System.Collections.Generic;
using System.Net;
using System.ComponentModel.DataAnnotations;
using RalroFen.ACE;
using RalroFen.Settings;

namespace RalroFen
{
	public class EventsEndPoint : DataErrorInfo, IEquatable<EventsEndPoint>
	{
		[Required(AllowEmptyStrings = false)]
		[HostName]
		[Display(Name = "EventHost", ResourceType = typeof(run.Properties.Resources))]
		public string Host { get; set; }

		/// <summary>
		/// Range keeps the value within valid TCP/UDP port numbers, including 0.
		/// </summary>
		[Range(0, 65535)]
		[Display(Name = "EventPort", ResourceType = typeof(run.Properties.Resources))]
		public int Port { get; set; }

		public override bool Equals(object obj)
		{
			var eventEndPoint = obj as EventsEndPoint;
			return eventEndPoint != null && eventEndPoint.Host == Host && eventEndPoint.Port == Port;
		}

		public bool Equals(EventsEndPoint other)
		{
			return other != null && Host == other.Host && Port == other.Port;
		}

		public override int GetHashCode()
		{
			var hashCode = 995452845;
			// Hashes the same two fields that Equals compares, so equal endpoints hash alike.
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Host);
			hashCode = hashCode * -1521134295 + Port.GetHashCode();
			return hashCode;
		}
		public override string ToString()
		{
			return string.Format("{0}:{1}", Host, Port);
		}

		public static implicit operator IPEndPoint(EventsEndPoint eventEndPoint)
		{
			IPAddress address;
			address = IPAddress.TryParse(eventEndPoint.Host, out address) ? address : IPAddress.Any;
			return new IPEndPoint(address, eventEndPoint.Port);
		}

		public static bool operator ==(EventsEndPoint left, EventsEndPoint right)
		{
			// EqualityComparer handles null on either side, so two nulls are equal.
			return EqualityComparer<EventsEndPoint>.Default.Equals(left, right);
		}

		public static bool operator !=(EventsEndPoint left, EventsEndPoint right)
		{
			return !(left == right);
		}
	}
}
