// Stand-in for the Parse backend SDK: ParseObject, a class name, an id, timestamps and key/value
// data, saved to and fetched from the in-process ParseStore. Saving stores a copy of the changed
// keys; a ParseObject value is stored as a pointer and reads back as an object without data
// until it is fetched.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Parse {
	public class ParseObject {
		readonly Dictionary<string, object> data = new Dictionary<string, object>();
		readonly HashSet<string> dirty = new HashSet<string>();
		string object_id;
		DateTime? created_at, updated_at;
		bool data_available = true;

		public ParseObject(string className) {
			if (string.IsNullOrEmpty(className)) throw new ArgumentException("A ParseObject needs a class name.");
			ClassName = className;
		}

		public static ParseObject Create(string className) {
			return className == "_User" ? new ParseUser() : new ParseObject(className);
		}

		public static ParseObject CreateWithoutData(string className, string objectId) {
			ParseObject o = Create(className);
			o.object_id = objectId;
			o.data_available = false;
			return o;
		}

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		public string ClassName { get; private set; }
		public string ObjectId { get { lock (ParseStore.sync) return object_id; } set { lock (ParseStore.sync) object_id = value; } }
		public DateTime? CreatedAt { get { lock (ParseStore.sync) return created_at; } }
		public DateTime? UpdatedAt { get { lock (ParseStore.sync) return updated_at; } }
		public bool IsDataAvailable { get { lock (ParseStore.sync) return data_available; } }

		public object this[string key] {
			get {
				lock (ParseStore.sync) {
					object value;
					if (data.TryGetValue(key, out value)) return value;
					if (!data_available) throw new InvalidOperationException("ParseObject has no data for this key. Call FetchIfNeededAsync() to get the data.");
					throw new KeyNotFoundException("No key \"" + key + "\" in this " + ClassName + ".");
				}
			}
			set { lock (ParseStore.sync) { data[key] = value; dirty.Add(key); } }
		}

		public T Get<T>(string key) { return convert<T>(this[key]); }

		public bool TryGetValue<T>(string key, out T result) {
			result = default(T);
			object value;
			lock (ParseStore.sync) if (!data.TryGetValue(key, out value)) return false;
			try { result = convert<T>(value); return true; }
			catch (InvalidCastException) { return false; }
		}

		public bool ContainsKey(string key) { lock (ParseStore.sync) return data.ContainsKey(key); }
		public IEnumerable<string> Keys { get { lock (ParseStore.sync) return data.Keys.ToList(); } }
		public void Remove(string key) { lock (ParseStore.sync) { data.Remove(key); dirty.Add(key); } }

		public Task SaveAsync() { return Task.Run(() => save_now()); }

		public Task DeleteAsync() {
			return Task.Run(() => {
				lock (ParseStore.sync)
					if (object_id != null && !ParseStore.remove(ClassName, object_id)) throw ParseStore.not_found(ClassName, object_id);
			});
		}

		internal void save_now() { lock (ParseStore.sync) save(new HashSet<ParseObject>()); }

		// Saves unsaved ParseObject and ParseFile values first, as the SDK does, then the changed keys.
		void save(HashSet<ParseObject> saving) {
			if (!saving.Add(this)) return;
			foreach (object value in data.Values) {
				var child = value as ParseObject;
				if (child != null && child.object_id == null) child.save(saving);
				var file = value as ParseFile;
				if (file != null && file.Url == null) file.save();
			}
			ParseStore.Record r = object_id == null ? ParseStore.create(ClassName) : ParseStore.find(ClassName, object_id);
			if (r == null) throw ParseStore.not_found(ClassName, object_id);
			if (object_id != null) r.updated = ParseStore.now();
			foreach (string key in dirty) {
				object value;
				// Each value is stored as the same .NET object that was set, so a saved number
				// reads back with its original type. The SDK's JSON round trip gives integers back
				// as long and other numbers as double; Get<T> converts between number types in
				// both cases.
				if (data.TryGetValue(key, out value)) r.values[key] = to_stored(value);
				else r.values.Remove(key);
			}
			dirty.Clear();
			object_id = r.id;
			created_at = r.created;
			updated_at = r.updated;
		}

		static object to_stored(object value) {
			var o = value as ParseObject;
			if (o == null) return value;
			if (o.object_id == null)
				throw new ParseException(ParseException.ErrorCode.InvalidPointer, "A pointer to an unsaved " + o.ClassName + " cannot be saved.");
			return new ParseStore.Pointer { class_name = o.ClassName, id = o.object_id };
		}

		// Replaces this object's data with the stored record; the caller holds ParseStore.sync.
		internal void load(ParseStore.Record r) {
			data.Clear();
			dirty.Clear();
			foreach (var kv in r.values) {
				object value = kv.Value;
				if (value is ParseStore.Pointer) {
					var p = (ParseStore.Pointer)value;
					value = CreateWithoutData(p.class_name, p.id);
				}
				data[kv.Key] = value;
			}
			object_id = r.id;
			created_at = r.created;
			updated_at = r.updated;
			data_available = true;
		}

		internal void fetch() {
			lock (ParseStore.sync) {
				if (object_id == null) throw new ParseException(ParseException.ErrorCode.MissingObjectId, "An object without an ObjectId cannot be fetched.");
				ParseStore.Record r = ParseStore.find(ClassName, object_id);
				if (r == null) throw ParseStore.not_found(ClassName, object_id);
				load(r);
			}
		}

		// The value as T; numbers convert between number types, as the SDK's Get does.
		internal static T convert<T>(object value) {
			if (value is T) return (T)value;
			if (value == null && default(T) == null) return default(T);
			Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (is_number(value) && is_number(target)) return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot read " + (value == null ? "null" : value.GetType().Name) + " as " + typeof(T).Name + ".");
		}

		internal static bool is_number(object value) { return value != null && is_number(value.GetType()); }

		static bool is_number(Type type) {
			TypeCode code = Type.GetTypeCode(type);
			return code >= TypeCode.SByte && code <= TypeCode.Decimal;
		}
	}

	public static class ParseExtensions {
		public static Task<T> FetchAsync<T>(this T obj) where T : ParseObject {
			return Task.Run(() => { obj.fetch(); return obj; });
		}

		public static Task<T> FetchIfNeededAsync<T>(this T obj) where T : ParseObject {
			return Task.Run(() => { if (!obj.IsDataAvailable) obj.fetch(); return obj; });
		}
	}
}
