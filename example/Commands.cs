// The host's commands: run frames, deliver clicks, messages, taps, drags, keys and GUI presses,
// and print the screen. Each goes through the engine stand-in's host API.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Commands
{
	/// <summary>
	/// Show's output goes to this writer; a caller can point it at another writer before running
	/// commands.
	/// </summary>
	public static TextWriter Out = Console.Out;
	/// <summary>
	/// Numbers in commands are read with the invariant culture, so "0.5" means one half whatever
	/// the machine's locale.
	/// </summary>
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	/// <summary>Sets the data folder and the preferences file, then loads the scene.</summary>
	public static void Start(string scene, string data, string prefs)
	{
		// Stored as a full path; Localization.instance rebuilds its table whenever
		// Application.dataPath differs from the path it last read.
		Application.dataPath = Path.GetFullPath(data);
		PlayerPrefs.Load(prefs);
		Host.BuildScene = Scenes.Build;
		Host.LoadScene(scene);
	}

	/// <summary>WxH@DPI, such as 1280x720@320.</summary>
	public static void SetScreen(string spec)
	{
		// Splitting on both separators turns "1280x720@320" into "1280", "720" and "320"; a spec
		// with fewer parts throws IndexOutOfRangeException.
		string[] p = spec.Split('x', '@');
		Screen.width = int.Parse(p[0]);
		Screen.height = int.Parse(p[1]);
		Screen.dpi = float.Parse(p[2], inv);
	}

	/// <summary>
	/// Runs one script line. Nothing here catches a failed parse or a missing word, so those
	/// exceptions reach the caller; only an unknown command word is reported and skipped.
	/// </summary>
	public static void Run(string line)
	{
		string[] w = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		// The text after the command word, with its inner spaces kept, so click and gui can name
		// things with spaces: "click Very Hard" gives "Very Hard".
		string rest = line.Trim().Substring(w[0].Length).Trim();
		switch (w[0])
		{
			case "wait": Host.Wait(float.Parse(w[1], inv)); break;
			case "frames": Host.Frames(int.Parse(w[1])); break;
			// "fps 30" gives 1/30, about 0.0333 s per frame.
			case "fps": Host.FrameTime = 1f / float.Parse(w[1], inv); break;
			case "click": Find(rest).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); break;
			// Target path and method are single words; the words from the fourth on are joined
			// with single spaces into the argument, and with none the argument is null.
			case "send": Send(Find(w[1]), w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : null); break;
			case "tap": Tap(w[1], int.Parse(w[2]), int.Parse(w[3])); break;
			case "drag": Drag(float.Parse(w[1], inv), float.Parse(w[2], inv)); break;
			// Each input command runs one frame after setting the input, so scripts read it in
			// their Update.
			case "scroll": Input.Scroll(float.Parse(w[1], inv)); Host.Frame(); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Host.Frame(); break;
			case "gui": Input.PressGui(rest); Host.Frame(); break;
			case "show": Out.Write(Show()); break;
			case "quit": Host.QuitRequested = true; break;
			default: Console.Error.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>An object by name or path; a "#N" step is the Nth child (from 0).</summary>
	public static GameObject Find(string path)
	{
		// Resolves step by step: "Options/#1" is the second child of Options, and
		// "Options/Backgrounds" goes through Transform.Find. A bad "#N" index throws from
		// GetChild, and a step that finds nothing ends the loop with null.
		string[] parts = path.Split('/');
		GameObject go = GameObject.Find(parts[0]);
		// GameObject.Find is tried first; if it gives null, the first object in Host.Objects with
		// exactly that name is used.
		if (go == null) go = Array.Find(Host.Objects, o => o.name == parts[0]);
		for (int i = 1; go != null && i < parts.Length; i++)
		{
			Transform t = parts[i].StartsWith("#") ? go.transform.GetChild(int.Parse(parts[i].Substring(1))) : go.transform.Find(parts[i]);
			go = t == null ? null : t.gameObject;
		}
		if (go == null) throw new ArgumentException("no object " + path);
		return go;
	}

	/// <summary>A message as a button, checkbox, slider or field sends it; the argument is
	/// converted to what the method takes.</summary>
	static void Send(GameObject target, string method, string arg)
	{
		// Looks through each MonoBehaviour and up its base classes for a one-parameter method with
		// that name, public or not. The walk stops at the first class that has one, and within
		// that class the last matching overload seen sets the type.
		Type type = null;
		foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
		{
			for (Type t = b.GetType(); t != null && type == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == method && m.GetParameters().Length == 1) type = m.GetParameters()[0].ParameterType;
		}
		object value = null;
		// With no argument or no matching method, null is sent. Otherwise the text becomes the
		// parameter type: an object path for GameObject, that object's component for a Component
		// type, a case-insensitive enum name, the text itself for string, else Convert with the
		// invariant culture ("0.75" becomes 0.75f).
		if (arg == null || type == null) value = null;
		else if (type == typeof(GameObject)) value = Find(arg);
		else if (typeof(Component).IsAssignableFrom(type)) value = Find(arg).GetComponent(type);
		else if (type.IsEnum) value = Enum.Parse(type, arg, true);
		else if (type == typeof(string)) value = arg;
		else value = Convert.ChangeType(arg, type, inv);
		target.SendMessage(method, value);
	}

	static CreatePlanet Planet()
	{
		foreach (GameObject go in Host.Objects)
		{
			CreatePlanet cp = go.GetComponent<CreatePlanet>();
			if (cp != null) return cp;
		}
		throw new InvalidOperationException("no planet");
	}

	/// <summary>
	/// The index in this array is the index into tabFace, and Show prints the faces under these
	/// names in this order.
	/// </summary>
	static readonly string[] faceNames = { "front", "back", "left", "right", "top", "bottom" };

	/// <summary>Presses and releases the mouse where the centre of that tile is drawn.</summary>
	public static void Tap(string face, int x, int y)
	{
		// A face is given by name or, when not in the list, by number: "top" and "4" are the same
		// face.
		int k = Array.IndexOf(faceNames, face);
		Case c = Planet().cube.tabFace[k < 0 ? int.Parse(face) : k].tabCase[x, y];
		Vector3 p = Camera.main.WorldToScreenPoint(c.GetVertexPosition(8));
		// The press and the release take one frame each at the same point, so ClickDetector sees
		// zero movement and counts a click.
		Input.SetMouse(p, true);
		Host.Frame();
		Input.SetMouse(p, false);
		Host.Frame();
	}

	public static void Drag(float dx, float dy)
	{
		// Starts at the screen centre: "drag 100 0" holds at +20, +40, +60, +80 and +100 px, then
		// releases at the end, seven frames in all.
		Vector3 p = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		Input.SetMouse(p, true);
		Host.Frame();
		for (int i = 1; i <= 5; i++)
		{
			Input.SetMouse(p + new Vector3(dx * i / 5, dy * i / 5, 0), true);
			Host.Frame();
		}
		Input.SetMouse(p + new Vector3(dx, dy, 0), false);
		Host.Frame();
	}

	/// <summary>The active objects as a tree, then each face of the planet as a grid.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in Host.Objects)
			if (go.transform.parent == null) Tree(go, 0, sb);
		foreach (GameObject go in Host.Objects)
		{
			CreatePlanet cp = go.GetComponent<CreatePlanet>();
			if (cp != null && cp.cube != null && go.activeInHierarchy) Faces(cp, sb);
		}
		return sb.ToString();
	}

	/// <summary>Runs of identical sibling subtrees are printed once, with their count.</summary>
	static void Tree(GameObject go, int depth, StringBuilder sb)
	{
		if (!go.activeInHierarchy) return;
		sb.Append(' ', depth * 2).Append(go.name);
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
		UICheckbox box = go.GetComponent<UICheckbox>();
		if (box != null) sb.Append(box.isChecked ? " [x]" : " [ ]");
		GUITexture tex = go.GetComponent<GUITexture>();
		if (tex != null) sb.Append(" texture=").Append(tex.texture == null ? "none" : tex.texture.name).Append(" color=").Append(tex.color);
		sb.Append('\n');
		string last = null;
		int count = 0;
		foreach (Transform child in go.transform)
		{
			StringBuilder one = new StringBuilder();
			Tree(child.gameObject, depth + 1, one);
			// An identical subtree only raises the count; a different one flushes the run so far.
			if (one.ToString() == last) { count++; continue; }
			Flush(sb, last, count);
			last = one.ToString();
			count = 1;
		}
		Flush(sb, last, count);
	}

	static void Flush(StringBuilder sb, string subtree, int count)
	{
		if (string.IsNullOrEmpty(subtree)) return;
		int eol = subtree.IndexOf('\n');
		// The count goes on the first line only: three identical "  Level\n" subtrees print as "
		// Level (x3)\n".
		sb.Append(count > 1 ? subtree.Substring(0, eol) + " (x" + count + ")" + subtree.Substring(eol) : subtree);
	}

	/// <summary>Rows top down: '#' raised, '~' water, a number, and '!' after a tile drawn in
	/// the wrong colour.</summary>
	static void Faces(CreatePlanet cp, StringBuilder sb)
	{
		// MeshFilter.mesh gives the filter's own copy, made on first read.
		Mesh planet = cp.GetComponent<MeshFilter>().mesh;
		Vector3[] v = planet.vertices;
		Vector2[] uv = planet.uv;
		int size = cp.PlanetSize;
		for (int k = 0; k < 6; k++)
		{
			sb.Append(faceNames[k]).Append('\n');
			for (int y = size - 1; y >= 0; y--)
			{
				for (int x = 0; x < size; x++)
				{
					Case c = cp.cube.tabFace[k].tabCase[x, y];
					// Each tile takes a block of nine vertices starting at parentIndex * 9, and
					// the ninth is its centre, as in the tile mesh.
					int i = c.parentIndex * 9 + 8;
					// A centre more than 1.001 from the planet's origin prints as raised; any
					// other prints as water.
					string sym = v[i].magnitude > 1.001f ? "#" : "~";
					// A TextMesh child that is not being destroyed replaces the symbol with its
					// text; with several, the last one wins.
					foreach (Transform child in c.transform)
					{
						TextMesh t = child.GetComponent<TextMesh>();
						if (t != null && !Host.Destroying(child.gameObject)) sym = t.text;
					}
					// Flagged when the planet mesh's u at the centre is more than 0.5 below the u
					// at the tile's own mesh centre: 0.1 against 0.8 gives '!'.
					bool wrong = uv[i].x < c.GetComponent<MeshFilter>().mesh.uv[8].x - 0.5f;
					// Each cell is three characters wide: the symbol padded to two, then the mark
					// or a space.
					sb.Append(sym.PadLeft(2)).Append(wrong ? '!' : ' ');
				}
				sb.Append('\n');
			}
		}
	}
}
