using System;

namespace Rennovio.Cams.Core {
    /// <summary>
    /// Basic class representing a web sdk user.
    /// </summary>
    public class WebSdkUser {
        /// <summary>
        /// The user name
        /// </summary>
        public string Username { get; protected set; }

        /// <summary>
        /// The user password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Username can be set only here or by subclasses, because its setter is protected.
        /// </summary>
        public WebSdkUser(string username, string password) {
            this.Username = username;
            this.Password = password;
        }

        public WebSdkUser(WebSdkUser user) {
            this.Username = user.Username;
            this.Password = user.Password;
        }

        /// <summary>
        /// Throws when x or its Username is null. This is an ordinal-free, culture-sensitive
        /// comparison.
        /// </summary>
        public static int Compare(WebSdkUser x, WebSdkUser y) {
            return x.Username.CompareTo(y.Username);
        }

        /// <summary>
        /// Equality uses Username alone, and Password is ignored. GetHashCode is overridden to
        /// match, so hashed collections find equal users.
        /// </summary>
        public override bool Equals(object obj) {
            WebSdkUser wsuser = obj as WebSdkUser;
            if(wsuser == null)
                return false;
            else
                return Username.Equals(wsuser.Username);
        }

        public override int GetHashCode() {
            return Username == null ? 0 : Username.GetHashCode();
        }

        public override string ToString() {
            return this.Username;
        }
    }

}
