using UnityEngine;

public class DungeonCamera : MonoBehaviour {
	public GameObject target;
	private Vector3 offset;
	public float damping=1f;
	// Use this for initialization
	void Start () {
		// The offset is taken once from the scene placement and kept in world axes.
		offset = transform.position-target.transform.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		Vector3 newPos = target.transform.position+ offset;
		// Moves a deltaTime*damping share of the gap each frame, which is about 1.7% at 60 fps
		// with damping 1.
		Vector3 smoothPos = Vector3.Lerp (transform.position, newPos,Time.deltaTime*damping);
		transform.position = smoothPos;
		transform.LookAt (target.transform.position);
	}
}
