/*
 * Orbits its object around the world origin, facing it: a held mouse button turns yaw and clamped
 * pitch, the wheel sets the clamped distance, and Init must first read the starting angles.
 */
using UnityEngine;

public class Cameraorbit : MonoBehaviour {
	public float distance = 10;
	public float distanceMin = 3;
	public float distanceMax = 15;
	public float xSpeed = 250;
	public float ySpeed = 120;
	public float yMinLimit = -80;
	public float yMaxLimit = 80;
	float x;
	float y;

	public void Init() {
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		// eulerAngles gives 0 to 360, so a pitch of 350 becomes -10 and the clamp to -80..80
		// works.
		if (y > 180) y -= 360;
	}

	void LateUpdate() {
		if (Input.GetMouseButton(0)) {
			x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			y = Mathf.Clamp(y - Input.GetAxis("Mouse Y") * ySpeed * 0.02f, yMinLimit, yMaxLimit);
		}
		distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);
		transform.rotation = Quaternion.Euler(y, x, 0);
		transform.position = transform.rotation * new Vector3(0, 0, -distance);
	}
}
