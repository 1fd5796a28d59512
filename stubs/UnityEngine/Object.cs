// Stand-in for the Unity engine (UnityEngine): a small working replacement so the project's scripts run outside Unity.
// Object (names, Destroy, Instantiate, a destroyed object equal to null), Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string object_name = string.Empty;
		internal volatile bool destroyed;

		public virtual string name
		{
			get { return object_name; }
			set { object_name = value; }
		}

		// As in Unity, an object that has been destroyed compares equal to null.
		static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if(!alive(a) || !alive(b)) {
				return !alive(a) && !alive(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return alive(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys the object at the end of the frame: a GameObject with its children and components, or one component.</summary>
		public static void Destroy(Object obj)
		{
			if(alive(obj)) {
				UnityHost.queue_destroy(obj);
			}
		}

		public static Object Instantiate(Object original) { return Instantiate<Object>(original); }

		public static T Instantiate<T>(T original) where T : Object
		{
			if(!alive(original)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if(original is GameObject go) {
				return (T)(Object)clone(go, out _);
			}
			if(original is Component c) {
				clone(c.gameObject, out Dictionary<Object, Object> map);
				return (T)map[c];
			}
			Object copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return (T)copy;
		}

		// Clones the hierarchy into the scene, copies the components' fields (references into the
		// hierarchy point at the copies), then wakes the copies.
		static GameObject clone(GameObject original, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = clone_objects(original, null, map, pairs);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = original.transform.position;
			root.transform.localRotation = original.transform.rotation;
			foreach(var pair in pairs) {
				for(Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType) {
					if(t == typeof(Component) || t == typeof(MonoBehaviour)) {
						continue;
					}
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = f.GetValue(pair.Key);
						if(value is Object o && map.TryGetValue(o, out Object mapped)) {
							value = mapped;
						}
						f.SetValue(pair.Value, value);
					}
				}
				if(pair.Value is Renderer r) {
					r.material_owned = false;
				}
			}
			foreach(var pair in pairs) {
				if(pair.Value is MonoBehaviour b) {
					UnityHost.awake(b);
				}
			}
			return root;
		}

		static GameObject clone_objects(GameObject original, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(original.name);
			map[original] = go;
			map[original.transform] = go.transform;
			go.layer = original.layer;
			go.SetActive(original.activeSelf);
			if(parent != null) {
				go.transform.SetParent(parent, false);
			}
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			go.transform.localScale = original.transform.localScale;
			((RectTransform)go.transform).sizeDelta = ((RectTransform)original.transform).sizeDelta;
			foreach(Component c in original.components_snapshot()) {
				if(c is Transform) {
					continue;
				}
				Component copy = go.attach(c.GetType(), false);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach(Transform child in original.transform) {
				clone_objects(child.gameObject, go.transform, map, pairs);
			}
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }

		public override string name
		{
			get { return gameObject != null ? gameObject.name : base.name; }
			set
			{
				if(gameObject != null) {
					gameObject.name = value;
				}
			}
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>Runs the routine up to its first yield now, then on later frames as its waits end.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			UnityHost.step(co);
			if(!co.done) {
				UnityHost.add_coroutine(co);
			}
			return co;
		}
	}

	/// <summary>A running coroutine; yielding one waits until it ends.</summary>
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal int frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}
}
