using UnityEngine;

public class Number : MonoBehaviour {
	
	Camera main;
	// Use this for initialization
	void Start () {
		main = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		// Keeps the number facing the main camera each frame.
		Vector3 targetPostition = transform.position - main.transform.position;
     
		transform.LookAt(targetPostition);       
		// This overrides the LookAt above, aiming forward along the negated world position.
		transform.rotation = Quaternion.FromToRotation(Vector3.forward, -transform.position);
	}
}
