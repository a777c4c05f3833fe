// Stand-in for the NGUI 2 UI library: only the members that the game's scripts use. NGUI can't be
// had here; nothing is drawn, and each widget keeps the state that the scripts set and read.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour { }

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	bool mChecked, mStarted;

	/// <summary>Before Start, the state it starts with; after, the state shown.</summary>
	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set { if (mStarted) mChecked = value; else startsChecked = value; }
	}

	void Start() { mChecked = startsChecked; mStarted = true; }
}

public class UILocalize : MonoBehaviour
{
	public string key;
}

/// <summary>Lays the active children out in a column, a fixed cell height apart.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	public void Reposition()
	{
		int row = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(0, -cellHeight * row++, 0);
		}
	}
}

/// <summary>Keeps the scroll amount given.</summary>
public class UIDraggablePanel : MonoBehaviour
{
	public Vector2 dragAmount;

	public void ResetPosition() { dragAmount = Vector2.zero; }
	public void SetDragAmount(float x, float y, bool updateScrollbars) { dragAmount = new Vector2(x, y); }
}

/// <summary>On OnClick, sends functionName to target with its own GameObject.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (enabled && !string.IsNullOrEmpty(functionName))
			(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>On OnClick, while enabled, plays the clip on target; when it ends, sends
/// callWhenFinished to eventReceiver.</summary>
public class UIButtonPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void OnClick()
	{
		if (!enabled || target == null) return;
		ActiveAnimation anim = ActiveAnimation.Play(target, clipName, 1, 0, 0);
		anim.eventReceiver = eventReceiver;
		anim.callWhenFinished = callWhenFinished;
	}
}

/// <summary>Plays a clip and, when it ends, reports to a receiver and may deactivate the target.
/// The direction and conditions are the AnimationOrTween enums, read by their sign.</summary>
public class ActiveAnimation : MonoBehaviour
{
	public GameObject eventReceiver;
	public string callWhenFinished;
	Animation mAnim;
	int mDirection;
	int mDisable;

	public static ActiveAnimation Play(Animation anim, string clipName, Enum playDirection, Enum enableBeforePlay, Enum disableCondition)
	{
		return Play(anim, clipName, Convert.ToInt32(playDirection), Convert.ToInt32(enableBeforePlay), Convert.ToInt32(disableCondition));
	}

	internal static ActiveAnimation Play(Animation anim, string clipName, int direction, int enable, int disable)
	{
		if (enable > 0 && !anim.gameObject.activeInHierarchy) NGUITools.SetActive(anim.gameObject, true);
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>() ?? anim.gameObject.AddComponent<ActiveAnimation>();
		AnimationState state = anim[clipName];
		if (state != null)
		{
			if (direction == 0) direction = state.speed < 0 ? 1 : -1;
			state.speed = Mathf.Abs(state.speed) * direction;
			state.time = direction > 0 ? 0 : state.length;
		}
		anim.Play(clipName);
		aa.mAnim = anim;
		aa.mDirection = direction;
		aa.mDisable = disable;
		aa.eventReceiver = null;
		aa.callWhenFinished = null;
		aa.enabled = true;
		return aa;
	}

	void Update()
	{
		if (mAnim == null || mAnim.isPlaying) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		if (mDisable != 0 && mDisable == mDirection) NGUITools.SetActive(gameObject, false);
	}
}

public static class NGUITools
{
	/// <summary>Instantiates prefab under parent with an identity local transform.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static void SetActive(GameObject go, bool state) { go.SetActiveRecursively(state); }
}

public static class NGUIMath
{
	/// <summary>Bounds of the widgets under t, from their world positions.</summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform t)
	{
		UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(t.position, Vector3.zero);
		Bounds b = new Bounds(widgets[0].transform.position, Vector3.zero);
		foreach (UIWidget w in widgets) b.Encapsulate(w.transform.position);
		return b;
	}
}

/// <summary>Reads the "key = value" language file through Resources.Load; a missing key gives the key.</summary>
public class Localization
{
	static Localization mInstance;
	readonly Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mPath;
	public string currentLanguage = "English";

	public static Localization instance
	{
		get
		{
			if (mInstance == null || mInstance.mPath != Application.dataPath) mInstance = new Localization();
			return mInstance;
		}
	}

	Localization()
	{
		mPath = Application.dataPath;
		TextAsset asset = Resources.Load(currentLanguage) as TextAsset;
		if (asset == null) return;
		foreach (string line in asset.text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq > 0) mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	public string Get(string key)
	{
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}
}
