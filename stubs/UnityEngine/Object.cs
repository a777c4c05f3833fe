// Stand-in for the Unity engine's object model: Object, Component, Behaviour, MonoBehaviour,
// GameObject and Transform, with Unity's null semantics for destroyed objects, Instantiate's
// copying rules and SendMessage. Written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string mName = string.Empty;

		public virtual string name { get { return mName; } set { mName = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>
		/// Compares references only, so a destroyed object's Equals(null) is false here; in Unity,
		/// Equals goes through the same destroyed-aware comparison as ==, so it would be true.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Cloner.Clone(src);
			if (original is GameObject) return copy;
			// Returns the first component of the original's type on the copied object, which is
			// the copy of original only when that object has one such component; Unity returns the
			// copy of the very component passed in.
			return copy.GetComponent(original.GetType());
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>Takes effect at the end of the frame; null is ignored.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) Host.destroyQueue.Add(obj);
		}
	}

	/// <summary>Instantiate's copy: new component instances, then serialized fields copied, with
	/// references into the copied hierarchy pointed at the copies.</summary>
	static class Cloner
	{
		internal static GameObject Clone(GameObject src)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject root = Copy(src, null, map, sources);
			foreach (Component c in sources) CopyFields(c, (Component)map[c], map);
			root.name = src.name + "(Clone)";
			return root;
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag;
			dst.activeSelfRaw = src.activeSelfRaw;
			map[src] = dst;
			map[src.transform] = dst.transform;
			Transform t = dst.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null) t.SetParentRaw(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = dst.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				map[c] = n;
				sources.Add(c);
			}
			foreach (Transform child in src.transform) Copy(child.gameObject, t, map, sources);
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object v = f.GetValue(src);
					// Fields whose type is a plain serializable class fall outside Copyable and
					// keep what the new instance's constructor gave them, where Unity copies such
					// fields by value.
					if (Copyable(f.FieldType, v)) f.SetValue(dst, CopyValue(v, map));
				}
			}
			dst.CloneFrom(src);
		}

		static bool Copyable(Type type, object v)
		{
			return v == null ? !type.IsValueType && (typeof(Object).IsAssignableFrom(type) || type == typeof(string))
				: v is Object || v is string || type.IsValueType || v is Array || (v is IList && type.IsGenericType);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = v as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			IList l = v as IList;
			if (l != null)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(CopyValue(e, map));
				return n;
			}
			return v;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }
		public Collider collider { get { return go.collider; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

		/// <summary>Called on a copy made by Instantiate, after its fields are copied.</summary>
		internal virtual void CloneFrom(Component src) { }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		/// <summary>
		/// Setting enabled only changes the flag in this stub; Unity also calls OnEnable or
		/// OnDisable on a MonoBehaviour whose object is active.
		/// </summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started, awoken;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		/// <summary>Unity 4's named form: the method's coroutine, which StopCoroutine can stop by name.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			Coroutine c = StartCoroutine((IEnumerator)Host.Invoke(this, Host.FindMethod(GetType(), methodName), new object[0]));
			c.name = methodName;
			return c;
		}

		public void StopCoroutine(string methodName) { Host.StopCoroutines(c => c.owner == this && c.name == methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true;
		internal bool isAsset;
		Transform mTransform;

		/// <summary>
		/// Any string is accepted as a tag in this stub; Unity rejects a tag that is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			mTransform = (Transform)Attach(new Transform());
			Host.objects.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool activeSelf { get { return activeSelfRaw; } }
		public bool activeInHierarchy
		{
			get { return activeSelfRaw && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>Unity 4's active: reads whether the object is active in the scene, sets this object.</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			activeSelfRaw = value;
			if (!value) Host.StopInactiveCoroutines();
		}

		public void SetActiveRecursively(bool state)
		{
			activeSelfRaw = state;
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
			if (!state) Host.StopInactiveCoroutines();
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Attach((Component)Activator.CreateInstance(type, true)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component
		{
			List<T> res = new List<T>();
			foreach (Component c in components) if (c is T && !c.destroyed) res.Add((T)c);
			return res.ToArray();
		}

		/// <summary>Skips inactive objects.</summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> res = new List<T>();
			Collect(this, res);
			return res.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> res) where T : Component
		{
			if (!go.activeInHierarchy) return;
			res.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform) Collect(child.gameObject, res);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls the method on every MonoBehaviour of the object, whatever its access and
		/// whether or not the component is enabled.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MethodInfo m = c is MonoBehaviour && !c.destroyed ? Host.FindMethod(c.GetType(), methodName) : null;
				if (m == null) continue;
				received = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? new object[0] : new object[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				Host.Invoke(c, m, args);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Host.Error("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		/// <summary>An active object by name, or by a "/Root/Child" path.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			bool rooted = name.StartsWith("/");
			foreach (GameObject go in Host.objects.ToArray())
			{
				if (go.destroyed || go.name != parts[0] || (rooted && go.transform.parent != null)) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public sealed class Transform : Component, IEnumerable
	{
		[NonSerialized] Transform mParent;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (mParent != null) mParent.children.Remove(this);
			mParent = value;
			if (value != null) value.children.Add(this);
		}

		public Vector3 lossyScale
		{
			// Multiplies the scales axis by axis and ignores the parent's rotation, so under a
			// rotated parent with non-uniform scale this differs from Unity's lossyScale, which
			// takes rotation into account; the parent setter divides by this value.
			get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return mParent == null ? local : mParent.localToWorldMatrix * local;
			}
		}

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = mParent == null ? p : mParent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		/// <summary>Unity 4's obsolete form: the angle is in radians, about a world axis through
		/// the object's own position.</summary>
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
		}

		/// <summary>Degrees, about a world axis through a world point.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A child by name or "a/b" path, active or not.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
