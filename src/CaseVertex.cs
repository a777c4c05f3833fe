using UnityEngine;

/// <summary>
/// Value type pairing a Case with an int index and a Vector3 point.
/// </summary>
public struct  CaseVertex
{
	public Case theCase;
	public int index;
	public Vector3 point;
}
