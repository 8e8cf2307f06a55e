using UnityEngine;

namespace Spine.Unity.Examples {
public class ConstrainedCamera : MonoBehaviour {

	public Transform target;
	public Vector3 offset;
	public Vector3 min, max;
	public float smoothing = 5f;

	/// <summary>
	/// LateUpdate runs after the target has moved in Update. At 60 fps, t = 5 × 0.0167 ≈ 0.083, so
	/// the camera closes about 8% of the remaining gap each frame.
	/// </summary>
	void LateUpdate () {
		// Calculate destination position.
		Vector3 destination = target.position + offset;

		// Make sure the desination stays within bounds.
		destination.x = Mathf.Clamp(destination.x, min.x, max.x);
		destination.y = Mathf.Clamp(destination.y, min.y, max.y);
		destination.z = Mathf.Clamp(destination.z, min.z, max.z);

		// Interpolate from current position to destination.
		transform.position = Vector3.Lerp(transform.position, destination, smoothing * Time.deltaTime);
	}
}

}
