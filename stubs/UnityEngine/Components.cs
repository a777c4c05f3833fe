// Stand-in for the Unity engine's built-in components and assets: meshes, renderers, materials,
// colliders and raycasts, the camera's projection, animations, audio sources and the immediate
// GUI. Nothing is drawn or played; each keeps the state that the game's scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] mVertices = new Vector3[0];
		Vector3[] mNormals = new Vector3[0];
		Vector2[] mUv = new Vector2[0];
		int[] mTriangles = new int[0];
		public Bounds bounds;

		public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])mNormals.Clone(); } set { mNormals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])mUv.Clone(); } set { mUv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])mTriangles.Clone(); } set { mTriangles = (int[])value.Clone(); } }
		public int vertexCount { get { return mVertices.Length; } }

		internal Mesh Copy()
		{
			Mesh m = (Mesh)MemberwiseClone();
			m.name = name + " Instance";
			return m;
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[mVertices.Length];
			for (int i = 0; i + 2 < mTriangles.Length; i += 3)
			{
				int a = mTriangles[i], b = mTriangles[i + 1], c = mTriangles[i + 2];
				Vector3 f = Vector3.Cross(mVertices[b] - mVertices[a], mVertices[c] - mVertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			mNormals = n;
		}

		public void RecalculateBounds()
		{
			bounds = new Bounds(mVertices.Length > 0 ? mVertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in mVertices) bounds.Encapsulate(v);
		}

		/// <summary>Keeps the vertex order.</summary>
		public void Optimize() { }

		/// <summary>Concatenates the meshes in order, each transformed by its matrix; null meshes
		/// are skipped.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
		{
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> t = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int start = v.Count;
				foreach (Vector3 p in ci.mesh.mVertices) v.Add(ci.transform.MultiplyPoint3x4(p));
				foreach (Vector3 p in ci.mesh.mNormals) n.Add(ci.transform.MultiplyVector(p).normalized);
				uvs.AddRange(ci.mesh.mUv);
				foreach (int i in ci.mesh.mTriangles) t.Add(start + i);
			}
			mVertices = v.ToArray(); mNormals = n.ToArray(); mUv = uvs.ToArray(); mTriangles = t.ToArray();
			RecalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		[NonSerialized] bool own;

		public Mesh sharedMesh { get { return shared; } set { shared = value; own = false; } }
		/// <summary>The filter's own copy of the shared mesh, made on first use.</summary>
		public Mesh mesh
		{
			get
			{
				if (!own && shared != null) shared = shared.Copy();
				own = true;
				return shared;
			}
			set { shared = value; own = true; }
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Each call gives a new shader with that name, even for a name that does not exist; Unity
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (KeyValuePair<string, object> p in source.props) props[p.Key] = p.Value;
		}

		T Get<T>(string key) { object v; return props.TryGetValue(key, out v) ? (T)v : default(T); }
		public void SetColor(string key, Color c) { props[key] = c; }
		public Color GetColor(string key) { return props.ContainsKey(key) ? Get<Color>(key) : Color.white; }
		public void SetFloat(string key, float f) { props[key] = f; }
		public float GetFloat(string key) { return Get<float>(key); }
		public void SetTexture(string key, Texture t) { props[key] = t; }
		public Texture GetTexture(string key) { return Get<Texture>(key); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get<Vector2>("_MainTex_Offset"); } set { props["_MainTex_Offset"] = value; } }
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material shared;
		[NonSerialized] bool own;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material sharedMaterial { get { return shared; } set { shared = value; own = false; } }
		/// <summary>The renderer's own copy of the shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (!own) shared = shared == null ? new Material(Shader.Find("Diffuse")) : new Material(shared);
				own = true;
				return shared;
			}
			set { shared = value; own = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	/// <summary>
	/// Only MeshColliders are tested, by their triangles. Unity's Physics.Raycast hits every kind
	/// of collider.
	/// </summary>
	public static class Physics
	{
		/// <summary>The nearest triangle of an enabled MeshCollider in an active object, in world
		/// space.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			hit.distance = distance;
			bool any = false;
			foreach (GameObject go in Host.Objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (MeshCollider mc in go.GetComponents<MeshCollider>())
				{
					if (!mc.enabled || mc.sharedMesh == null) continue;
					Matrix4x4 m = mc.transform.localToWorldMatrix;
					Vector3[] v = mc.sharedMesh.vertices;
					for (int i = 0; i < v.Length; i++) v[i] = m.MultiplyPoint3x4(v[i]);
					int[] t = mc.sharedMesh.triangles;
					for (int i = 0; i + 2 < t.Length; i += 3)
					{
						float d;
						if (Intersect(ray, v[t[i]], v[t[i + 1]], v[t[i + 2]], out d) && d < hit.distance)
						{
							any = true;
							hit.distance = d;
							hit.point = ray.GetPoint(d);
							hit.collider = mc;
						}
					}
				}
			}
			return any;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }

		static bool Intersect(Ray r, Vector3 a, Vector3 b, Vector3 c, out float d)
		{
			d = 0;
			Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(r.direction, e2);
			float det = Vector3.Dot(e1, p);
			if (Math.Abs(det) < 1e-9f) return false;
			Vector3 s = r.origin - a;
			float u = Vector3.Dot(s, p) / det;
			if (u < -1e-4f || u > 1 + 1e-4f) return false;
			Vector3 q = Vector3.Cross(s, e1);
			float w = Vector3.Dot(r.direction, q) / det;
			if (w < -1e-4f || u + w > 1 + 1e-4f) return false;
			d = Vector3.Dot(e2, q) / det;
			return d > 0;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);

		/// <summary>The active camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.Objects)
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.tag == "MainCamera" && go.activeInHierarchy) return c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }
		float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float x = l.x / (l.z * TanHalf * aspect), y = l.y / (l.z * TanHalf);
			return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, l.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			float x = s.x / Screen.width * 2 - 1, y = s.y / Screen.height * 2 - 1;
			Vector3 dir = new Vector3(x * TanHalf * aspect, y * TanHalf, 1);
			return new Ray(transform.position, transform.rotation * dir);
		}
	}

	public class AnimationState
	{
		internal readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
		public string name;
		public float length;
		public float speed = 1;
		public float time;
		public bool enabled;

		/// <summary>Host API: the clip calls functionName on its object when play passes time.</summary>
		public void AddEvent(float time, string functionName) { events.Add(new KeyValuePair<float, string>(time, functionName)); }
	}

	public class Animation : Behaviour
	{
		[NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// <summary>Host API: a clip of the given length in seconds.</summary>
		public AnimationState AddClip(string name, float length)
		{
			AnimationState s = new AnimationState { name = name, length = length };
			states[name] = s;
			return s;
		}

		public AnimationState this[string name] { get { AnimationState s; states.TryGetValue(name, out s); return s; } }

		public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.enabled) return true; return false; } }

		/// <summary>Plays from the state's time at its speed; other clips stop.</summary>
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) { Host.Error("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in states.Values) if (o != s && o.enabled) { o.enabled = false; o.time = 0; }
			s.enabled = true;
			return true;
		}

		public void Stop() { foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0; } }

		internal void Advance(float dt)
		{
			foreach (AnimationState s in new List<AnimationState>(states.Values))
			{
				if (!s.enabled) continue;
				float from = s.time, to = s.time + s.speed * dt;
				bool end = s.speed >= 0 ? to >= s.length : to <= 0;
				to = Mathf.Clamp(to, 0, s.length);
				s.time = to;
				foreach (KeyValuePair<float, string> e in s.events)
					if (s.speed >= 0 ? e.Key > from && e.Key <= to : e.Key < from && e.Key >= to)
						gameObject.SendMessage(e.Value);
				if (end) { s.enabled = false; s.time = 0; }
			}
		}

		internal override void CloneFrom(Component src)
		{
			foreach (AnimationState s in ((Animation)src).states.Values)
			{
				AnimationState c = AddClip(s.name, s.length);
				c.speed = s.speed;
				c.events.AddRange(s.events);
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying;
		/// <summary>
		/// Playing only sets isPlaying, which stays true until Stop; in Unity, isPlaying turns
		/// false by itself when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
		public Rect pixelInset;
	}

	/// <summary>
	/// Button ignores position and answers by text alone; Unity's GUI.Button reports a click only
	/// inside its rectangle.
	/// </summary>
	public static class GUI
	{
		/// <summary>True in the frame where the host pressed the button with this text.</summary>
		public static bool Button(Rect position, string text) { return Input.guiPressed == text; }
	}
}
