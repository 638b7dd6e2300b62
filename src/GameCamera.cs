/*
 * Each LateUpdate eases the distance toward the target distance and, while a target is set, places
 * the camera that far behind the target along its own forward. Zoom sets the close distance, at
 * once when not animated.
 */
using UnityEngine;

/// <summary>Looks along its forward from the zoom level's distance, following a transform.</summary>
public class GameCamera : MonoBehaviour {
	public enum ZoomLevel {
		Close
	}

	public static GameCamera instance;

	[SerializeField]
	protected float closeDistance = 10f;
	protected float distance = 30f, targetDistance = 30f;
	protected Transform target;

	void Awake() {
		instance = this;
	}

	public void Zoom(ZoomLevel _level, bool _animated) {
		targetDistance = closeDistance;
		if (!_animated) {
			distance = targetDistance;
		}
	}

	public void Follow(Transform _target) {
		target = _target;
	}

	void LateUpdate() {
		// At dt 0.02 it covers 10% of the gap per frame: from 30 toward 10, the first frame gives
		// 28.
		distance = Mathf.Lerp(distance, targetDistance, 5f * Time.deltaTime);
		if (target) {
			transform.position = target.position - transform.rotation * new Vector3(0f, 0f, distance);
		}
	}
}
