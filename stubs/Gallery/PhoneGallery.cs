// Stand-in for the phone's native gallery picker: the user "picks" every png/jpg/jpeg file of
// the folder the host names (sorted), or cancels when the host names none or the folder holds
// no image. The answer comes on a worker thread, as the native callback does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

public static class PhoneGallery {
	// Host hook: the folder whose images the user picks; null means the user cancels.
	public static string folder;

	public static void pick_images(Action<List<string>> on_picked, Action on_cancel) {
		string from = folder;
		Task.Run(() => {
			List<string> files = from == null || !Directory.Exists(from) ? new List<string>()
				: Directory.GetFiles(from).Where(f => new[] { ".png", ".jpg", ".jpeg" }.Contains(Path.GetExtension(f).ToLowerInvariant()))
					.OrderBy(f => f, StringComparer.Ordinal).ToList();
			if (files.Count == 0) { if (on_cancel != null) on_cancel(); }
			else if (on_picked != null) on_picked(files);
		});
	}
}
