using UnityEngine;

/// <summary>
/// On the main camera: a press released without dragging casts a ray through the mouse position
/// and sends "OnLeftClick" to the object hit. Disabled to block input.
/// </summary>
public class ClickDetector : MonoBehaviour {

	public float maxDragPixels = 10f;

	Vector3 pressPosition;

	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0))
		{
			pressPosition = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp(0) && Vector3.Distance(pressPosition, Input.mousePosition) <= maxDragPixels)
		{
			RaycastHit hit;
			if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
			{
				hit.collider.gameObject.SendMessage("OnLeftClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
