// Stand-in for the Unity engine (UnityEngine): a small working replacement so the project's scripts run outside Unity.
// Transform: the hierarchy of objects with local and world position, rotation and scale; RectTransform.sizeDelta.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parent_transform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting it keeps the world position, rotation and scale, as in Unity.</summary>
		public Transform parent
		{
			get { return parent_transform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform value, bool worldPositionStays)
		{
			Vector3 world_position = position, world_scale = lossyScale;
			Quaternion world_rotation = rotation;
			lock(UnityHost.sync) {
				if(parent_transform != null) {
					parent_transform.children.RemoveAll(t => ReferenceEquals(t, this));
				}
				parent_transform = value;
				if(value != null) {
					value.children.Add(this);
				}
			}
			if(worldPositionStays) {
				position = world_position;
				rotation = world_rotation;
				Vector3 s = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(div(world_scale.x, s.x), div(world_scale.y, s.y), div(world_scale.z, s.z));
			}
		}

		static float div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 position
		{
			get { return parent_transform == null ? localPosition : parent_transform.TransformPoint(localPosition); }
			set { localPosition = parent_transform == null ? value : parent_transform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent_transform == null ? localRotation : parent_transform.rotation * localRotation; }
			set { localRotation = parent_transform == null ? value : Quaternion.Inverse(parent_transform.rotation) * value; }
		}

		/// <summary>The world scale (exact while the parents' rotations keep their axes aligned).</summary>
		public Vector3 lossyScale
		{
			get { return parent_transform == null ? localScale : Vector3.Scale(parent_transform.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>A point from this transform's local space to world space.</summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parent_transform == null ? p : parent_transform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parent_transform == null ? point : parent_transform.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(div(p.x, localScale.x), div(p.y, localScale.y), div(p.z, localScale.z));
		}

		/// <summary>The direct child of that name ("a/b" goes down one level per part), or null.</summary>
		public Transform FindChild(string name)
		{
			Transform current = this;
			foreach(string part in name.Split('/')) {
				Transform next = null;
				foreach(Transform child in current) {
					if(child.name == part) {
						next = child;
						break;
					}
				}
				if(next == null) {
					return null;
				}
				current = next;
			}
			return current;
		}

		/// <summary>The direct children, as they were when the loop started.</summary>
		public IEnumerator GetEnumerator()
		{
			Transform[] snapshot;
			lock(UnityHost.sync) {
				snapshot = children.ToArray();
			}
			return snapshot.GetEnumerator();
		}

		internal void detach_from_parent()
		{
			lock(UnityHost.sync) {
				if(parent_transform != null) {
					parent_transform.children.RemoveAll(t => ReferenceEquals(t, this));
					parent_transform = null;
				}
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}
}
