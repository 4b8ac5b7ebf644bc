/*
 * Turns the target about its vertical axis with horizontal mouse movement and keeps the camera
 * orbiting behind it. The camera holds the starting offset rotated by the target's current yaw,
 * with no smoothing.
 */
using UnityEngine;

public class MouseAimCamera : MonoBehaviour {
	public GameObject target;
	private Vector3 offset;
	public float rotateSpeed=5f;
	// Use this for initialization
	void Start () {
		offset = target.transform.position - transform.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {

		// Mouse X delta times rotateSpeed gives the degrees of yaw applied this frame.
		float horizontal = Input.GetAxis("Mouse X") * rotateSpeed;
		target.transform.Rotate (0,horizontal, 0);

		float targetAngle = target.transform.eulerAngles.y;


		Quaternion rotation = Quaternion.Euler (0, targetAngle, 0);

		transform.position = target.transform.position - (rotation * offset);
		transform.LookAt (target.transform);
	}
}
