/*
 * Extends WebSdkUser with mobile push details: a provider, user and push IDs, XML data and an
 * update command. It adds a copy constructor and keeps username-based equality.
 */
using System;

namespace Rennovio.Cams.Core {
	/// <summary>
	/// User who is a mobile client.
	/// </summary>
	public class MobileClientUser : WebSdkUser {
		public enum Provider {
			NotSet,
			Google,
			Apple,
		}

		public enum UpdateCommand {
			None,		// no updates to modify db
			New,		// location-based users
			Password,	// user changed password
			ResetId,	// user reset id
			SetId		// user set id for first time
		}

		public string UserId { get; set; }
		public string PushId { get; set; }
		public string XmlData { get; set; }
		public UpdateCommand UpdateType { get; set; }
		public Provider ProviderType { get; set; }

		/// <summary>
		/// UpdateType starts at None here, and the longer constructors chain through this one
		/// before setting their own values.
		/// </summary>
		public MobileClientUser(string username, string password)
			: base(username, password) {
			UpdateType = UpdateCommand.None;
		}

		public MobileClientUser(string username, string password, string userId, string pushId, Provider provider)
			: this(username, password) {
			UserId = userId;
			PushId = pushId;
			ProviderType = provider;
		}

		public MobileClientUser(string username, string password, string userId, string pushId, Provider provider, UpdateCommand updateType)
			: this(username, password, userId, pushId, provider) {
				UpdateType = updateType;
		}

		/// <summary>
		/// Username and password go to the base constructor, and the remaining mobile properties
		/// are copied one by one.
		/// </summary>
		public MobileClientUser(MobileClientUser user)
			: base(user.Username, user.Password) {
			UserId = user.UserId;
			PushId = user.PushId;
			ProviderType = user.ProviderType;
			XmlData = user.XmlData;
			UpdateType = user.UpdateType;
		}

		/// <summary>
		/// Equality still rests on Username alone, as in WebSdkUser, whose GetHashCode also uses
		/// Username, so hashing agrees with this override.
		/// </summary>
		public override bool Equals(object obj) {
			MobileClientUser muser = obj as MobileClientUser;
			if(muser == null)
				return false;
			else
				return Username.Equals(muser.Username);
		}
	}
}
