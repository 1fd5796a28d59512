// Stand-in for the Parse backend SDK: a small in-process replacement. ParseStore holds every
// saved object by class name (the "server"), ParseClient is the SDK's entry point, and
// ParseException is how the tasks fault. One lock (ParseStore.sync) guards the store and every
// ParseObject's data, because the app calls Parse from thread-pool continuations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Parse {
	public static class ParseClient {
		static volatile bool initialized;

		public static void Initialize(string applicationId, string dotnetKey) {
			if (string.IsNullOrEmpty(applicationId) || string.IsNullOrEmpty(dotnetKey))
				throw new ArgumentException("Parse needs an application id and a .NET key.");
			initialized = true;
		}

		// Host: whether Initialize has been called since the last ParseStore.clear().
		public static bool is_initialized { get { return initialized; } internal set { initialized = value; } }
	}

	public class ParseException : Exception {
		public enum ErrorCode { OtherCause = -1, ObjectNotFound = 101, MissingObjectId = 104, InvalidPointer = 106 }

		public ParseException(ErrorCode code, string message) : base(message) { Code = code; }

		public ErrorCode Code { get; private set; }
	}

	// Host hooks (clear, files_folder) and the store behind ParseObject, ParseQuery and ParseFile.
	public static class ParseStore {
		internal static readonly object sync = new object();

		// A saved object, its values as stored (a ParseObject value as a Pointer).
		internal class Record {
			public string class_name, id;
			public DateTime created, updated;
			public Dictionary<string, object> values = new Dictionary<string, object>();
		}

		internal struct Pointer { public string class_name, id; }

		static readonly Dictionary<string, List<Record>> classes = new Dictionary<string, List<Record>>();
		static readonly Dictionary<string, string> facebook_users = new Dictionary<string, string>();
		static readonly Random random = new Random();
		static DateTime last_time;
		static string files = Path.Combine(Path.GetTempPath(), "parse_files");

		// Where ParseFile.SaveAsync puts the files it "uploads".
		public static string files_folder {
			get { lock (sync) return files; }
			set { lock (sync) files = value; }
		}

		// Empties the store and signs out; ParseClient must be initialized again.
		public static void clear() {
			lock (sync) {
				classes.Clear();
				facebook_users.Clear();
				ParseUser.current = null;
				ParseClient.is_initialized = false;
			}
		}

		// Timestamps strictly increase, so "newest first" holds even within one clock tick.
		internal static DateTime now() {
			DateTime t = DateTime.UtcNow;
			return last_time = t > last_time ? t : last_time.AddTicks(1);
		}

		internal static Record create(string class_name) {
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			string id;
			do id = new string(Enumerable.Range(0, 10).Select(i => chars[random.Next(chars.Length)]).ToArray());
			while (find(class_name, id) != null);
			DateTime t = now();
			var r = new Record { class_name = class_name, id = id, created = t, updated = t };
			records(class_name).Add(r);
			return r;
		}

		// The records of a class, oldest first (the order of a query without OrderBy).
		internal static List<Record> records(string class_name) {
			List<Record> list;
			if (!classes.TryGetValue(class_name, out list)) classes[class_name] = list = new List<Record>();
			return list;
		}

		internal static Record find(string class_name, string id) {
			return records(class_name).FirstOrDefault(r => r.id == id);
		}

		internal static bool remove(string class_name, string id) {
			return records(class_name).RemoveAll(r => r.id == id) > 0;
		}

		// The user signed in with a Facebook id, or null.
		internal static Record facebook_user(string facebook_id) {
			string id;
			return facebook_users.TryGetValue(facebook_id, out id) ? find("_User", id) : null;
		}

		internal static void set_facebook_user(string facebook_id, string user_id) {
			facebook_users[facebook_id] = user_id;
		}

		internal static ParseException not_found(string class_name, string id) {
			return new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + class_name + " " + id + ".");
		}
	}
}
