// Stand-in for Unity's UnityEngine.Component, Behaviour and Transform (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		internal override string GetName() { return go == null ? base.GetName() : go.name; }
		internal override void SetName(string value) { if (go == null) base.SetName(value); else go.name = value; }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	// Local position, rotation and scale are plain values; world values are worked out through the parents.
	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentValue == null ? q : parentValue.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentValue == null ? p : parentValue.InverseTransformPoint(p);
			q = Quaternion.Inverse(localRotation) * (q - localPosition);
			return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public Transform root { get { Transform r = this; while (r.parentValue != null) r = r.parentValue; return r; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = go.live;
			Attach(p);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
			}
			Engine.ActiveChanged(go, was);
		}

		// Re-links the hierarchy only (no world-position fix, no activation messages).
		internal void Attach(Transform p)
		{
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = p;
			if (p != null) p.children.Add(this);
		}

		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray()) c.SetParent(null, true);
		}

		// Finds a descendant by a name path ("A/B/C"), inactive ones included. On a placeholder each
		// missing segment is made as a placeholder child, except a scene's name (scenes come from loading).
		public Transform Find(string name) { return FindChild(name, go.placeholder); }
		internal Transform FindChild(string path, bool make)
		{
			Transform cur = this;
			foreach (string seg in path.Split('/'))
			{
				if (seg.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in cur.children)
					if (c.name == seg && !c.destroyed) { next = c; break; }
				if (next == null)
				{
					if (!make || !cur.go.placeholder || Engine.IsSceneName(seg)) return null;
					next = Placeholders.Child(cur, seg).transform;
				}
				cur = next;
			}
			return cur;
		}
	}
}
