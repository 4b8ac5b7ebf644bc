using UnityEngine;

public class FollowCamera : MonoBehaviour {
	public GameObject target;
	private Vector3 offset;
	public float damping=1f;
	// Use this for initialization
	void Start () {
		// This is target minus camera, the reverse of DungeonCamera, so the rotated offset is
		// subtracted below.
		offset = target.transform.position-transform.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		float currentAngle = transform.eulerAngles.y;
		float targetAngle = target.transform.eulerAngles.y;
		// Only yaw is followed, eased toward the target's heading. The target's pitch and roll are
		// ignored.
		float angle = Mathf.LerpAngle (currentAngle, targetAngle, Time.deltaTime * damping);
		Quaternion currentRotation = Quaternion.Euler (0, angle, 0);

		transform.position = target.transform.position - (currentRotation * offset);
		transform.LookAt (target.transform);
	}
}
