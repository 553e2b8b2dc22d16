/*
 * Holds a computer name, user name and password as a validated, value-equal settings record. The
 * validation attributes on the properties are evaluated through the DataErrorInfo base, and
 * equality, hashing and the operators all compare exactly the same three fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RalroFen.Utils;
using System.ComponentModel.DataAnnotations;
using RalroFen.Settings;
using RalroFen.ACE;
using RalroFen.Infrastructure;
using System.Security.Principal;
using Interop.ACFACore;

namespace RalroFen
{
	public class Credentials : DataErrorInfo, IEquatable<Credentials>
	{
		[Required(AllowEmptyStrings = false)]
		[HostName]
		[Display(Name = "Computer", ResourceType = typeof(run.Properties.Resources))]
		public string Computer { get; set; }

		[Required(AllowEmptyStrings = false)]
		[Display(Name = "Username", ResourceType = typeof(run.Properties.Resources))]
		public string Username { get; set; }

		[Required(AllowEmptyStrings = false)]
		[Display(Name = "Password", ResourceType = typeof(run.Properties.Resources))]
		public string Password { get; set; }

		public override bool Equals(object obj)
		{
			var cred = obj as Credentials;
			// Compares all three fields with ordinal string equality, so values differing only in
			// case are not equal.
			return cred != null && cred.Computer == Computer && cred.Username == Username && cred.Password == Password;
		}

		public bool Equals(Credentials other)
		{
			return other != null && Computer == other.Computer && Username == other.Username && Password == other.Password;
		}

		public override int GetHashCode()
		{
			// Combines the same three fields that Equals compares, so instances that are equal
			// always hash alike. EqualityComparer maps a null field to 0.
			var hashCode = -962680527;
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Computer);
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Username);
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Password);
			return hashCode;
		}

		public static bool operator ==(Credentials left, Credentials right)
		{
			// EqualityComparer handles a null on either side, so two nulls are equal and a null
			// never equals an instance.
			return EqualityComparer<Credentials>.Default.Equals(left, right);
		}

		public static bool operator !=(Credentials left, Credentials right)
		{
			return !(left == right);
		}
	}
}
