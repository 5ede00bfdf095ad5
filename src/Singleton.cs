using UnityEngine;

/// <summary>
/// One T per scene: the one already there, else a new object carrying a new T. Kept once found.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = (T) FindObjectOfType(typeof(T));
				if (instance == null)
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}
}
