/*
 * Turns this object about its z axis toward the angle SetDirection computes from a vector, at up
 * to 500 degrees per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class DirectionRing : MonoBehaviour {
	public static DirectionRing instance;
	private float targetAngle;

	private void Awake() {
		instance = this;
	}

	private void Start() {

	}

	private void Update() {
		Vector3 rot = transform.localEulerAngles;
		rot.z = Mathf.MoveTowardsAngle(rot.z, targetAngle, 500f * Time.deltaTime);

		transform.localEulerAngles = rot;
	}

	public void SetDirection(Vector2 direction) {
		targetAngle = direction.AngleDeg();
	}
}
