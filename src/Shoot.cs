using UnityEngine;

/// <summary>
/// The gun. Every shot uses a turn; a target is hit when it lies within hitRadius of the gun.
/// </summary>
public class Shoot : MonoBehaviour {
	public GameObject targetsRoot;
	public float hitRadius = 1f;

	public bool ShootTarget() {
		Singleton<PlayerController>.Instance.playerTurns--;
		foreach (Collider target in targetsRoot.GetComponentsInChildren<Collider>()) {
			if (Vector3.Distance(target.transform.position, transform.position) <= hitRadius) {
				Destroy(target.gameObject);
				Singleton<PlayerController>.Instance.updateScoreAccordingToLevel();
				return true;
			}
		}
		return false;
	}
}
