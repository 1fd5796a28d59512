// Stand-in for the Parse backend SDK: ParseQuery<T> over the in-process ParseStore. A query is
// immutable (each Where/Order/Limit/Skip returns a new one) and supports what the app asks:
// equality (a ParseObject value matches the pointer to it), one ordering (createdAt, updatedAt or
// a key), limit, skip and count.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse {
	public class ParseQuery<T> where T : ParseObject {
		readonly string class_name;
		Dictionary<string, object> equal = new Dictionary<string, object>();
		string order_key;
		bool descending;
		/// <summary>
		/// A limit of -1 means no limit here, so a query without Limit returns every match. The
		/// Parse server returns at most 100 results when a query sets no limit.
		/// </summary>
		int limit = -1, skip;

		public ParseQuery(string className) {
			if (string.IsNullOrEmpty(className)) throw new ArgumentException("A query needs a class name.");
			class_name = className;
		}

		ParseQuery<T> with(Action<ParseQuery<T>> change) {
			var q = (ParseQuery<T>)MemberwiseClone();
			q.equal = new Dictionary<string, object>(equal);
			change(q);
			return q;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value) { return with(q => q.equal[key] = value); }
		public ParseQuery<T> OrderBy(string key) { return with(q => { q.order_key = key; q.descending = false; }); }
		public ParseQuery<T> OrderByDescending(string key) { return with(q => { q.order_key = key; q.descending = true; }); }
		public ParseQuery<T> Limit(int n) { return with(q => q.limit = n); }
		public ParseQuery<T> Skip(int n) { return with(q => q.skip = n); }

		public Task<IEnumerable<T>> FindAsync() { return Task.Run(() => (IEnumerable<T>)find(limit)); }
		public Task<int> CountAsync() { return Task.Run(() => { lock (ParseStore.sync) return matches().Count(); }); }
		public Task<T> FirstOrDefaultAsync() { return Task.Run(() => find(1).FirstOrDefault()); }
		public Task<T> GetAsync(string objectId) { return WhereEqualTo("objectId", objectId).FirstAsync(); }

		public Task<T> FirstAsync() {
			return Task.Run(() => {
				T first = find(1).FirstOrDefault();
				if (first == null) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + class_name + " matched the query.");
				return first;
			});
		}

		List<T> find(int count) {
			lock (ParseStore.sync) {
				IEnumerable<ParseStore.Record> found = matches();
				if (order_key != null)
					found = descending
						? found.OrderByDescending(r => field(r, order_key), Comparer<object>.Create(compare))
						: found.OrderBy(r => field(r, order_key), Comparer<object>.Create(compare));
				found = found.Skip(skip);
				if (count >= 0) found = found.Take(count);
				return found.Select(r => {
					ParseObject o = ParseObject.Create(r.class_name);
					o.load(r);
					return (T)o;
				}).ToList();
			}
		}

		IEnumerable<ParseStore.Record> matches() {
			return ParseStore.records(class_name).Where(r => equal.All(kv => same(field(r, kv.Key), kv.Value))).ToList();
		}

		static object field(ParseStore.Record r, string key) {
			switch (key) {
				case "objectId": return r.id;
				case "createdAt": return r.created;
				case "updatedAt": return r.updated;
			}
			object value;
			return r.values.TryGetValue(key, out value) ? value : null;
		}

		static bool same(object stored, object wanted) {
			ParseObject o = wanted as ParseObject;
			if (o != null) {
				if (!(stored is ParseStore.Pointer)) return false;
				var p = (ParseStore.Pointer)stored;
				return p.class_name == o.ClassName && p.id == o.ObjectId;
			}
			if (ParseObject.is_number(stored) && ParseObject.is_number(wanted))
				return Convert.ToDouble(stored) == Convert.ToDouble(wanted);
			return Equals(stored, wanted);
		}

		// Missing values first, numbers by value, strings by code point, else by their own order.
		static int compare(object a, object b) {
			if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			if (ParseObject.is_number(a) && ParseObject.is_number(b)) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			if (a is string && b is string) return string.CompareOrdinal((string)a, (string)b);
			IComparable c = a as IComparable;
			return c != null && a.GetType() == b.GetType() ? c.CompareTo(b) : 0;
		}
	}
}
