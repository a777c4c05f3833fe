using UnityEngine;

/// <summary>
/// On the planet: dragging with the button held turns it about the camera's up and right axes;
/// the mouse wheel zooms the main camera. ResetZoom restores the zoom found at Start.
/// </summary>
public class RotateWorld : MonoBehaviour {

	public float degreesPerPixel = 0.3f;
	public float zoomSpeed = 20f;
	public float minFieldOfView = 20f;
	public float maxFieldOfView = 80f;

	float startFieldOfView = 60f;
	Vector3 lastMousePosition;

	// Use this for initialization
	void Start () {
		if (Camera.main != null)
		{
			startFieldOfView = Camera.main.fieldOfView;
		}
	}
	
	// Update is called once per frame
	void Update () {
		Camera cam = Camera.main;
		if (cam == null)
		{
			return;
		}
		if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
		{
			Vector3 delta = Input.mousePosition - lastMousePosition;
			transform.RotateAround(transform.position, cam.transform.up, -delta.x * degreesPerPixel);
			transform.RotateAround(transform.position, cam.transform.right, delta.y * degreesPerPixel);
		}
		lastMousePosition = Input.mousePosition;

		float scroll = Input.GetAxis("Mouse ScrollWheel");
		if (scroll != 0)
		{
			cam.fieldOfView = Mathf.Clamp(cam.fieldOfView - scroll * zoomSpeed, minFieldOfView, maxFieldOfView);
		}
	}

	public void ResetZoom () {
		if (Camera.main != null)
		{
			Camera.main.fieldOfView = startFieldOfView;
		}
	}
}
