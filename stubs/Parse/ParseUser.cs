// Stand-in for the Parse backend SDK: ParseUser (the "_User" class and the signed-in user) and
// ParseFacebookUtils, which signs in with a Facebook id: the first sign-in of an id creates its
// user, later ones find it.
using System;
using System.Threading.Tasks;

namespace Parse {
	public class ParseUser : ParseObject {
		internal static volatile ParseUser current;

		public ParseUser() : base("_User") { }

		public static ParseUser CurrentUser { get { return current; } }

		public string Username {
			get { string name; return TryGetValue("username", out name) ? name : null; }
			set { this["username"] = value; }
		}

		public static ParseQuery<ParseUser> Query { get { return new ParseQuery<ParseUser>("_User"); } }

		public static void LogOut() { current = null; }
	}

	public static class ParseFacebookUtils {
		public static Task<ParseUser> LogInAsync(string userId, string accessToken, DateTime expiration) {
			return Task.Run(() => {
				if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(accessToken))
					throw new ParseException(ParseException.ErrorCode.OtherCause, "Facebook sign-in needs a user id and an access token.");
				lock (ParseStore.sync) {
					var user = new ParseUser();
					ParseStore.Record r = ParseStore.facebook_user(userId);
					if (r != null) user.load(r);
					else {
						user.Username = Guid.NewGuid().ToString("N").Substring(0, 25);
						user.save_now();
						ParseStore.set_facebook_user(userId, user.ObjectId);
					}
					return ParseUser.current = user;
				}
			});
		}
	}
}
