/*
 * Saves the object's starting local rotation in Start so setDefaultRotation can restore it.
 */
using UnityEngine;

public class MovementController : MonoBehaviour {
	Vector3 defaultRotation;

	void Start () {
		defaultRotation = transform.localEulerAngles;
	}

	public void setDefaultRotation () {
		transform.localEulerAngles = defaultRotation;
	}
}
