/*
 * Shows a test button that asks the user to rate the app through RateMe, and logs which of the
 * dialog's three buttons was pressed. The listener events are reached through the class, so they
 * are static, and OnDestroy must remove exactly the handlers that Start added.
 */
using UnityEngine;
using System;

public class RateMePluginExample : MonoBehaviour {
	
	private static string APP_ID = "com.norremex.gravitron";
	/// <summary>
	/// The handlers subscribe here and unsubscribe in OnDestroy.
	/// </summary>
	void Start() {
		RateMeListener.OnRateClickedEvent += OnRateClicked;
		RateMeListener.OnRemindMeClickedEvent += OnRemindMeClicked;
		RateMeListener.OnCancelClickedEvent += OnCancelClicked;
		// The TimeSpan arguments are days, hours, minutes and seconds, so this sets a 30-second
		// remind-me delay.
		RateMe.setRemindMeDelay(new TimeSpan(0, 0, 0, 30));
	}
	
	void OnDestroy() {
		RateMeListener.OnRateClickedEvent -= OnRateClicked;
		RateMeListener.OnRemindMeClickedEvent -= OnRemindMeClicked;
		RateMeListener.OnCancelClickedEvent -= OnCancelClicked;
	}
	
	void OnGUI() {
		
		// The button is 200 by 200 pixels at x 10, y 10, and is true only on the frame it is
		// clicked.
		if(GUI.Button(new Rect(10, 10, 200, 200), "Ask the user to rate")) {
			RateMe.askToRate(APP_ID, "Rate this app!", "If you enjoy it, rate it!", "Rate", "Remind Me Later", "Don't ask again");
		}
		
	}
	
	private void OnRateClicked() {
		Debug.Log("RateMePluginExample - Rate button clicked");
	}
	
	private void OnRemindMeClicked() {
		Debug.Log("RateMePluginExample - RemindMe button clicked");
	}
	
	private void OnCancelClicked() {
		Debug.Log("RateMePluginExample - Cancel button clicked");
	}

}
