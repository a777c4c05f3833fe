using UnityEngine;

/// <summary>
/// Licence check: a build the engine cannot vouch for counts as cracked.
/// </summary>
public class CrackedUtils {

	public static bool IsCracked () {
		return !Application.genuine;
	}
}
