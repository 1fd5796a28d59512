// Stand-in for the Unity engine (UnityEngine): a small working replacement so the project's scripts run outside Unity.
// GameObject: a named, activatable holder of components with a transform, living in the loaded scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		readonly List<Component> components = new List<Component>();
		bool active = true;
		// False for assets (Resources.Load): they are not in the scene until instantiated.
		internal readonly bool in_scene;

		public int layer;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public GameObject(string name) : this(name, true) { }
		public GameObject() : this("New Game Object", true) { }

		internal GameObject(string name, bool in_scene)
		{
			this.name = name;
			this.in_scene = in_scene;
			// Every transform is a RectTransform here, so UI code finds one on any object.
			transform = (Transform)attach(typeof(RectTransform), false);
			if(in_scene) {
				UnityHost.add_object(this);
			}
		}

		public bool activeSelf { get { return active; } }

		/// <summary>Active when it and all its parents are active.</summary>
		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { active = value; }

		/// <summary>The first active object of the scene with that name, or null.</summary>
		public static GameObject Find(string name)
		{
			foreach(GameObject go in UnityHost.objects_snapshot()) {
				if(go.name == name && !go.destroyed && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<Renderer>();
			return go;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds a component of the type; a MonoBehaviour's Awake runs at once.</summary>
		public Component AddComponent(Type type)
		{
			if(typeof(Transform).IsAssignableFrom(type)) {
				return transform;
			}
			Component c = attach(type, true);
			return c;
		}

		internal Component attach(Type type, bool wake)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			lock(UnityHost.sync) {
				components.Add(c);
			}
			if(wake && in_scene && c is MonoBehaviour b) {
				UnityHost.awake(b);
			}
			return c;
		}

		internal void detach(Component c)
		{
			lock(UnityHost.sync) {
				components.RemoveAll(x => ReferenceEquals(x, c));
			}
		}

		internal Component[] components_snapshot()
		{
			lock(UnityHost.sync) {
				return components.ToArray();
			}
		}

		public T GetComponent<T>()
		{
			foreach(Component c in components_snapshot()) {
				if(c is T t && !c.destroyed) {
					return t;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach(Component c in components_snapshot()) {
				if(c is T t && !c.destroyed) {
					found.Add(t);
				}
			}
			return found.ToArray();
		}
	}
}
