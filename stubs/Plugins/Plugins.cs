// Stand-ins for the native and third-party plugins the game calls: PlayerPrefsX (arrays kept in
// PlayerPrefs), HUDFPS (a frame-rate meter) and the native rate dialog (RateMe, RateMeListener).
// They can't be had here; each is a small working replacement written from its callers.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
	/// <summary>Kept as a string of 0 and 1.</summary>
	public static bool SetBoolArray(string key, bool[] values)
	{
		StringBuilder sb = new StringBuilder(values.Length);
		foreach (bool b in values) sb.Append(b ? '1' : '0');
		PlayerPrefs.SetString(key, sb.ToString());
		return true;
	}

	/// <summary>A missing key gives an empty array.</summary>
	public static bool[] GetBoolArray(string key)
	{
		string s = PlayerPrefs.GetString(key);
		bool[] res = new bool[s.Length];
		for (int i = 0; i < s.Length; i++) res[i] = s[i] == '1';
		return res;
	}
}

/// <summary>Frames per second from Time.deltaTime over the last half second.</summary>
public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	readonly Queue<float> frames = new Queue<float>();
	float sum;

	void Update()
	{
		frames.Enqueue(Time.deltaTime);
		sum += Time.deltaTime;
		while (frames.Count > 1 && sum - frames.Peek() >= updateInterval) sum -= frames.Dequeue();
	}

	public float GetFPS()
	{
		if (frames.Count == 0) return Time.deltaTime > 0 ? 1f / Time.deltaTime : float.MaxValue;
		return frames.Count / sum;
	}
}

/// <summary>The native rate dialog. The dialog is logged; the player's answer comes back as the
/// native side sends it, a message to the RateMeListener object.</summary>
public static class RateMe
{
	const string DONT_ASK_KEY = "RateMe_DontAskAgain";
	const string REMIND_KEY = "RateMe_RemindAfter";
	static TimeSpan remindDelay = TimeSpan.FromDays(1);
	internal static string appId;

	public static void setRemindMeDelay(TimeSpan delay) { remindDelay = delay; }

	public static void askToRate(string appId, string title, string message, string rate, string remindMe, string cancel)
	{
		if (PlayerPrefs.GetInt(DONT_ASK_KEY) != 0) return;
		if (PlayerPrefs.HasKey(REMIND_KEY) && DateTime.UtcNow.Ticks < long.Parse(PlayerPrefs.GetString(REMIND_KEY))) return;
		RateMe.appId = appId;
		if (GameObject.Find("RateMeListener") == null) new GameObject("RateMeListener").AddComponent<RateMeListener>();
		Debug.Log("RateMe dialog: " + title + " | " + message + " | [" + rate + "] [" + remindMe + "] [" + cancel + "]");
	}

	public static void resetState()
	{
		PlayerPrefs.DeleteKey(DONT_ASK_KEY);
		PlayerPrefs.DeleteKey(REMIND_KEY);
	}

	internal static void RemindLater() { PlayerPrefs.SetString(REMIND_KEY, (DateTime.UtcNow + remindDelay).Ticks.ToString()); }
	internal static void DontAskAgain() { PlayerPrefs.SetInt(DONT_ASK_KEY, 1); }
}

/// <summary>Receives the dialog's answer and raises the matching event.</summary>
public class RateMeListener : MonoBehaviour
{
	public static event Action OnRateClickedEvent;
	public static event Action OnRemindMeClickedEvent;
	public static event Action OnCancelClickedEvent;

	void OnRateClicked()
	{
		if (OnRateClickedEvent != null) OnRateClickedEvent();
		Application.OpenURL("market://details?id=" + RateMe.appId);
	}

	void OnRemindMeClicked()
	{
		if (OnRemindMeClickedEvent != null) OnRemindMeClickedEvent();
		RateMe.RemindLater();
	}

	void OnCancelClicked()
	{
		if (OnCancelClickedEvent != null) OnCancelClickedEvent();
		RateMe.DontAskAgain();
	}
}
