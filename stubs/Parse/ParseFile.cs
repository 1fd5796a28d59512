// Stand-in for the Parse backend SDK: ParseFile. Saving "uploads" the bytes by writing them into
// ParseStore.files_folder under a new unique name; Url is then that file's file:// address, so
// the app downloads it like any other file.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Parse {
	public class ParseFile {
		readonly byte[] data;
		string name;
		Uri url;

		public ParseFile(string name, byte[] data) {
			if (string.IsNullOrEmpty(name) || data == null) throw new ArgumentException("A ParseFile needs a name and data.");
			this.name = name;
			this.data = (byte[])data.Clone();
		}

		public ParseFile(string name, Stream data) : this(name, read(data)) { }

		static byte[] read(Stream stream) {
			if (stream == null) return null;
			var copy = new MemoryStream();
			stream.CopyTo(copy);
			return copy.ToArray();
		}

		public string Name { get { lock (data) return name; } }
		public Uri Url { get { lock (data) return url; } }

		public Task SaveAsync() { return Task.Run(() => save()); }

		internal void save() {
			string folder = ParseStore.files_folder;
			lock (data) {
				if (url != null) return;
				Directory.CreateDirectory(folder);
				string safe = new string(Path.GetFileName(name).Select(c => c < 128 && char.IsLetterOrDigit(c) || c == '.' || c == '-' ? c : '_').ToArray());
				string stored = Guid.NewGuid().ToString("N") + "-" + safe;
				string path = Path.GetFullPath(Path.Combine(folder, stored));
				File.WriteAllBytes(path, data);
				name = stored;
				url = new Uri(path);
			}
		}
	}
}
