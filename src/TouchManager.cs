using UnityEngine;

/// <summary>
/// Pinch to zoom: two fingers spreading narrow the main camera's field of view, closing widens it.
/// </summary>
public class TouchManager : Singleton<TouchManager> {
	public float zoomSpeed = 0.1f;
	public float minFieldOfView = 20f;
	public float maxFieldOfView = 60f;
	bool isPinchingEnabled;

	public void EnablePinching () {
		isPinchingEnabled = true;
	}

	public void DisablePinching () {
		isPinchingEnabled = false;
	}

	void Update () {
		if (isPinchingEnabled && Input.touchCount == 2) {
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);
			float previousDistance = Vector2.Distance(touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);
			float distance = Vector2.Distance(touchZero.position, touchOne.position);
			Camera.main.fieldOfView = Mathf.Clamp(Camera.main.fieldOfView + (previousDistance - distance) * zoomSpeed, minFieldOfView, maxFieldOfView);
		}
	}
}
