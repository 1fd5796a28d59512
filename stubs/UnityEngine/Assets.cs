// Stand-in for the Unity engine (UnityEngine): a small working replacement so the project's scripts run outside Unity.
// Assets: Texture, Texture2D, Sprite, Font, Material, Renderer, and Resources, which loads them from the
// Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Takes the size of a PNG or JPG image; false (and Unity's 8x8 error texture size) when the bytes are no image.</summary>
		public bool LoadImage(byte[] data)
		{
			try {
				SixLabors.ImageSharp.IImageInfo info = data == null || data.Length == 0 ? null : SixLabors.ImageSharp.Image.Identify(data);
				if(info != null) {
					width = info.Width;
					height = info.Height;
					return true;
				}
			} catch(Exception) {
			}
			width = height = 8;
			return false;
		}

		internal static Texture2D from_bytes(byte[] data, string name)
		{
			var texture = new Texture2D(2, 2);
			texture.LoadImage(data);
			texture.name = name;
			return texture;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Texture mainTexture;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material current;
		internal bool material_owned;

		/// <summary>This renderer's own material: as in Unity, reading it first makes a copy of a shared one.</summary>
		public Material material
		{
			get
			{
				if(current == null) {
					current = new Material();
				} else if(!material_owned) {
					current = new Material(current);
				}
				material_owned = true;
				return current;
			}
			set
			{
				current = value;
				material_owned = true;
			}
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, Font> builtin = new Dictionary<string, Font>();

		/// <summary>The asset Resources/&lt;path&gt;.&lt;ext&gt; (an image, a model, a prefab or a font), or null when there is none.</summary>
		public static Object Load(string path)
		{
			lock(loaded) {
				if(loaded.TryGetValue(path, out Object cached) && cached != null) {
					return cached;
				}
			}
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			string name = Path.GetFileName(path);
			Object asset = null;
			foreach(string ext in new[] { ".png", ".jpg", ".jpeg", ".obj", ".fbx", ".prefab", ".ttf", ".otf" }) {
				string file = Path.Combine(folder, path + ext);
				if(!File.Exists(file)) {
					continue;
				}
				switch(ext) {
					case ".png": case ".jpg": case ".jpeg":
						asset = Texture2D.from_bytes(File.ReadAllBytes(file), name);
						break;
					case ".obj": case ".fbx":
						var model = new GameObject(name, false);
						model.AddComponent<Renderer>().material = new Material { name = name };
						asset = model;
						break;
					case ".prefab":
						asset = new GameObject(name, false);
						break;
					default:
						asset = new Font(name);
						break;
				}
				break;
			}
			if(asset != null) {
				lock(loaded) {
					loaded[path] = asset;
				}
			}
			return asset;
		}

		/// <summary>The asset as T; an image asked for as a Sprite comes wrapped in one.</summary>
		public static T Load<T>(string path) where T : Object
		{
			Object asset = Load(path);
			if(asset is T found) {
				return found;
			}
			if(typeof(T) == typeof(Sprite) && asset is Texture2D texture) {
				return (T)(Object)new Sprite { name = texture.name, texture = texture };
			}
			return null;
		}

		/// <summary>The engine's built-in font of that file name ("Arial.ttf"); null for other types.</summary>
		public static Object GetBuiltinResource(Type type, string path)
		{
			if(type != typeof(Font)) {
				return null;
			}
			lock(builtin) {
				if(!builtin.TryGetValue(path, out Font font)) {
					font = new Font(Path.GetFileNameWithoutExtension(path));
					builtin[path] = font;
				}
				return font;
			}
		}

		internal static void clear()
		{
			lock(loaded) {
				loaded.Clear();
			}
		}
	}
}
