using UnityEngine;

public class DeviceUtils {

	/// <summary>
	/// True when the screen diagonal is 6.5 inches or more.
	/// </summary>
	public bool isTablet () {
		float diagonal = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		return diagonal >= 6.5f;
	}
}
