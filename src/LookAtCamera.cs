/*
 * Turns this object every frame, after movement updates, to face the target.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {
	public GameObject target;

	void LateUpdate () {
		transform.LookAt (target.transform);
	}
}
